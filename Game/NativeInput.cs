using System;
using System.Linq;
using NKAssets.Game;
using UnityEngine;
using System.Collections.Generic;

public static class NativeInput
{
	#region Native Input private data
	/// <summary>
	/// -1 means not queried yet, 0 unsupported, 1 supported. isSupported is true only for 1.
	/// </summary>
	static int _isSupported = -1;
	static bool _processTouchPen = false;
	static bool _processTouchFinger = false;
    static bool _processBatchedHistoricalEvents = true;
	
	public const int MAX_FINGERS = 8;
	/// <summary>
	/// One flag per finger index, 0 to MAX_FINGERS - 1.
	/// </summary>
	static bool[] _fingerDown = new bool[MAX_FINGERS];
	static bool _penDown = false;
	
	static GameObject _eventListener;

	public class EventAndPosition
	{
		public NativeInputEvent eventType;
		public Vector2 position;
		
		public EventAndPosition()
		{
			eventType = NativeInputEvent.Undefined;
			position = Vector2.zero;
		}
		
		public EventAndPosition(NativeInputEvent eventType, Vector2 position)
		{
			this.eventType = eventType;
			this.position = position;
		}
	} 
	/// <summary>
	/// Shared scratch list, cleared by every _GenerateValidEvents call. Read it before the next
	/// call.
	/// </summary>
	static List<EventAndPosition> _eventList = new List<EventAndPosition>();
	
	static Vector2 _lastPenPosition;
	static Vector2[] _lastFingerPosition = new Vector2[MAX_FINGERS];
	#endregion
	
	#region Static public access
	/// <summary>
	/// Holds whether this kind of input is supported on the current platform or not
	/// </summary>
	public static bool isSupported
	{
	    get { return _isSupported == 1; }
	}
	
	/// <summary>
	/// Delegate collection for finger events
	/// </summary>
	public static event Action<NativeInputEvent, Vector2, int> eventFinger;
	
	/// <summary>
	/// Delegate collection for pen events
	/// </summary>
	public static event Action<NativeInputEvent, Vector2, float> eventPen;

	/// <summary>
	/// <para>
	/// If set to false, native pen events will be ignored. Default=false.
	/// </para>
	/// <para>
	/// Disabling the native pen event listeners will result in the tablet being emulated as a touch display.
	/// </para>
	/// </summary>
	public static bool processTouchPen
	{
		get { return _processTouchPen; }
		// Acts only on a real change. It ensures the listener first, then pushes the flags. The
		// other two setters follow the same order.
		set
		{
			if(value != _processTouchPen)
			{
				_processTouchPen = value;
				_CreateMotionEventListenerIfNecessary();
				_UpdateProcessFlags();
			}
		} 
	}

    /// <summary>
    /// <para>
    /// If set to false, native finger events will be ignored. Default=false.
    /// Use this together in combination with NativeInput.processTouchPen=true to temporarily simulate a touch tablet.
    /// </para>
    /// </summary>
	public static bool processTouchFinger
	{
		get { return _processTouchFinger; }
		set 
		{
			if(value != _processTouchFinger)
			{
				_processTouchFinger = value;
				_CreateMotionEventListenerIfNecessary();
				_UpdateProcessFlags();
			}
		}
	}

    /// <summary>
    /// <para>If set to true historical motion events will be processed in batches. Default=true.</para>
    /// <para>This can reduce processing overhead on devices with high-frequency pens if you are only interested in
    /// event summaries.</para>
    /// </summary>
    public static bool processBatchedHistoricalEvents
    {
        get { return _processBatchedHistoricalEvents; }
        set
        {
            if (value != _processBatchedHistoricalEvents)
            {
                _processBatchedHistoricalEvents = value;
                _CreateMotionEventListenerIfNecessary();
                _UpdateProcessFlags();
            }
        }
    }

    public static bool logIncorrectInputMotions { get; set; }
    public static bool logInputMotions { get; set; }

	#endregion
	
	/// <summary>
	/// <para>
	/// Returns, whether the displayed finger (touchpad touch) is currently touching the device
	/// </para> 
	/// <para>
	/// Might not return the latest state in case of a lot of events in one frame. So don't rely on continous updating...
	/// Better make use of processing all events in an event handler. Or use the timestamp to sort it out.
	/// </para>
	/// </summary>
	/// <param name="fingerIndex">
	/// Finger ID between 0 and MAX_FINGERS
	/// </param>
	public static bool IsFingerDown(int fingerIndex = 0)
	{
		// fingerIndex must be 0 to MAX_FINGERS - 1, or the array access throws.
		return _fingerDown[fingerIndex];
	}
	
	/// <summary>
	/// Returns, whether the current touchpad pen is touching it currently
	/// </summary>
	public static bool IsPenDown()
	{
		return _penDown;
	}
	
