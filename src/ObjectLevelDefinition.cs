/*
 * One level of a configured object: LevelNum is its number as text ("-1" for an object not owned
 * yet) and its attributes hold that level's figures and the price of the next level.
 */
public class ObjectLevelDefinition : Definition {
    private string levelNum;

    public ObjectLevelDefinition(string key, string levelNum) : base(key) {
        this.levelNum = levelNum;
    }

    public string LevelNum {
        get { return levelNum; }
    }
}
