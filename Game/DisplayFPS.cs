/*
 * Draws the frame rate as an IMGUI label in a chosen screen corner or edge, and only while the
 * cheat GUI is visible. The value is recomputed at most once per updateInterval seconds from the
 * smoothed or raw frame time.
 */
using TordeRel;
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/DisplayFPS")]
public class DisplayFPS : SingletonMonoBehaviour<DisplayFPS>
{
	public enum Position
	{
		eDisabled,
		eLeftTop,
		eRightTop,
		eCenterTop,
		eLeftBottom,
		eRightBottom,
		eCenterBottom
	}

	public Position position = Position.eLeftTop;

	public Color color = new Color(1f, 1f, 1f);

	public bool smoothed = true;

	public float updateInterval = 0.2f;

	private GUIStyle _textStyle = new GUIStyle();

	protected float _lastUpdateTime;

	public float lastFPS { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		// The colour is applied only here, so changing color later has no effect on the label.
		_textStyle.normal.textColor = color;
	}

	private void OnGUI()
	{
		if (!SingletonMonoBehaviour<Cheat>.Instance.isGuiVisible)
		{
			return;
		}
		Rect position;
		// Each box is 70 by 20 pixels with a 2-pixel margin from the screen edge.
		switch (this.position)
		{
		case Position.eDisabled:
			return;
		case Position.eLeftTop:
			position = new Rect(2f, 2f, 70f, 20f);
			break;
		case Position.eLeftBottom:
		{
			float y = Screen.height - 2f - 20f;
			position = new Rect(2f, y, 70f, 20f);
			break;
		}
		case Position.eCenterBottom:
		{
			float y = Screen.height - 2f - 20f;
			float width = 70f;
			// Screen.width / 2 is integer division: a width of 1025 gives 512 - 35 = 477.
			float x = (float)(Screen.width / 2) - width / 2f;
			position = new Rect(x, y, width, 20f);
			break;
		}
		case Position.eRightTop:
		{
			float width = 70f;
			float x = Screen.width - 2f - width;
			position = new Rect(x, 2f, width, 20f);
			break;
		}
		case Position.eCenterTop:
		{
			float width = 70f;
			float x = (float)(Screen.width / 2) - width / 2f;
			position = new Rect(x, 2f, width, 20f);
			break;
		}
		case Position.eRightBottom:
		{
			float width = 70f;
			float x = Screen.width - 2f - width;
			float y = Screen.height - 2f - 20f;
			position = new Rect(x, y, width, 20f);
			break;
		}
		default:
			return;
		}
		// An interval of 0 or less recomputes on every OnGUI call, which can run several times per
		// frame.
		if (updateInterval <= 0f || Time.time - _lastUpdateTime > updateInterval)
		{
			_UpdateFPS();
			_lastUpdateTime = Time.time;
		}
		GUI.Label(position, string.Format("{0:0.0} FPS", lastFPS), _textStyle);
	}

	private void _UpdateFPS()
	{
		float deltaTime;
		if (smoothed)
		{
			deltaTime = Time.smoothDeltaTime;
		}
		else
		{
			deltaTime = Time.deltaTime;
		}
		// A zero frame time keeps the previous value instead of dividing by zero.
		if (!(deltaTime <= 0f))
		{
			lastFPS = 1f / deltaTime;
		}
	}
}
