/*
 * The game's screens. SceneManager maps each one to the name of its Unity scene. It lives in the
 * global namespace because UnityEngine.SceneManagement, which the scene code imports, holds a Scene
 * of its own.
 */
public enum Scene {
    Title,
    MapSelection,
    UserProfile,
    UpgradeMenu,
    SelectionMenu,
    PlayGame,
    Loading,
    Tutorial,
    OP_Hero1,
    OP_Hero2,
    OP_Hero3,
    Lobby,
    Ending,
    Option
}
