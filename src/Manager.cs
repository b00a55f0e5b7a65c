/*
 * Finds or creates one lasting Manager object and hands out the game's service components through
 * static properties. Each property keeps its component in a static field. On first access it calls
 * LoadManager to find the scene object named Manager, or to build one from a Resources prefab. It
 * then fetches an existing component from that object or its children, or adds a new one. Awake
 * registers the instance, caches the configuration components early and, in the init scene, seeds
 * default profiles on first launch before opening the title scene. The object survives scene
 * loads, so the cached references stay usable later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using ExitGames.Client.Photon.LoadBalancing;

public class Manager : MonoBehaviour {
    public const String PACKAGE_ID = "com.pelmevel.google.thor";
    public const String FB_APP_ID  = "YOUR_FACEBOOK_APP_ID";

    /// <summary>
    /// Set by Awake or by LoadManager. Every getter except PhotonNetworkManager reads its
    /// gameObject right after calling LoadManager, so it must be non-null by then.
    /// </summary>
    static Manager instance  = null;
    static AudioManager audioManager = null;
    static AlvaVo.ThorDefense.SceneManager sceneManager = null;
    static PanelManager panelManager = null;
    static PopupManager popupManager = null;
    static MunerisController munerisController = null;
    static UserProfileManager userProfileMgr = null;
    static DailyRewardManager dailyRewardManager = null;
    static AchievementManager achManager  = null;
    static AchievementConfiguration achConfig  = null;
    static VersionControl versionControl  = null;
    static GameConfiguration gameConfig = null;
    static LevelConfiguration levelConfig = null;
    static EnvUnitConfiguration envUnitConfig = null;
    static ArmyUnitConfiguration armyUnitConfig = null;
    static SpecialAttackConfiguration spConfig  = null;
    static ItemConfiguration itemConfig  = null;
    static DungeonConfiguration dungeonConfig  = null;
    static PackageConfiguration packageConfig  = null;
    static GiftConfiguration giftConfig  = null;
    static TutorialConfiguration tutorialConfig = null;
    static UpgradeManager upgradeManager = null;
    static PhotonNetworkManager photonNetworkManager = null;
    static NetworkEventManager networkEventManager = null;
    static RequestManager requestManager = null;
    static ResponseManager responseManager = null;

    /// <summary>
    /// Per-store version labels, of which Version returns exactly one.
    /// </summary>
    private static string version_google = "v1.1.0 (G)";
    private static string version_amazon = "v1.0.4 (A)";
    private static string version_itunes = "v1.1.0 (I)";
    private static string version_forgame = "v1.0.7 (F)";
    /// <summary>
    /// Plain text, not a Store value. Version only recognises it when it equals a Store member name
    /// exactly, with the same case.
    /// </summary>
    public static string CurrentStore = "Google";
    /// <summary>
    /// Compares CurrentStore against each Store member's name in turn. For example, the default
    /// CurrentStore text equals the name of Store.Google, so the second branch returns
    /// version_google.
    /// </summary>
    public static String Version {
        get {
            if (CurrentStore == Enum.GetName(typeof(Store), Store.ITunes)) {
                return version_itunes;
            } else if (CurrentStore == Enum.GetName(typeof(Store), Store.Google)) {
                return version_google;
            } else if (CurrentStore == Enum.GetName(typeof(Store), Store.Amazon)) {
                return version_amazon;
            } else if (CurrentStore == Enum.GetName(typeof(Store), Store.Forgame)) {
                return version_forgame;
            }
            // An unrecognised or differently cased store name yields an empty version string
            // rather than an error.
            return string.Empty;
        }
    }

    /// <summary>
    /// Member names double as the accepted CurrentStore strings, so renaming a member changes which
    /// text Version accepts.
    /// </summary>
    public enum Store {
        ITunes,
        Google,
        Amazon,
        Forgame
    }

	/// <summary>
	/// Audio, SceneManager and UpgradeManager add a fresh component instead of looking one up. If
	/// the cached reference becomes null, for example after the component is destroyed, the next
	/// access adds another one.
	/// </summary>
	public static AudioManager Audio {
		get {
			if (audioManager == null) {
				LoadManager ();
				audioManager = instance.gameObject.AddComponent<AudioManager> ();
			}
			return audioManager;
		}
	}

	public static AlvaVo.ThorDefense.SceneManager SceneManager {
		get {		
			// The cached field is checked with Unity's overloaded null comparison, so a destroyed
			// component counts as missing and is replaced.
			if (sceneManager == null) {
				LoadManager ();
				sceneManager = instance.gameObject.AddComponent<AlvaVo.ThorDefense.SceneManager>();
			}
			return sceneManager;
		}
	}

    /// <summary>
    /// PanelManager, PopupManager and MunerisController are searched for on the Manager object
    /// itself only, not its children.
    /// </summary>
    public static PanelManager PanelManager {
        get {
            // If no such component exists, GetComponent returns null. The field then stays null
            // and every later access repeats the lookup.
            if (panelManager == null) {
                LoadManager ();
                panelManager = instance.gameObject.GetComponent<PanelManager> ();
            }
            return panelManager;
        }
     }

    public static PopupManager PopupManager {
        get {
            if (popupManager == null) {
                LoadManager ();
                popupManager = instance.gameObject.GetComponent<PopupManager> ();
            }
            return popupManager;
        }
    }

    public static MunerisController MunerisController {
        get {
            if (munerisController == null) {
                LoadManager ();
                munerisController = instance.gameObject.GetComponent<MunerisController> ();
            }
            return munerisController;
        }
    }
		
    /// <summary>
    /// This getter and the remaining lookups use GetComponentInChildren, which searches the Manager
    /// object and its child objects. These services can therefore live on child objects of the
    /// prefab.
    /// </summary>
    public static UserProfileManager UserProfileManager {
        get {
            if (userProfileMgr == null) {
                LoadManager ();
                userProfileMgr = instance.gameObject.GetComponentInChildren<UserProfileManager> ();
            }
            return userProfileMgr;
        }
    }

	public static DailyRewardManager DailyRewardManager {
		get {
			if (dailyRewardManager == null) {
                LoadManager ();
                dailyRewardManager = instance.gameObject.GetComponentInChildren<DailyRewardManager> ();
            }
            return dailyRewardManager;
		}
	}

    public static AchievementManager AchManager {
        get {
            if (achManager == null) {
                LoadManager ();
                achManager = instance.gameObject.GetComponentInChildren<AchievementManager> ();
            }
            return achManager;
        }
    }

    public static AchievementConfiguration AchConfig {
        get {
            if (achConfig == null) {
                LoadManager ();
                achConfig = instance.gameObject.GetComponentInChildren<AchievementConfiguration> ();
            }
            return achConfig;
        }
    }

    public static VersionControl VersionControl {
        get {
            if (versionControl == null) {
                LoadManager ();
                versionControl = instance.gameObject.GetComponentInChildren<VersionControl> ();
            }
            return versionControl;
        }
    }

    public static GameConfiguration GameConfig {
        get {
            // Normally already filled by Awake, so this branch only runs if Awake has not run yet
            // or the cached component was destroyed.
            if (gameConfig == null) {
                LoadManager ();
                gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration> ();
            }
            return gameConfig;
        }
    }

    public static LevelConfiguration LevelConfig {
        get {
            if (levelConfig == null) {
                LoadManager ();
                levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration> ();
            }
            return levelConfig;
        }
    }

    public static EnvUnitConfiguration EnvUnitConfig {
        get {
            if (envUnitConfig == null) {
                LoadManager ();
                envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration> ();
            }
            return envUnitConfig;
        }
    }

    public static ArmyUnitConfiguration ArmyUnitConfig {
        get {
            if (armyUnitConfig == null) {
                LoadManager ();
                armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration> ();
            }
            return armyUnitConfig;
        }
    }

    public static SpecialAttackConfiguration SpConfig {
        get {
            if (spConfig == null) {
                LoadManager ();
                spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration> ();
            }
            return spConfig;
        }
    }

    public static ItemConfiguration ItemConfig {
        get {
            if (itemConfig == null) {
                LoadManager ();
                itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration> ();
            }
            return itemConfig;
        }
    }

    public static DungeonConfiguration DungeonConfig {
        get {
            if (dungeonConfig == null) {
                LoadManager ();
                dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration> ();
            }
            return dungeonConfig;
        }
    }

	public static PackageConfiguration PackageConfig {
		get {
			if (packageConfig == null) {
				LoadManager ();
				packageConfig = instance.gameObject.GetComponentInChildren<PackageConfiguration> ();
			}
			return packageConfig;
		}
	}

	public static GiftConfiguration GiftConfig {
		get {
			if (giftConfig == null) {
				LoadManager ();
				giftConfig = instance.gameObject.GetComponentInChildren<GiftConfiguration> ();
			}
			return giftConfig;
		}
	}

	public static TutorialConfiguration TutorialConfig {
		get {
			if (tutorialConfig == null) {
				LoadManager ();
				tutorialConfig = instance.gameObject.GetComponentInChildren<TutorialConfiguration> ();
			}
			return tutorialConfig;
		}
	}

	public static UpgradeManager UpgradeManager {
		get {
			if (upgradeManager == null) {
				LoadManager ();
				upgradeManager = instance.gameObject.AddComponent<UpgradeManager>();
			}
			return upgradeManager;
		}
	}
		
	public static PhotonNetworkManager PhotonNetworkManager  {
		get {
			if (photonNetworkManager == null) {
				// Created as a plain object rather than a component, so it needs no Manager
				// instance and never triggers LoadManager.
				photonNetworkManager = new PhotonNetworkManager ();
			}
			return photonNetworkManager;
		}
	}

	public static NetworkEventManager NetworkEventManager  {
		get {
			if (networkEventManager == null) {
				LoadManager ();
				networkEventManager = instance.gameObject.GetComponentInChildren<NetworkEventManager> ();
			}
			return networkEventManager;
		}
	}

	public static RequestManager RequestManager {
		get {
			if (requestManager == null) {
				LoadManager ();
				requestManager = instance.gameObject.GetComponentInChildren<RequestManager> ();
			}
			return requestManager;
		}
	}

	public static ResponseManager ResponseManager {
		get {
			if (responseManager == null) {
				LoadManager ();
				responseManager = instance.gameObject.GetComponentInChildren<ResponseManager> ();
			}
			return responseManager;
		}
	}

	/// <summary>
	/// Resolves instance in this order: an existing static reference, then a scene object named
	/// exactly Manager, then a new copy of the Resources prefab. It does nothing once instance is
	/// set.
	/// </summary>
	public static void LoadManager() {
		if (instance == null) {
			GameObject managerGO = GameObject.Find ("Manager");
			if (managerGO == null) {
				// Instantiating the prefab runs its Awake at once, which already assigns instance.
				// The next line assigns the same component again.
				managerGO = (GameObject) Instantiate (Resources.Load ("Prefabs/Core/Manager", typeof(GameObject)));
				instance = managerGO.GetComponent<Manager>();
			} else {
				instance = managerGO.GetComponent<Manager> ();
			}		
		}
	}

    /// <summary>
    /// Runs whenever a Manager object is created and overwrites instance and the seven
    /// configuration references with this object's components.
    /// </summary>
    void Awake() {
        instance = this;
        // These seven configuration components are cached eagerly here, while the other services
        // are fetched only on first use.
        gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration> ();
        levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration> ();
        envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration> ();
        armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration> ();
        spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration> ();
        itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration> ();
        dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration> ();

        // The startup work below only runs when the active scene is InitScene. Managers created in
        // any other scene just register themselves.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals ("InitScene")) {
			Application.runInBackground = true;
			// A missing SelectedHero preference is treated as a first launch. Three hero profiles
			// and the game configuration are then reset to defaults before anything else reads
			// them.
			if (PlayerPrefs.HasKey ("SelectedHero") == false) {
				// instance is already set above, so the UserProfileManager getter only looks up
				// the component and never instantiates another Manager.
				UserProfileManager.RestoreDefaultProfile ("Hero1");
				UserProfileManager.RestoreDefaultProfile ("Hero2");
				UserProfileManager.RestoreDefaultProfile ("Hero3");
				UserProfileManager.RestoreGameConfig ();
			}
			// Always issued from InitScene, whether or not defaults were restored. The title scene
			// is reached only through this call.
			Manager.SceneManager.LoadScene (Scene.Title);
		}

        Debug.Log (DateTime.Now.ToString ("MM/dd/yyyy"));
        // Keeps the Manager object and the services attached under it alive across scene loads.
        // Without this, the cached static references would point at destroyed objects after the
        // title scene loads.
        DontDestroyOnLoad (this);
    }
		
    /// <summary>
    /// Draws the current language name, then one button per configured language stacked 20 pixels
    /// apart from y = 30. For example, the third language's button sits at y = 70.
    /// </summary>
    public void OnGUI2() {
        GUI.Label(new Rect(10, 10, 90, 20), Localization.instance.currentLanguage);
        for (int i = 0; i < Localization.instance.languages.Length; ++i) {
            // Clicking a button switches the language by name, so the names in the languages list
            // must match what Localization expects for currentLanguage.
            if (GUI.Button(new Rect(10, 30 + i * 20, 90, 20), Localization.instance.languages[i].name)) {
                Localization.instance.currentLanguage = Localization.instance.languages[i].name;
            }
        }
    }
}
