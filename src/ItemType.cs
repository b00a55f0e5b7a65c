/*
 * When an item is used: before a game starts, or (any other value) during the game.
 */
namespace Entity {
    public enum ItemType {
        BeforeGame = 0
    }
}
