// Stand-in for 2D Toolkit's sprite: keeps the sprite id, colour and scale; draws nothing. Its sprite
// collection is the list of the sprite names asked for, so each name keeps its id.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    private static readonly List<string> spriteNames = new List<string>();

    public int spriteId = -1;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public tk2dSpriteCollectionData collection;

    public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        spriteId = newSpriteId;
    }

    public int GetSpriteIdByName(string name)
    {
        if (!spriteNames.Contains(name))
        {
            spriteNames.Add(name);
        }
        return spriteNames.IndexOf(name);
    }
}
