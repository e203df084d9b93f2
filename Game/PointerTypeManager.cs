/*
 * Tracks the kind of pointer used last, raising a change notification and OnInputTypeChanged on
 * each real switch. Any frame with touches records TOUCH. MOUSE reports are ignored for half a
 * second after the last touch. Awake starts it as MOUSE.
 */
using System.Collections;
using System.Collections.Generic;
using TordeRel;
using TordeRel.CheatGui;
using TordeRel.Extensions;
using TordeRel.Math;
using UnityEngine;
using TouchPhase = UnityEngine.TouchPhase;
using UnityEngine.Serialization;

public class PointerTypeManager : SingletonInitializationBehaviour<PointerTypeManager>
{
    private PointerType _lastPointerType;

    /// <summary>
    /// Starts far in the past so the first MOUSE assignment is not blocked.
    /// </summary>
    private float lastTouchInputTime = -999f;

    [CheatGuiDisplayable(false, true, true)]
    public PointerType lastPointerType { 
        get { return _lastPointerType; }
        // The touch time is refreshed before the equality check, so repeated touches extend the
        // window. Example: touch at 10.0, mouse at 10.3 is ignored (10.0 ≥ 9.8); mouse at 10.6
        // switches (10.0 < 10.1).
        set
        {
            if(value == PointerType.TOUCH)
            {
                lastTouchInputTime = Time.realtimeSinceStartup;
            }
            if (value == PointerType.MOUSE && lastTouchInputTime >= Time.realtimeSinceStartup - 0.5f)
            {
                return;
            }

            if (_lastPointerType == value) return;
            Debug.LogFormat("Switch last pointer type from {0} to {1} - lastTouchInputTime: {2} - realtimeSinceStartup: {3}", _lastPointerType.ToString(), value.ToString(), lastTouchInputTime, Time.realtimeSinceStartup);

			_lastPointerType = value; 
            SetChanged();
            OnInputTypeChanged?.Invoke();
        }
    }

	/// <summary>
	/// NONE, the first, until some pointer has been used.
	/// </summary>
	public enum PointerType
	{
		NONE,
		TOUCH,
		MOUSE,
		CONTROLLER
	}

	public event System.Action OnInputTypeChanged;

	

	protected override IEnumerable AwakeEx()
	{
		yield return base.AwakeEx();
        lastPointerType = PointerType.MOUSE;
    }

    private void Update()
    {
        if(Input.touchCount > 0)
        {
            // This only ever sets TOUCH.
            lastPointerType = PointerType.TOUCH;
        }
    }

    /// <summary>
    /// Counts every touch not in the Stationary phase, including ones just ended or cancelled.
    /// </summary>
    public static int GetValidTouchCount()
    {
        var touchCount = 0;
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase != TouchPhase.Stationary)
            {
                touchCount++;
            }
        }
        return touchCount;
    }
}
