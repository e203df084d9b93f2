/*
 * Moves and resizes a highlight RectTransform onto the UI button held by the selected-button
 * binding. It converts the button's world position, through its focuser's camera, into canvas
 * coordinates. Placement runs on service changes and, via Update, every frame. It does nothing
 * while the binding is unbound or the canvas is missing.
 */
using System.Collections;
using UnityEngine;
using TordeRel;
using TordeRel.Math;


public class SelectedRewiredActionButtonPosition : InitializationBehaviour
{

    TordeRel.IBinding<RewiredButton> selectedRewiredActionButton;

    [SerializeField]
    RectTransform rt;
    
    [SerializeField]
    Canvas canvas;
    RectTransform canvasRT;
    
    /// <summary>
    /// Size limits for the highlight as fractions of the canvas size, applied to each axis
    /// separately.
    /// </summary>
    public Vector2 minViewportSize = new Vector2(0.05f, 0.05f);
    public Vector2 maxViewportSize = new Vector2(0.2f, 0.2f);

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(
            base.AwakeEx(),
            GetService(out selectedRewiredActionButton, null, false, true, true)
        );
        canvasRT = canvas.GetComponent<RectTransform>();

    }

    void Update()
    {
        OnServiceChanged();
    }

    protected override void OnServiceChanged()
    {
        base.OnServiceChanged();
        if (!selectedRewiredActionButton.IsBound) return;

        if (canvas == null) return;
        
        rt.anchoredPosition = canvas.WorldToCanvas(
                                                selectedRewiredActionButton.Data.position,
                                                selectedRewiredActionButton.Data.inputFocuser.cam,
                                                canvasRT);

        // Also resize to button size
        var buttonSize = selectedRewiredActionButton.Data.GetButtonHighlightSize();
        // The on-canvas size is found by converting two opposite corners of the highlight box,
        // position minus and plus half its size, and measuring between them.
        Vector2 min = canvas.WorldToCanvas(
                                            selectedRewiredActionButton.Data.position - buttonSize.XYZ()/2f,
                                            selectedRewiredActionButton.Data.inputFocuser.cam,
                                            canvasRT
                      );
        Vector2 max = canvas.WorldToCanvas(
                                            selectedRewiredActionButton.Data.position + buttonSize.XYZ() / 2f,
                                            selectedRewiredActionButton.Data.inputFocuser.cam,
                                            canvasRT
                      );
        Vector2 size = (max - min).Abs();
        // Example: with a canvas width of 1000 and a measured width of 30, the fraction is 0.03,
        // which is clamped to 0.05, giving a width of 50.
        float width = Mathf.Clamp(size.x / canvasRT.sizeDelta.x, minViewportSize.x, maxViewportSize.x) * canvasRT.sizeDelta.x;
        float height = Mathf.Clamp(size.y / canvasRT.sizeDelta.y, minViewportSize.y, maxViewportSize.y) * canvasRT.sizeDelta.y;
        rt.sizeDelta = new Vector2(width, height);
    }

}
