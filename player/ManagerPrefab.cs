/*
 * Builds the Manager prefab as the engine would load it from Resources: the Manager object with
 * its service components, the configuration tables and the profile and network services on
 * children, the screen plane whose child fades the screen, and the language tables (one a
 * GameLanguage, in its order) with blank placeholders of their fonts. Register puts it under the path that Manager.LoadManager asks for.
 */
using UnityEngine;

public static class ManagerPrefab {
    public const string Path = "Prefabs/Core/Manager";

    public static GameObject Register() {
        GameObject plane = new GameObject("ScreenPlane");
        plane.SetActive(false);
        GameObject fade = Child(plane, "Fade");
        fade.AddComponent<UISprite>();
        fade.AddComponent<TweenAlpha>().duration = 0.5f;
        EngineHost.MakePrefab(plane);

        GameObject manager = new GameObject("Manager");
        manager.SetActive(false);
        manager.AddComponent<Manager>();
        manager.AddComponent<PanelManager>().screenPlane = plane;
        manager.AddComponent<PopupManager>();
        manager.AddComponent<MunerisController>();
        manager.AddComponent<MunerisCallbackHandler>();
        Localization localization = manager.AddComponent<Localization>();
        string[] names = System.Enum.GetNames(typeof(GameLanguage));
        localization.languages = new TextAsset[names.Length];
        for (int i = 0; i < names.Length; i++) {
            localization.languages[i] = Language(names[i]);
        }
        localization.startingLanguage = "English";

        GameObject configs = Child(manager, "Configurations");
        configs.AddComponent<AchievementConfiguration>();
        configs.AddComponent<GameConfiguration>();
        configs.AddComponent<LevelConfiguration>();
        configs.AddComponent<EnvUnitConfiguration>();
        configs.AddComponent<ArmyUnitConfiguration>();
        configs.AddComponent<SpecialAttackConfiguration>();
        configs.AddComponent<ItemConfiguration>();
        configs.AddComponent<DungeonConfiguration>();
        configs.AddComponent<PackageConfiguration>();
        configs.AddComponent<GiftConfiguration>();
        configs.AddComponent<TutorialConfiguration>();

        GameObject services = Child(manager, "Services");
        services.AddComponent<UserProfileManager>();
        services.AddComponent<DailyRewardManager>();
        services.AddComponent<AchievementManager>();
        services.AddComponent<VersionControl>();
        services.AddComponent<NetworkEventManager>();
        services.AddComponent<RequestManager>();
        services.AddComponent<ResponseManager>();

        EngineHost.RegisterPrefab(Path, manager);
        return manager;
    }

    /// <summary>
    /// A language table, and a blank placeholder of the small font that it names.
    /// </summary>
    private static TextAsset Language(string name) {
        TextAsset table = (TextAsset)Resources.Load("Languages/" + name, typeof(TextAsset));
        string fontPath = new ByteReader(table).ReadDictionary()["ThorTxt_Small_en"];
        GameObject font = new GameObject(fontPath.Substring(fontPath.LastIndexOf('/') + 1));
        font.SetActive(false);
        font.AddComponent<UIFont>();
        EngineHost.RegisterPrefab(fontPath, font);
        return table;
    }

    public static GameObject Child(GameObject parent, string name) {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }
}
