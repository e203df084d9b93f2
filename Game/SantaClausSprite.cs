/*
 * In the Winterworld region, and only when a collection is assigned, this switches the sprite to
 * spriteName from that collection during Awake.
 */
using UnityEngine;
using TordeRel;

public class SantaClausSprite : MonoBehaviour
{
    [SerializeField]
    tk2dSpriteCollectionData spriteCollectionData;

    [SerializeField]
    string spriteName;

    void Awake()
    {
        if (spriteCollectionData != null && Winterworld.Instance.IsCurrentRegionOfWorld() == true)
            gameObject.GetComponent<tk2dSprite>().SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteName));
    }
}
