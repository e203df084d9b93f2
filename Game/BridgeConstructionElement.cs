/*
 * Base component for bridge pieces that can be highlighted when selected and can gain or lose a
 * Rigidbody. Start records the renderer's original materials and marks the element initialized. A
 * Select call that arrives before that point is queued on _onInitialized and applied once
 * initialization finishes. Deselect clears anything still queued.
 */
using System;
using TordeRel;
using UnityEngine;

[AddComponentMenu("TordeRel/Bridge/Bridge/BridgeConstructionElement")]
public class BridgeConstructionElement : MonoBehaviour
{
	protected BridgeController bridgeController;

	private bool _IsSelected;
	public bool IsSelected { get { return _IsSelected; } }
	public virtual bool isBatchable { get; set; }

	protected Material[] initialMaterials;
	public Material Material_Highlighted;

	public bool IsBuildingUIElement;

	public Renderer HighlightRenderer;

	protected Transform _transform;
    protected Rigidbody _rigidbody;

    private bool initialized;
    private Action _onInitialized;

	protected virtual void Awake()
	{
		if(HighlightRenderer == null)
		{
			HighlightRenderer = GetComponentInChildren<Renderer>();
		}

		_transform = this.transform;
        _rigidbody = GetComponent<Rigidbody>();
	}

	void Start()
	{
		_InitConstructionElement();
	}

	public virtual void Select()
	{
		if (!_IsSelected)
		{
		    _IsSelected = true;

		    if (initialized)
		    {
		        _OnSelect();
		    }
		    else
		    {
		        // Selection is deferred because _OnSelect and _OnDeselect rely on
		        // HighlightRenderer and initialMaterials, which are only ready after
		        // _InitConstructionElement.
		        _onInitialized += _OnSelect;
		    }
		}
	}

	public virtual void Deselect()
    {
        if (_IsSelected)
        {
            // Dropping the queued _OnSelect means a select followed by a deselect before
            // initialization leaves no highlight behind.
            _onInitialized = null;
            _IsSelected = false;

            if (initialized)
            {
                _OnDeselect();
            }
        }
    }

	internal virtual void _OnSelect()
	{
        // Clears the queue so the deferred select cannot run a second time.
        _onInitialized = null;

        if (HighlightRenderer.materials.Length > 0)
        {
            RendererHelper.SetMaterial(HighlightRenderer, 0, Material_Highlighted);
        }
	}

	internal virtual void _OnDeselect()
    {
		// Material slot 0 is restored from the snapshot taken at init, which undoes the swap made
		// in _OnSelect.
		if (initialMaterials.Length > 0)
        {
		    RendererHelper.SetMaterial(HighlightRenderer, 0, initialMaterials[0]);
		}
	}

    protected void _InitConstructionElementFinished()
    {
        initialized = true;

        if (_onInitialized != null)
        {
            _onInitialized();
        }
    }

    protected virtual void _InitConstructionElement()
    {
		// With no renderer, initialized stays false, so any selection stays queued and is never
		// applied.
		if(HighlightRenderer == null)
			return;

		initialMaterials = HighlightRenderer.sharedMaterials;

        _InitConstructionElementFinished();
	}

    public virtual float GetMass()
    {
        return 1;
    }

    public bool IsRigidbodyEnabled()
    {
        return _rigidbody != null;
    }
	public void EnableRigidbody(bool on, bool freezeRotations)
	{
		// If the state already matches, only the rotation constraints are refreshed. This happens
		// only when on is true.
		if (IsRigidbodyEnabled() == on)
		{
			if (on)
			{
				SetRigidbodyConstraints(freezeRotations);
			}

			return;
		}

		if (on)
		{
			if(GetComponent<Rigidbody>())
			{
				_rigidbody = GetComponent<Rigidbody>();
			}
			else
			{
			    _rigidbody = gameObject.AddComponent<Rigidbody>();
			}
			_rigidbody.useGravity = false;
			// Uses bridgeController, which must be set before this branch runs.
			_rigidbody.drag = bridgeController.RigidbodyDragStrength;
            SetRigidbodyConstraints(freezeRotations);

		    float mass = GetMass();
		    // A mass of 0 or less falls back to 1. For example, GetMass() returning -2 gives a
		    // mass of 1.
		    _rigidbody.mass = mass > 0 ? mass : 1;
		}
		else
		{
			Destroy(GetComponent<Rigidbody>());
            // The cached field is cleared because IsRigidbodyEnabled checks it rather than the
            // component.
            _rigidbody = null;
		}
	}

    private void SetRigidbodyConstraints(bool freezeRotations)
    {
        if (freezeRotations)
        {
            _rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        }
        else
        {
            _rigidbody.constraints = RigidbodyConstraints.None;
        }
    }
}
