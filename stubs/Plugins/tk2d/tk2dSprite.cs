// Stand-in for 2D Toolkit's sprite: keeps the sprite id and colour; draws nothing. No sprite
// collection is loaded, so no sprite name is found.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public int spriteId = -1;
    public Color color = Color.white;

    // -1: no sprite of that name.
    public int GetSpriteIdByName(string name)
    {
        return -1;
    }
}
