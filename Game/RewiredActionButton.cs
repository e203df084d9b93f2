/*
 * Binds a Rewired-driven button to the Button component on the same object. A press is allowed
 * only when the button is active and enabled, a focuser has focus, its collider is enabled and its
 * position lies on screen. It also reports a highlight size derived from the collider's shape.
 */
using System;
using System.Collections;
using TordeRel;
using TordeRel.Extensions;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;

public class RewiredActionButton : RewiredButton
{
    public event Action buttonPositionChanged;


    /// <summary>
    /// Looked up lazily and cached; the lookup repeats while the result is null.
    /// </summary>
    private Collider _buttonCollider = null;
    public Button button { get; private set; }

    private Collider buttonCollider
    {
        get
        {
            if (_buttonCollider == null)
            {
                _buttonCollider = button.GetComponent<Collider>();
            }

            return _buttonCollider;
        }
    }

    protected override IEnumerable AwakeEx()
    {
        yield return WaitAll(base.AwakeEx());
        button = GetComponent<Button>();
    }

    /// <summary>
    /// The null check comes first because every later check dereferences button.
    /// </summary>
    public override bool CanBePressed
    {
        get
        {
            if (button == null)
            {
                return false;
            }
            if (!button.gameObject.activeInHierarchy)
            {
                return false;
            }
            if (!button.enabled)
            {
                return false;
            }
            if (!button.isEnabled)
            {
                return false;
            }
            if (!(inputFocuser.HasFocus || AdditionalFocuserInFocus()))
            {
                return false;
            }
            Collider collider = buttonCollider;
            if (collider == null || !collider.enabled)
            {
                return false;
            }
            return IsWithinFrustrum;
        }
    }

    /// <summary>
    /// Only x and y are tested against 0..1; depth is ignored.
    /// </summary>
    protected bool IsWithinFrustrum
    {
        get
        {
            Vector3 viewportPoint = inputFocuser.cam.WorldToViewportPoint(button.transform.position);
            return viewportPoint.x >= 0f && viewportPoint.x <= 1f && viewportPoint.y >= 0f && viewportPoint.y <= 1f;
        }
    }


    protected override void PressButtonExt()
    {
        button.PressExt();
    }

    /// <summary>
    /// Box colliders give their local size scaled and rotated by this transform. Mesh colliders
    /// give world bounds. Capsules give a square of their diameter. Any other type logs an error
    /// and gives (1,1).
    /// </summary>
    public override Vector2 GetButtonHighlightSize()
    {
        if (buttonCollider == null)
        {
            return Vector2.one;
        }

        if (buttonCollider is BoxCollider boxCollider)
        {
            return transform.TransformVector(boxCollider.size);
        }
        else if (buttonCollider is MeshCollider meshCollider)
        {
            return meshCollider.bounds.size;
        }
        else if (buttonCollider is CapsuleCollider capsuleCollider)
        {
            float size = capsuleCollider.radius * 2f;
            return new Vector2(size, size);
        }

        Debug.LogError("Button with unsupported collider type", this);
        return Vector2.one;
    }
}
