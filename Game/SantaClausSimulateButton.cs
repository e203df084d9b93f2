/*
 * In the Winterworld region, this reskins the attached SpriteButton with Santa Claus sprites
 * during Awake. It picks deactivated names or normal/active names, then shows the up sprite from
 * the assigned collection. Outside that region, or without a collection, it leaves the button as
 * it is.
 */
using UnityEngine;

using TordeRel;

[RequireComponent(typeof(SpriteButton))]
public class SantaClausSimulateButton : MonoBehaviour
{
    [SerializeField]
    tk2dSpriteCollectionData spriteCollectionData;

    void Awake()
    {
        if (!Winterworld.Instance.IsCurrentRegionOfWorld())
            return;
        if (spriteCollectionData == null)
            return;

        var spriteButton = GetComponent<SpriteButton>();

        // A deactivated button shows the same sprite in all four states.
        if (IsDeactivatedButton(spriteButton))
        {
            spriteButton.down = "buttons_small_santaclaus_deactivated";
            spriteButton.up = "buttons_small_santaclaus_deactivated";
            spriteButton.disabled = "buttons_small_santaclaus_deactivated";
            spriteButton.over = "buttons_small_santaclaus_deactivated";
        }
        else
        {
            spriteButton.down = "buttons_small_santaclaus_active";
            spriteButton.up = "buttons_small_santaclaus_normal";
            spriteButton.disabled = "buttons_small_santaclaus_normal";
            spriteButton.over = "buttons_small_santaclaus_normal";
        }

        // This must follow the assignments, because the sprite id is looked up from the new up
        // name.
        GetComponent<tk2dSprite>().SwitchCollectionAndSprite(spriteCollectionData, spriteCollectionData.GetSpriteIdByName(spriteButton.up));
    }

    /// <summary>
    /// The button counts as deactivated only when its down sprite is set to the juggernaut
    /// deactivated name.
    /// </summary>
    private static bool IsDeactivatedButton(SpriteButton spriteButton)
    {
        return (spriteButton.down == "buttons_small_juggernaut_deactivated");
    }
}