	/// <summary>
	/// Returns: Position of last touch position of touch with fingerIndex. Only valid, if pen is currently down.
	/// </summary>
	/// <param name="fingerIndex">
	/// Index 0 - MAX_FINGERS
	/// </param>
	public static Vector2 LastFingerPosition(int fingerIndex = 0)
	{
		// Keeps the last value after the finger lifts, so check IsFingerDown first.
		return _lastFingerPosition[fingerIndex];
	}
	
	/// <summary>
	/// Returns: Position of last touch pos of touchpad pen. Not valid, if penDown == false
	/// </summary>
	public static Vector2 LastPenPosition()
	{
		return _lastPenPosition;
	}

    /// <summary>
    /// Returns the number of touches currently registered, including both pen and fingers (which may or may not be enabled).
    /// </summary>
    static public int touchCount
    {
        // Count toward the number of touches the pen and fingers, if they are currently down.
        get { return (_penDown ? 1 : 0) + (from isDown in _fingerDown where isDown select 1).Sum(); }
    }

    #region Internal implementation
    /// <summary>
    /// Runs before any member is first used, so support is queried even if no flag is ever set.
    /// </summary>
    static NativeInput()
    {
        _CreateMotionEventListenerIfNecessary();
        _UpdateProcessFlags();
    }

	static void _CreateMotionEventListenerIfNecessary()
	{
        // Support is queried before the early return, so it is set even with both kinds off.
        _RetrieveIsSupported();
        if (!processTouchPen && !processTouchFinger)
            return;
	}
	
	static void _UpdateProcessFlags()
	{
	}

    static void _RetrieveIsSupported()
    {
        // Set to 0 first so the value never stays at -1 after a query.
        _isSupported = 0;
        if (Application.isEditor)
        {
            // Editor does not support multitouch.
            _isSupported = 0;
            return;
        }
    }

    /// <summary>
    /// To avoid an unused warning on _penDown and _lastPenPosition:
    /// </summary>
    static void _DummyFuncToRemoveCompilerWarning()
    {
        _penDown = true;
        _lastPenPosition = Vector2.zero;
    }

    /// <summary>
    /// Repairs the raw sequence into one or two events in _eventList and updates the caller's
    /// isDown by ref. lastPosition is used only to close a BeginMove that repeats without an
    /// EndMove.
    /// </summary>
    static void _GenerateValidEvents(ref bool isDown, NativeInputEvent eventType, Vector2 newPosition,
        Vector2 lastPosition)
    {
        _eventList.Clear();
        switch(eventType)
		{
			
		case NativeInputEvent.Move:
            // A Move without a prior begin yields BeginMove, then Move, at the same position.
            if (!isDown)
            {
                if (logIncorrectInputMotions)
                    _Log("Move without prior BEGIN");

                // Interpolate a BEGIN at the beginning
                isDown = true;
                _eventList.Add(new EventAndPosition(NativeInputEvent.BeginMove, newPosition));
            }
			break;
		case NativeInputEvent.BeginMove:
            // A repeated BeginMove yields EndMove at the old position, then the new BeginMove.
            if(isDown)
			{
				if(logIncorrectInputMotions)
					_Log("BEGINMOVE without prior END");
				
				// interpolate a correct END at the previous position
                _eventList.Add(new EventAndPosition(NativeInputEvent.EndMove, lastPosition));
			}
			isDown = true;
			break;
			
		case NativeInputEvent.EndMove:
			if(!isDown)
			{
				if(logIncorrectInputMotions)
					_Log("ENDMOVE without prior BEGINMOVE");
				// An EndMove while already up leaves the list empty.
				return;
			}
			isDown = false;
			break;
		case NativeInputEvent.Undefined:
			// Undefined is taken when one of the fingers is lifted off, so the android finger becomes inactive. But another finger is down continously
			if(isDown)
			{
				isDown = false;
				// interpolate a correct END at last position
                _eventList.Add(new EventAndPosition(NativeInputEvent.EndMove, newPosition));
			}
			// Returns early so Undefined itself is never emitted. The list is either empty or
			// holds one EndMove.
			return;
			
		}

        _eventList.Add(new EventAndPosition(eventType, newPosition));
    }
                       
    static void _InvokeFingerEvent(EventAndPosition ev, int fingerIndex)
    {
        if (logInputMotions)
            _Log("FingerEvent: " + ev.eventType + " pos: " + ev.position + " fingerIndex: " + fingerIndex);
        if (eventFinger != null)
            eventFinger(ev.eventType, ev.position, fingerIndex);
    }

    static void _InvokePenEvent(EventAndPosition ev, float pressure)
    {
        if (logInputMotions)
            _Log("PenEvent: " + ev.eventType + " pos: " + ev.position + " pressure: " + pressure);
        if (eventPen != null)
            eventPen(ev.eventType, ev.position, pressure);
    }

    static void _Log(params object[] logParams)
    {
        // Prefixed with Time.time, so entries from one frame share a timestamp.
        string logMessage = "NativeInput t=" + Time.time + ": ";
        foreach(var logObject in logParams)
        {
            logMessage += logObject;
        }
        Debug.Log(logMessage);
    }
    #endregion
}
