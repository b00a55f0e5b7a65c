// Stand-in for 2D Toolkit's tk2dSprite and tk2dSpriteCollectionData: a sprite keeps the collection
// and the sprite id it is set to; a collection holds its sprites' names, whose index is the id.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string[] spriteNames = new string[0];

    /// <summary>The id of the named sprite in this collection, the default id 0 if it has none.</summary>
    public int GetSpriteIdByName(string name)
    {
        return Math.Max(Array.IndexOf(spriteNames, name), 0);
    }
}

public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;

    public void SetSprite(tk2dSpriteCollectionData collection, int id)
    {
        Collection = collection;
        spriteId = id;
    }

    /// <summary>Nothing to rebuild: no mesh is drawn.</summary>
    public void ForceBuild()
    {
    }
}
