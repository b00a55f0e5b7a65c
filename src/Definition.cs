/*
 * One configured object (a hero, unit, skill, item, dungeon...) or a popup request. Key names it;
 * AttributeMap holds its attributes as strings, a missing one reading as null; LevelArray holds
 * its ObjectLevelDefinitions in level order, the first being level 1.
 */
using System.Collections;

public class Definition {
    private string key;
    private int id;
    private Hashtable attributeMap = new Hashtable();
    private ArrayList levelArray = new ArrayList();

    public Definition(string key) {
        this.key = key;
    }

    public string Key {
        get { return key; }
    }

    /// <summary>
    /// The number of the object that a popup request is about, such as the dungeon of a dungeon
    /// popup, whose Key is the popup's type.
    /// </summary>
    public int Id {
        get { return id; }
        set { id = value; }
    }

    public Hashtable AttributeMap {
        get { return attributeMap; }
        set { attributeMap = value; }
    }

    public ArrayList LevelArray {
        get { return levelArray; }
    }

    public string GetAttributeValue(string attribute) {
        object value = attributeMap[attribute];
        return value == null ? null : value.ToString();
    }
}
