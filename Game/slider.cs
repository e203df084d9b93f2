using UnityEngine;
using System;

[AddComponentMenu("TordeRel/GUI/Widgets/Slider")]
[RequireComponent(typeof(PointableWidget))]
public class Slider : MonoBehaviour {
	public Transform handle;

	public float value { get; private set;}
	
	/// <summary>
	/// Width of the slider in world space.
	/// </summary>
	public float width;
	
	
	/// <summary>
	/// Describes the input container state
	/// </summary>
	private InputState _state;
	
	/// <summary>
	/// Pointable widget handler
	/// </summary>
	private PointableWidget _pointableWidget;
	
	/// <summary>
	/// True, if the user has clicked the slider
	/// </summary>
	private bool _isActive;
	
	/// <summary>
	/// The slider's left border, right border and length in world space
	/// </summary>
	private float _absoluteLeft, _absoluteRight, _absoluteLength;
	
	private const float _gizmoWidth = 10f;

	public event EventHandler<SliderEventArgs> valueChanged;
	
	public class SliderEventArgs : System.EventArgs {
		public float value;
	}
	
	/// <summary>
	/// Draws the left and right borders of the slider and a line between them
	/// </summary>
    private void OnDrawGizmosSelected() {
        Vector3 pos = this.transform.position;
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(_absoluteLeft, pos.y - _gizmoWidth, pos.z), new Vector3(_absoluteLeft, pos.y + _gizmoWidth, pos.z));
        Gizmos.DrawLine(new Vector3(_absoluteRight, pos.y - _gizmoWidth, pos.z), new Vector3(_absoluteRight, pos.y + _gizmoWidth, pos.z));
        Gizmos.DrawLine(new Vector3(_absoluteLeft, pos.y, pos.z), new Vector3(_absoluteRight, pos.y, pos.z));
    }
    
	/// <summary>
	/// Finds the left and right coordinates of the slider (in world space)
	/// </summary>
	private void Awake() {
		// Edges are fixed from the position at Awake; moving the slider later does not update
		// them.
		Vector3 pos = this.transform.position;
		
		_absoluteLeft = pos.x - (width * 0.5f);
    	_absoluteRight = pos.x + (width * 0.5f);
    	_absoluteLength = _absoluteRight - _absoluteLeft;

    	_state = new InputState { isOver = false, isPressed = false};
        _pointableWidget = GetComponent<PointableWidget>();
        _isActive = false;
        
        ReferenceChecker.Check(gameObject, handle);
        
        // Needs a BoxCollider on this object; its x size is set to the slider width so the hit
        // area matches the track.
        BoxCollider collider = GetComponent<BoxCollider>();
		Vector3 size = collider.size;
	
		size.x = width;
        collider.size = size;
    }

	/// <summary>
	/// Checks if the user has dragged the slider
	/// </summary>
	private void Update() {
		
		this._state.isOver = this._pointableWidget.isOver;
		// Only the left mouse button drives the slider; touch input is not read here.
		this._state.isPressed = Input.GetMouseButton(0);
		
		// Dragging starts only while the pointer is over the slider, then continues outside it
		// until the button is released.
		if (this._state.isOver && this._state.isPressed) {
			this._isActive = true;
		}

		if (this._isActive && !this._state.isPressed) {
			this._isActive = false;	
		}
        
		if (this._isActive) {
			// Mouse x is converted through Camera.main and clamped, e.g. left -5, right 5, mouse
			// at 7 gives 5 and value 1.
			float clampedMouseX = Mathf.Clamp(this._Touch2WorldCoords(Input.mousePosition).x, _absoluteLeft, _absoluteRight);
            
			this._SetSliderPosition(clampedMouseX);
			this._SetValueFromClampedPosition(clampedMouseX);
			// Raised every frame while dragging, even when the value is unchanged.
			this._RaiseValueChangedEvent();
		}
	}
	
	/// <summary>
	/// Translates a screenspace value to worldspace coordinates.
	/// </summary>
	/// <returns>
	/// Screenspace value translated into worldspace.
	/// </returns>
	/// <param name='touchPos'>
	/// position in screenspace.
	/// </param>
	private Vector2 _Touch2WorldCoords(Vector2 touchPos) {
		// An orthographic camera is assumed, where the ray origin is the world point under the
		// cursor.
		var ray = Camera.main.ScreenPointToRay(touchPos);
		return new Vector2(ray.origin.x, ray.origin.y);
	}
	
	/// <summary>
	/// Raises the value changed event.
	/// </summary>
	private void _RaiseValueChangedEvent() {
		if(valueChanged != null) {
			valueChanged(this, new SliderEventArgs{value = this.value});
		}
	}
		
	/// <summary>
	/// Sets and updates the slider via a given value.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public void SetValue(float value) {
		// Out-of-range input is clamped, e.g. 1.4 becomes 1; no valueChanged event is raised here.
		value = Mathf.Clamp01(value);
		this.value = value;
		this._SetSliderPosition(_absoluteLeft + value * _absoluteLength);
	}
	
	/// <summary>
	/// Calculates and stores the relative value of the sliders
	/// position [0, 1]
	/// </summary>
	/// <param name='clampedX'>
	/// Clamped x.
	/// </param>
	private void _SetValueFromClampedPosition(float clampedX) {
		var myAbsolutePos = clampedX - _absoluteLeft;
		// Division by zero when width is 0.
		this.value = myAbsolutePos / _absoluteLength;
	}
	
	/// <summary>
	/// Sets the sliders position on the x-axis
	/// </summary>
	/// <param name='clampedX'>
	/// Clamped x.
	/// </param>
	private void _SetSliderPosition(float clampedX) {
		Vector3 clampedHandlePos = handle.position;
		clampedHandlePos.x = clampedX;
		handle.position = clampedHandlePos;
	}
}
