/*
 * Base of the configuration tables on the Manager object. Each loads Resources/Config/<its class
 * name>.xml: one Definition element per object, its attributes the AttributeMap (key is the Key),
 * and one Level element per level. The table loads in Awake, or on first use when another
 * component asks before this one has woken.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Configuration : MonoBehaviour {
    private List<Definition> definitions;
    private Dictionary<string, Definition> definitionByKey;

    public void Awake() {
        Load();
    }

    private void Load() {
        if (definitions != null) {
            return;
        }
        definitions = new List<Definition>();
        definitionByKey = new Dictionary<string, Definition>();
        TextAsset table = (TextAsset)Resources.Load("Config/" + GetType().Name, typeof(TextAsset));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(table.text);
        foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("Definition")) {
            Definition def = new Definition(element.GetAttribute("key"));
            ReadAttributes(element, def);
            int levelNum = 1;
            foreach (XmlNode node in element.ChildNodes) {
                if (node.Name == "Level") {
                    ObjectLevelDefinition level = new ObjectLevelDefinition(def.Key, levelNum.ToString());
                    ReadAttributes((XmlElement)node, level);
                    def.LevelArray.Add(level);
                    levelNum++;
                }
            }
            definitions.Add(def);
            definitionByKey[def.Key] = def;
        }
    }

    private static void ReadAttributes(XmlElement element, Definition def) {
        foreach (XmlAttribute attribute in element.Attributes) {
            def.AttributeMap[attribute.Name] = attribute.Value;
        }
    }

    public List<Definition> Definitions {
        get {
            Load();
            return definitions;
        }
    }

    public Definition GetDefinitionByInternalKey(string key) {
        Load();
        Definition def;
        definitionByKey.TryGetValue(key, out def);
        return def;
    }

    /// <summary>
    /// Level 1 is the first entry of LevelArray. A level below 1 (not owned) gives an entry with no
    /// figures; a level past the last gives null.
    /// </summary>
    public ObjectLevelDefinition GetSpecificLevel(string key, int level) {
        Definition def = GetDefinitionByInternalKey(key);
        if (level < 1) {
            return new ObjectLevelDefinition(key, level.ToString());
        }
        if (def == null || level > def.LevelArray.Count) {
            return null;
        }
        return (ObjectLevelDefinition)def.LevelArray[level - 1];
    }
}
