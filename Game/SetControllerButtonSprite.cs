/*
 * Shows on this Image the controller sprite and material for the injected RewiredButton's action.
 * The lookup in ControllerButtonSpriteManager runs on every service change.
 */
using System.Collections;
using UnityEngine;
using TordeRel;

public class SetControllerButtonSprite : InitializationBehaviour
{

    [Injected] RewiredButton actionButton;
    UnityEngine.UI.Image image;

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(
            base.AwakeEx(),
            GetService(out actionButton)
        );
        image = GetComponent<UnityEngine.UI.Image>();
    }

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        // Buttons without the ListenOnAction flag, and actions with no sprite, leave the image
        // unchanged.
        if (!actionButton.buttonType.HasFlag(RewiredButton.ButtonType.ListenOnAction)) return;

        var spriteAndMaterial = ControllerButtonSpriteManager.GetSprite(actionButton.action);
        if (spriteAndMaterial == null) return;
        image.sprite = spriteAndMaterial.sprite;
        image.material = spriteAndMaterial.spriteMaterial;
    }
}
