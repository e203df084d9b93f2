/*
 * Turns a pointer-driven widget into a clickable button. Each frame Update reads the
 * PointableWidget's hover state and the mouse or touch press, compares them with last frame's
 * InputState, and from that transition decides enter, exit, press-down and release. It reports
 * those transitions to the nearest ButtonHandler found up the hierarchy in Start, and a completed
 * click also fires OnPressed. Subclasses supply the visuals through SetVisualFeedback, while label
 * colour, toggle state and an optional Animation follow the enabled flag.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(PointableWidget))]
public abstract class Button : MonoBehaviour {
	public bool manageLabel = true;
	public Camera viewCamera;
	public bool hasVisualFeedbackOnPress = true;
	public bool isLabelCentered = true;
	public Color enabledLabelColor = Color.black;
	public Color disabledLabelColor = Color.grey;
	private tk2dTextMesh _label;
	[SerializeField]
	private tk2dTextMesh explicitLabel = null;
	private ButtonHandler _buttonHandler;
	[SerializeField]
	private bool startButtonHandlerSearchAtParent = true;
	private PointableWidget _pointableWidget;
	public Action OnPressed;
	public Vector3 labelOffset;
	public bool isToggleButton;
	private bool _isToggledOn;
	
	public KeyCode key;
	public string inputAxisName;
	public bool isMouseOverEnabled;
	private InputState _inputState;
	public bool instantClick;
	private bool _isEnabled = true;
	public Transform animationParent;

	private bool hasBeenActiveForOneFrame = true;
	
	#region Feedback
	protected abstract void SetVisualFeedback(Feedback feedback);
	#endregion

	#region MF specific code
	
	private bool isInstantClickEnabled {
		get { return this.instantClick; }
		set {
			this.instantClick = value;
		}
	}

	/// <summary>
	/// Setting this applies feedback directly, ignoring hasVisualFeedbackOnPress. Enabling shows
	/// Down when toggled on, otherwise Up, and starts the animation; disabling shows Disabled and
	/// stops it.
	/// </summary>
	public bool isEnabled {
		get { return _isEnabled; }
		set {
			_isEnabled = value;

			_SetLabelEnabled(_isEnabled);
			OnEnabledChanged(_isEnabled);

			if (_isEnabled) {
				if (_isToggledOn) {
					SetVisualFeedback(Feedback.Down);
				}
				else {
					SetVisualFeedback(Feedback.Up);
				}

				StartAnimation();
			}
			else {
				SetVisualFeedback(Feedback.Disabled);

				StopAnimation();
			}
			
		}
	}

	protected virtual void OnEnabledChanged(bool isEnabled) {}

	private void StartAnimation() {
		if (HasAnimationSet()) {
				animationParent.GetComponent<Animation>().Play();
		}
	}

	private void StopAnimation() {
		if (HasAnimationSet()) {
			animationParent.GetComponent<Animation>().Stop();
		}
	}

	/// <summary>
	/// All three checks are needed: an animation parent with no Animation component or no clip
	/// makes Start/StopAnimation do nothing.
	/// </summary>
	private bool HasAnimationSet() {
		return animationParent != null && animationParent.GetComponent<Animation>() != null	&& animationParent.GetComponent<Animation>().clip != null;
	}

	private void _SetLabelEnabled(bool isEnabled) {
		
		if (_label != null) {
			if (isEnabled) {
				_label.color = enabledLabelColor;	
			}
			else {
				_label.color = disabledLabelColor;	
			}
			_label.Commit();
		}
	}

	/// <summary>
	/// Returns null and ignores writes when no label was found in Awake, for example when
	/// manageLabel is false.
	/// </summary>
	public string label {
		get {
			if (_label == null) {
				return null;
			}
			
			return _label.text;
		} 
		set {
			if (_label != null) {
				_label.text = value;
				_label.Commit();
			}
			
		}
	}

	#endregion

	#region MonoBehaviour implementation
	/// <summary>
	/// The label is looked up here because Start centres it and the isEnabled setter recolours it.
	/// Disabling automatic updating hands the widget's per-frame pointer check to this button's
	/// Update.
	/// </summary>
	protected virtual void Awake() {
		this._inputState = new InputState { isOver = false, isPressed = false };
		
		if (manageLabel) {
			if (explicitLabel == null) {
				this._label = this.GetComponentInChildren<tk2dTextMesh>();
			}
			else
			{
				this._label = explicitLabel;
			}
		}
		
		this._pointableWidget = GetComponent<PointableWidget>();
		this._pointableWidget.isAutomaticallyUpdating = false;

		
	}
	
	protected virtual void Start() {
		// The search walks up the ancestors, starting at the parent unless
		// startButtonHandlerSearchAtParent is false. A missing handler only logs here, but
		// afterwards no callbacks are sent and OnPressed never fires.
		_buttonHandler = FindButtonHandler(this.transform, startButtonHandlerSearchAtParent);
		if (_buttonHandler == null) {
			Debug.LogWarning(name + ":Button: No ButtonPressHandler found!");
		}
			
		if (viewCamera == null) {
			viewCamera = PointableWidget.FindCamera(this.transform);
		}
		
		// Without a collider the widget's raycasts can never hit, so a BoxCollider is added and
		// its depth set to 0.2.
		if (GetComponent<Collider>() == null) {
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			Vector3 size = collider.size;
			size.z = 0.2f;
			collider.size = size;
		}
		
		if (this._label != null && isLabelCentered) {
			// A label with a negative x scale takes the separate centring path.
			if (this._label.scale.x < 0) {
				TextMeshUtility.CenterLabelWithScaleWorkaround(this.transform, this._label, labelOffset);
			}
			else {
				TextMeshUtility.CenterLabel(this.transform, this._label, labelOffset);
			}
		}
		
		if(this.isEnabled) {
			StartAnimation();
		}
	}

	/// <summary>
	/// Feedback shows the new state: a button that was on shows Up and turns off, and the reverse.
	/// </summary>
	private void _ToggleButton() {
		if (_isToggledOn) {
			this._ConditionallySetVisualFeedback(Feedback.Up);
		}
		else {
			this._ConditionallySetVisualFeedback(Feedback.Down);
		}
		
		this._isToggledOn = !this._isToggledOn;
	}

	/// <summary>
	/// A disabled button always reports false here, whatever its stored toggle state.
	/// </summary>
	public bool IsToggledOn() {
		return _isToggledOn && isEnabled;
	}

	/// <summary>
	/// Calls made while disabled are dropped, so the stored state does not change.
	/// </summary>
	public void SetToggledOn(bool isToggledOn) {
		if (!this.isEnabled) {
			return;
		}
		
		this._isToggledOn = isToggledOn;
		
		if (isToggledOn) {
			this._ConditionallySetVisualFeedback(Feedback.Down);
		}
		else {
			this._ConditionallySetVisualFeedback(Feedback.Up);
		}
	}

	protected virtual void Update() {
		if (!this._pointableWidget.enabled) {
			return;
		}
		
		// Skips the check if the widget already ran it this frame, so one result is shared per
		// frame.
		if (!this._pointableWidget.WasAlreadyUpdatedThisFrame()) {
			this._pointableWidget.CheckPointerOverWidget();
		}
		
		if (this.hasBeenActiveForOneFrame && this.isEnabled) {
			bool lastIsOver = this._inputState.isOver;
			bool lastIsPressed = this._inputState.isPressed;
			int lastFingerId = this._inputState.fingerId;
			
			this._inputState.isOver = this._pointableWidget.isOver;

			this._inputState.fingerId = this._pointableWidget.fingerId;
			
			// Pressed means the left button is held and the press began over this widget, so
			// dragging onto the button with the mouse already down is not a press.
			if (UnityExtensions.IsPlatformWithMouse() || PointableWidget.isMouse()) {
				_inputState.isPressed = Input.GetMouseButton(0) && this._pointableWidget.pointerWasOnWidgetAtStart;
			}
			else if (UnityExtensions.IsPlatformWithTouchPad()) {
				// On touch, the press lasts from a touch that began on the widget until the finger
				// tracked last frame reports Ended.
				this._inputState.isPressed = _pointableWidget.pointerWasOnWidgetAtStart;
				for (int i = 0; i < Input.touchCount; i++) {
					Touch touch = Input.touches[i];
					if (touch.fingerId == lastFingerId) {
						if (touch.phase == TouchPhase.Ended) {
							this._inputState.isPressed = false;
						}
						break;
					}
				}
			}
			else {
				Debug.LogWarning("No valid input scheme");
			}
			
			// The four branches cover each previous (over, pressed) pair. A click runs idle to
			// (over, not pressed) as an enter, then (over, pressed) as press-down, then back to
			// (over, not pressed), which the last branch treats as the release that completes it.
			if (!lastIsOver && !lastIsPressed) {
				if (!this._inputState.isOver && this._inputState.isPressed) {
					// NOP - button might be pressed from another button, or an OnDragLeave may occur
				}				
				else if (this._inputState.isOver && !this._inputState.isPressed) {
					this._ConditionallySetMouseOver();
					
					if (_buttonHandler) {
						_buttonHandler.OnButtonEntered(this);
					}
				}
				else if (this._inputState.isOver && this._inputState.isPressed) {
					this.OnIsOverAndIsPressed();
				}
			}
			else if (!lastIsOver && lastIsPressed) {
				if (this._inputState.isOver || this._inputState.isPressed) {
					if (this._inputState.isOver && !this._inputState.isPressed) {
						if (_buttonHandler) {
							_buttonHandler.OnButtonEntered(this);
						}
					}
					else if (_inputState.isOver && _inputState.isPressed) {
						this.OnIsOverAndIsPressed();
					}
				}
			}
			else if (lastIsOver && !lastIsPressed) {
				if (!_inputState.isOver && !_inputState.isPressed) {
					this.OnButtonExited();
				}
				else if (!_inputState.isOver && _inputState.isPressed) {
					this.OnButtonExited();
				}
				else if (_inputState.isOver && _inputState.isPressed) {
					this.OnIsOverAndIsPressed();
				}
			}
			else {
				if(!_inputState.isOver && !_inputState.isPressed) {
					this.OnButtonExited();
				}
				else if (!_inputState.isOver && _inputState.isPressed) {
					this.OnButtonExited();
				}
				else if (_inputState.isOver && !_inputState.isPressed) {
					if (isToggleButton) {
						this._ToggleButton();
					}
					else {
						this._ConditionallySetVisualFeedback(Feedback.Up);
					}
					
					if (!isInstantClickEnabled) {
						this._NotifyButtonPressed();
					}
				}
			}
			
			_HandleKeyPress();
		}
		
		if (!hasBeenActiveForOneFrame) {
			this.hasBeenActiveForOneFrame = true;
		}
	}

	private void OnButtonExited() {
		if (!isToggleButton) {
			_ConditionallySetVisualFeedback(Feedback.Up);
		}
		
		if (_buttonHandler) {
			_buttonHandler.OnButtonExited(this);
		}
	}

	/// <summary>
	/// Shared press-down step. With instant click the press is reported at once and no enter
	/// callback follows.
	/// </summary>
	private void OnIsOverAndIsPressed() {
		if (!isToggleButton) {
			this._ConditionallySetVisualFeedback(Feedback.Down);
		}
		
		if (this.isInstantClickEnabled) {
			this._NotifyButtonPressed();
			return;
		}
		
		if (this._buttonHandler) {
			this._buttonHandler.OnButtonEntered(this);
		}
	}
	
	void _ConditionallySetMouseOver() {
		if (isMouseOverEnabled) {
			this._ConditionallySetVisualFeedback(Feedback.Over);
		}
	}
	
	void _HandleKeyPress() {
	}
	
	/// <summary>
	/// Fires a press regardless of pointer, hover or enabled state.
	/// </summary>
	public void PressExt() {
		this._NotifyButtonPressed();
	}
	
	/// <summary>
	/// OnPressed fires after the handler, and only when a handler was found.
	/// </summary>
	private void _NotifyButtonPressed() {
		if (_buttonHandler) {
			_buttonHandler.OnButtonPressed(this);
			if (OnPressed != null) {
				OnPressed();
			}
		}
	}

	#endregion

	#region private
	/// <summary>
	/// Lets hasVisualFeedbackOnPress turn off press and hover visuals; the isEnabled setter
	/// bypasses this check.
	/// </summary>
	private void _ConditionallySetVisualFeedback(Feedback feedback) {
		if (this.hasVisualFeedbackOnPress) {
			SetVisualFeedback(feedback);	
		}
		
	}
	#endregion

	#region Util
	/// <summary>
	/// Orders buttons by GameObject name using string.CompareTo; SortButtonsAlphabetically sorts
	/// the array in place.
	/// </summary>
	private class NameComparer : System.Collections.Generic.IComparer<Button> {
		public int Compare(Button a, Button b) {
			return a.name.CompareTo(b.name);
		}
	}
	
	public static void SortButtonsAlphabetically(Button[] buttons) {	
		System.Array.Sort<Button>(buttons, new NameComparer());
	}

	/// <summary>
	/// Returns the nearest handler, including the one on source itself when startSearchAtParent is
	/// false, or null if there is none up to the root.
	/// </summary>
	public static ButtonHandler FindButtonHandler(Transform source, bool startSearchAtParent) {
		ButtonHandler foundHandler = null;
		Transform currentSource = source;
		if (startSearchAtParent) {
			currentSource = source.parent;
		}
		while (currentSource != null) {
			foundHandler = currentSource.GetComponent<ButtonHandler>();
			if (foundHandler != null) {
				break;
			}
			currentSource = currentSource.parent;
		}
		return foundHandler;
	}

	protected enum Feedback {
		Up,
		Down,
		Over,
		Disabled,
	}
	#endregion
}
