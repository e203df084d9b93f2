/*
 * Draws a debug overlay with a numbered box at each touch. Touches come either from NativeInput or
 * from Unity's Input, chosen by an on-screen toggle. Start turns on finger processing in
 * NativeInput before any frame is drawn.
 */
using NKAssets.Game;
using UnityEngine;

public class TestNativeInput : MonoBehaviour
{
	public bool useUnityInput = false;

	void Start()
	{
		NativeInput.processTouchFinger = true;		
	}
	
	void Update()
	{
		
	}
	
	void OnGUI()
	{
		GUI.TextField(new Rect(1,1,100,20), "Native Input");
		// The toggle is labelled for native input, so its value is inverted on the way in and on
		// the way out.
		useUnityInput = !GUI.Toggle(new Rect(1,25,100,50), !useUnityInput, "Native");

		if(useUnityInput)
		    _ShowUnityInputs();
		else
		    _ShowNativeInputs();

		
	}

	#region static access function
	private static void _ShowNativeInputs()
	{
	    for(int i=0; i<NativeInput.MAX_FINGERS; i++)
	    {
		// Only fingers reported as down are drawn, so the last positions of lifted fingers stay
		// hidden.
		if(NativeInput.IsFingerDown(i))
		{
		    Vector2 pos = NativeInput.LastFingerPosition(i);
		    pos = _DrawFinger(i, pos);
		}
	    }
	}		
					
	private static void _ShowUnityInputs()
	{
		for(int i=0; i<Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			_DrawFinger(touch.fingerId, touch.position);
		}
	}

	/// <summary>
	/// Flips y from screen space to GUI space: on a screen 1080 pixels high, a touch at y 0 becomes
	/// 1079. A 30-pixel box is then centred on that point.
	/// </summary>
	private static Vector2 _DrawFinger(int fingerId, Vector2 pos)
	{
		// GUI Origin is at the top left.
		pos.y = Screen.height - pos.y - 1;

		GUI.Box(new Rect(pos.x - 15, pos.y - 15, 30, 30), fingerId + "");
		return pos;
	}
	#endregion
}
