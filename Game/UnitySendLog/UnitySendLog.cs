/*
 * Provides an in-game debug overlay that shows the current or previous session's log and uploads
 * the log to a server. Awake sets up the log directory, copies the last run's log aside and
 * creates the logger. Update opens the overlay on Ctrl+L and loads the previous log lazily, while
 * Show and Toggle open it from script. OnGUI draws everything in a virtual space of originalWidth
 * by originalHeight, scaled to the screen size read in Awake. It measures log label heights
 * incrementally for the scroll view and passes sends to a connection client, whose reply becomes
 * the on-screen response text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TordeRel;
using UnityEngine;
using System.Net.Sockets;
using UnityEngine.SceneManagement;

#pragma warning disable 618, 649
namespace UnitySendLog
{
    /// <summary>
    /// Extension methods on Touch that map touches into GUI space and normalise drag deltas.
    /// </summary>
    public static class GUIHelpers
    {
        /*! get the GUI coordinates of a touch 
        * source: http://forum.unity3d.com/threads/14765-How-to-find-a-GUI-control-by-position
        */
        public static Vector2 GetGUIPosition(this Touch aTouch)
        {
            // Touch positions count y from the bottom of the screen, while GUI rects count from
            // the top, so y is mirrored: on a 480-pixel-high screen, a touch at y 100 becomes 380.
            Vector2 pos = aTouch.position;
            pos.y = Screen.height - pos.y;
            return pos;
        }

        /*! get a constant delta of a touch  
        *  Android creates touches at twice Update's frequency, so the touch's deltaPosition is scaled by the frame's deltaTime.
        * source of fix: http://forum.unity3d.com/threads/2452-Screen.touches-including-delta-position-compensation-for-varying-frame-rates
        */
        public static Vector2 FixedTouchDelta(this Touch aTouch)
        {
            // This is the ratio of the frame time to the touch's own sample time; for example,
            // 0.032 / 0.016 = 2, which doubles the delta. A touch deltaTime of zero gives infinity
            // or NaN, so those cases and a zero ratio fall back to 1 and return the raw delta.
            float scale = Time.deltaTime / aTouch.deltaTime;
            if (scale == 0f || float.IsNaN(scale) || float.IsInfinity(scale))
            {
                scale = 1f;
            }
            return aTouch.deltaPosition * scale;
        }
    }

    /// <summary>
    /// Singleton overlay component. Show and Toggle act on its single Instance, and the logger
    /// created in Awake must exist before Update, OnGUI or OnDestroy use it.
    /// </summary>
    public class UnitySendLog : SingletonMonoBehaviour<UnitySendLog>
    {
        public string ApplicationName;

        public List<SendLogFile> additionalFilesToSend = new List<SendLogFile>();

        [Tooltip("if specified, the Tool activates only in the scene ith this name if Ctr+L is pressed. If no name is specified it can only be activated by script. Specify 'any' to allow activation in any scene")]
        public string ShowGuiInSceneWithName = "any";

        // Default Values
        public float ButtonWidth = 110;
        /// <summary>
        /// Button sizes are in virtual pixels of the originalWidth by originalHeight space, while
        /// the Left/Top fields are fractions of that space: SendLeft 0.85 with a width of 800 puts
        /// the button at x 680.
        /// </summary>
        public float ButtonHeight = 30;

        public float CloseButtonLeft = 0.85f;
        public float CloseButtonTop = 0.9f;

        public float SendLeft = 0.85f;
        public float SendTop = 0.6f;

        public float ShowLogLeft = 0.85f;
        public float ShowLogTop = 0.7f;

        public float SendLastLeft = 0.85f;
        public float SendLastTop = 0.5f;

        public float SendCurrentLeft = 0.80f;
        public float SendCurrentTop = 0.4f;

        // ShowLogBox
        public float ShowLogBoxLeft;
        /// <summary>
        /// Log box position and size as fractions of the virtual space; the labels and scroll
        /// content inside it use this width minus 20.
        /// </summary>
        public float ShowLogBoxTop;
        public float ShowLogBoxWidth = 0.85f;
        public float ShowLogBoxHeight = 1f;

        /// <summary>
        /// Rect of the toggle that switches between the current and previous log; all four values
        /// default to zero.
        /// </summary>
        public float ShowLogToggleBoxLeft;
        public float ShowLogToggleBoxTop;
        public float ShowLogToggleBoxWidth;
        public float ShowLogToggleBoxHeight;

        // SettingsBox
        public float SettingsBoxLeft = 0.6f;
        public float SettingsBoxTop;
        public float SettingsBoxWidth = 0.4f;
        public float SettingsBoxHeight = 0.25f;

        // Settings
        public float SettingsPwLeft = 0.65f;
        public float SettingsPwTop;

        /// <summary>
        /// Port and server address are kept as strings and passed unchanged to the connection
        /// client on each send.
        /// </summary>
        public string _port = "3381";

        public string _serverIp = "logserver.example";

        /// <summary>
        /// Password used only by SendLogWithPrefabPW; the on-screen Send Now button uses _serverPw
        /// instead.
        /// </summary>
        public string serverPW = "";

        public float SettingsLogLeft = 0.65f;
        public float SettingsLogTop = 0.3f;

        public float SettingsSendLeft = 0.65f;
        public float SettingsSendTop = 0.1f;

        public float ResponseLeft = 0.79f;
        public float ResponseTop = 0.1f;

        public float TimeToActivate = 3f;

        // set this flag to true if this component is to
        // "shadow" the Nugget Empire activation gesture
        public bool nuggetEmpireActivationGesture;
        public Vector2[] requiredTouchSpotTolerance = new Vector2[2]; // tolerance for required touches
        private Vector2[] requiredTouchPosition = new Vector2[2];

        /// <summary>
        /// _debugSendOn shows the password and Send Now panel, and _debugShowLogOn shows the log
        /// viewer. The Show Log button flips both, so the two panels alternate.
        /// </summary>
        private bool _debugSendOn;
        private bool _debugShowLogOn;
        /// <summary>
        /// Chooses which list the viewer reads; while it is true, Update loads the previous log on
        /// demand.
        /// </summary>
        private bool _showPreviousLog = false;
        /// <summary>
        /// Cleared by a press of Send Now so that OnGUI greys out the button until the response
        /// turns into a failure.
        /// </summary>
        private bool _sendButtonEnable = true;

        /// <summary>
        /// Password typed in the overlay. It is loaded from PlayerPrefs in Awake and saved back on
        /// each SendLog.
        /// </summary>
        private string _serverPw = "";
        /// <summary>
        /// Status text in the send panel. "Response" is the idle value, which OnGUI restores
        /// whenever the overlay is hidden.
        /// </summary>
        private string _response = "Response";

        public float originalWidth = 800;
        public float originalHeight = 480;

        /// <summary>
        /// Captured once in Awake; the layout scale below is computed from these values, not from
        /// the live screen size.
        /// </summary>
        private float _screenWidth;
        private float _screenHeight;

        /// <summary>
        /// One client is reused for every send, both from the button and from script.
        /// </summary>
        private UnitySendLogConnectionClient connectionClient = new UnitySendLogConnectionClient();

        private Vector2 scrollPosition;

        /// <summary>
        /// Label style taken from the inspector. OnGUI renames it, and CalcScrollLabelSizes
        /// measures with it, so label heights follow its font and wrapping.
        /// </summary>
        public GUIStyle guiStyleLable;

        [SerializeField]
        private int ButtonTextSize;

        /// <summary>
        /// Running content height and count of already measured entries, kept for each log, so that
        /// CalcScrollLabelSizes measures only entries added since its last call.
        /// </summary>
        private int totalCurrentScrollHeight = 0;
        private int totalPreviousScrollHeight = 0;
        private int finishedCurrentEntries = 0;
        private int finishedPreviousEntries = 0;

        /// <summary>
        /// Created on the first OnGUI call, because GUI.skin can only be read inside OnGUI.
        /// </summary>
        private GUIStyle guiStyleButton;

        private GUIStyle guiStyleTextField;

        private GUIStyle guiStyleLogHeader;

        private UnitySendLogLogger logger;

        private bool showGui;

        /// <summary>
        /// Virtual-to-screen factor, rebuilt on each OnGUI call from the Awake screen size.
        /// </summary>
        private Vector3 scale = new Vector3();

        protected override void Awake()
        {
            base.Awake();
            _screenWidth = Screen.width;
            _screenHeight = Screen.height;
            // SetPaths runs first so the copy has the log directory, and the last run's log is
            // copied before the new logger is created.
            string logDir = Application.persistentDataPath;
            UnitySendLogSaver.SetPaths(logDir);
            UnitySendLogSaver.CopyCurrentLogToPreviousLog();
            logger = new UnitySendLogLogger(logDir);

            _serverPw = PlayerPrefs.GetString("DebugLogServerPassword");
            // With this flag set, the overlay object survives scene loads, and two touch spots are
            // derived as fractions of the Awake screen size.
            if (nuggetEmpireActivationGesture)
            {
                nuggetEmpireActivationGesture = true;
                DontDestroyOnLoad (gameObject); 

                requiredTouchPosition[0] = new Vector2(_screenWidth * 0.9125f, _screenHeight * 0.4766f);
                requiredTouchPosition[1] = new Vector2(_screenWidth * 0.075f, _screenHeight * 0.48047f);

            }
        }

        /// <summary>
        /// Controls only the Ctrl+L shortcut. "any" allows every scene, a null or empty name allows
        /// none, and otherwise the active scene name must match exactly; Show and Toggle ignore
        /// this check.
        /// </summary>
        private bool AllowInThisScene()
        {
            if (ShowGuiInSceneWithName == "any")
            {
                return true;
            }
            else
                return !string.IsNullOrEmpty(ShowGuiInSceneWithName) && GetLoadedLevelName() == ShowGuiInSceneWithName;
        }

        private void Update()
        {
            // Holding either Control key together with L opens the overlay straight into the send
            // panel.
            if (!showGui && AllowInThisScene())
            {
                var isControlDown = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

                if (isControlDown)
                {
                    if (Input.GetKey(KeyCode.L))
                    {
                        showGui = true;
                        _debugSendOn = true;
                    }
                }
            }
            if (_showPreviousLog)
            {
                // The previous log is loaded the first time it is viewed, and again on every frame
                // in which its list is still empty.
                if (logger.previousLogMessages.Count == 0)
                {
                    logger.PreparePreviousLog();
                }
            }
        }

        private static string GetLoadedLevelName()
        {
            return SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// Script entry points. They only change showGui on the singleton, and they log a warning
        /// when no instance exists.
        /// </summary>
        public static void Show()
        {
            if (DoesInstanceExist())
            {
                Instance.showGui = true;
            }
            else
            {
                Debug.LogWarning("No UnitySendLog present");
            }
        }


        public static void Toggle()
        {
            if (DoesInstanceExist())
            {
                Instance.showGui = !Instance.showGui;
            }
            else
            {
                Debug.LogWarning("No UnitySendLog present");
            }
        }

        /// <summary>
        /// Unregisters the logger before the singleton base cleanup runs.
        /// </summary>
        protected override void OnDestroy()
        {
            logger.UnregisterLogger();
            base.OnDestroy();
        }

        private void OnGUI()
        {
            // While the overlay is hidden, every GUI event resets the send panel, the button lock
            // and the response text, so reopening starts from the idle state.
            if (!showGui)
            {
                _sendButtonEnable = true;
                _debugSendOn = false;
                _response = "Response";
                return;
            }

            var oldDepth = GUI.depth;
            GUI.depth = 0;
            // With originalWidth 800 and a screen width of 1600 read in Awake, scale.x is 2, so a
            // rect at virtual x 680 draws at screen x 1360.
            scale.x = _screenWidth / originalWidth;
            scale.y = _screenHeight / originalHeight;
            scale.z = 1;
            if (guiStyleButton == null)
            {
                guiStyleButton = new GUIStyle(GUI.skin.button);
                guiStyleTextField = new GUIStyle(GUI.skin.textField);
                guiStyleLogHeader = new GUIStyle(GUI.skin.toggle);
            }

            guiStyleLogHeader.fontSize = ButtonTextSize;
            guiStyleButton.fontSize = ButtonTextSize;
            guiStyleTextField.fontSize = ButtonTextSize;

            // The previous matrix and depth are saved here and restored at the end, so other GUI
            // code does not draw with this scale.
            Matrix4x4 oldGUIMatrix = GUI.matrix;
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
            var loadedLevelName = GetLoadedLevelName();
            GUI.Box(new Rect(0, 0, originalWidth, originalHeight), "");

            // The caption names the click's destination: "Show Log" while the send panel is up,
            // and "Send" while the log is shown.
            if (GUI.Button(new Rect(originalWidth * ShowLogLeft, originalHeight * ShowLogTop, ButtonWidth, ButtonHeight),
                    !_debugShowLogOn ? "Show Log" : "Send", guiStyleButton))
            {
                _debugShowLogOn = !_debugShowLogOn;
                _debugSendOn = !_debugSendOn;
                _response = "Response";
            }

            if (_debugShowLogOn)
            {
                guiStyleLable.name = "ShowLogStyle";
                // Measures only the new entries of the selected log, before the scroll view needs
                // their positions.
                CalcScrollLabelSizes();
                GUI.Box(new Rect(originalWidth * ShowLogToggleBoxLeft, originalHeight * ShowLogToggleBoxTop, originalWidth * ShowLogToggleBoxWidth, originalHeight * ShowLogToggleBoxHeight), "");
                _showPreviousLog = GUI.Toggle(new Rect(originalWidth * ShowLogToggleBoxLeft, originalHeight * ShowLogToggleBoxTop, originalWidth * ShowLogToggleBoxWidth, originalHeight * ShowLogToggleBoxHeight), _showPreviousLog, (_showPreviousLog) ? "Previous Log" : "Current Log", guiStyleLogHeader);
                Rect totalLogRect = new Rect(originalWidth * ShowLogBoxLeft, originalHeight * ShowLogBoxTop, originalWidth * ShowLogBoxWidth, originalHeight * ShowLogBoxHeight);
                Rect scrollSizeRect = new Rect();
                // The scroll content height is the measured total of the selected log, so the
                // scrollbar range grows as entries are measured.
                if (!_showPreviousLog)
                    scrollSizeRect = new Rect(originalWidth * ShowLogBoxLeft, originalHeight * ShowLogBoxTop, originalWidth * ShowLogBoxWidth - 20, totalCurrentScrollHeight);
                else
                    scrollSizeRect = new Rect(originalWidth * ShowLogBoxLeft, originalHeight * ShowLogBoxTop, originalWidth * ShowLogBoxWidth - 20, totalPreviousScrollHeight);
                GUI.Box(totalLogRect, "");
                GUI.Box(totalLogRect, "");
                scrollPosition = GUI.BeginScrollView(totalLogRect, scrollPosition, scrollSizeRect);
                if (_showPreviousLog)
                {
                    ListLogMessages(logger.previousLogMessages);
                }
                else
                {
                    ListLogMessages(logger.logMessages);
                }

                GUI.EndScrollView();
            }

            if (_debugSendOn)
            {
                GUI.Box(new Rect(originalWidth * SettingsBoxLeft, originalHeight * SettingsBoxTop, originalWidth * SettingsBoxWidth, originalHeight * SettingsBoxHeight), "");
                GUI.Label(new Rect(originalWidth * SettingsPwLeft, originalHeight * SettingsPwTop, ButtonWidth, ButtonHeight), "Server Passwort", guiStyleLable);
                _serverPw = GUI.TextField(new Rect(originalWidth * SettingsPwLeft + ButtonWidth, originalHeight * SettingsPwTop, ButtonWidth * 1.5f, ButtonHeight), _serverPw, guiStyleTextField);
                GUI.Label(new Rect(originalWidth * ResponseLeft, originalHeight * ResponseTop, ButtonWidth * 1.5f, ButtonHeight * 2), _response, guiStyleLable);

                // After Send Now, this lock keeps the button disabled while the response is the
                // idle text or "Success!". A failure text drops the lock, so the button works
                // again.
                if (!_sendButtonEnable && (_response == "Success!" || _response == "Response"))
                {
                    GUI.enabled = _sendButtonEnable;
                }
                else
                    _sendButtonEnable = true;
                if (GUI.Button(new Rect(originalWidth * SettingsSendLeft, originalHeight * SettingsSendTop, ButtonWidth * 0.8f, ButtonHeight), "Send Now", guiStyleButton))
                {
                    SendLog();
                    _sendButtonEnable = !_sendButtonEnable;
                }

                // Turns GUI.enabled back on after the send button, so the Close button drawn later
                // is not greyed out.
                if (!_sendButtonEnable && (_response == "Success!" || _response == "Response"))
                {
                    GUI.enabled = !_sendButtonEnable;
                }
            }

            if (GUI.Button(new Rect(originalWidth * CloseButtonLeft, originalHeight * CloseButtonTop, ButtonWidth, ButtonHeight), "Close", guiStyleButton))
            {
                showGui = false;
                _sendButtonEnable = true;
            }

            GUI.matrix = oldGUIMatrix;
            GUI.depth = oldDepth;
        }

        /// <summary>
        /// Each label is placed at the log box origin plus the offset stored by
        /// CalcScrollLabelSizes, within the scroll view's content rect.
        /// </summary>
        private void ListLogMessages(List<UnitySendLogLogger.LogMessage> logMessages)
        {
            for (int i = 0; i < logMessages.Count; i++)
            {
                GUI.Label(new Rect(originalWidth * ShowLogBoxLeft, originalHeight * ShowLogBoxTop + logMessages[i].labelPos, originalWidth * ShowLogBoxWidth - 20, logMessages[i].labelHeight), logMessages[i].ToString(), guiStyleLable);
            }
        }

        /// <summary>
        /// Continues from the stored count and running height of the selected log. If three new
        /// entries measure 20, 35 and 20, they get offsets 0, 20 and 55 past the previous total,
        /// and the total grows by 75. Heights are measured at the box width minus 20, the same
        /// width ListLogMessages draws with.
        /// </summary>
        public void CalcScrollLabelSizes()
        {
            float y = 0, groupHeight = 0;
            int count = 0, finishedEntries = 0;
            if (!_showPreviousLog)
            {
                count = logger.logMessages.Count;
                finishedEntries = finishedCurrentEntries;
                y = totalCurrentScrollHeight;
            }
            else
            {
                count = logger.previousLogMessages.Count;
                finishedEntries = finishedPreviousEntries;
                y = totalPreviousScrollHeight;
            }
            for (int i = finishedEntries; i < count; ++i)
            {
                UnitySendLogLogger.LogMessage logMessage;
                if (!_showPreviousLog)
                    logMessage = logger.logMessages[i];
                else
                    logMessage = logger.previousLogMessages[i];
                // One shared GUIContent carries each entry's text for measuring.
                tempContent.text = logMessage.ToString();

                groupHeight = guiStyleLable.CalcHeight(tempContent, originalWidth * ShowLogBoxWidth - 20);

                logMessage.SetHeight(groupHeight);
                logMessage.SetLabelPos(y);
                y += groupHeight;
                // The entry is written back into its list so the stored entry holds the new height
                // and position. The running total is kept as whole pixels, so the next call starts
                // from the truncated value.
                if (!_showPreviousLog)
                {
                    totalCurrentScrollHeight = (int)y;
                    logger.logMessages[i] = logMessage;
                }
                else
                {
                    totalPreviousScrollHeight = (int)y;
                    logger.previousLogMessages[i] = logMessage;
                }
                finishedEntries++;
            }
            if (!_showPreviousLog)
                finishedCurrentEntries = finishedEntries;
            else
                finishedPreviousEntries = finishedEntries;
        }

        private UnityEngine.GUIContent tempContent = new UnityEngine.GUIContent();

        /// <summary>
        /// Saves the typed password to PlayerPrefs before sending, then reads the client's reply
        /// right after the send call returns.
        /// </summary>
        public void SendLog()
        {
            PlayerPrefs.SetString("DebugLogServerPassword", _serverPw);
            connectionClient.SendLogString(logger, _serverIp, _port, _serverPw, ApplicationName);
            CheckResponse();
        }

        /// <summary>
        /// Performs the same send with the inspector password serverPW; the typed password is
        /// neither used nor saved.
        /// </summary>
        public void SendLogWithPrefabPW()
        {
            connectionClient.SendLogString(logger, _serverIp, _port, serverPW, ApplicationName);
            CheckResponse();
        }

        /// <summary>
        /// Only the exact reply "Received" counts as success; any other reply is shown below a
        /// "Failed:" line.
        /// </summary>
        void CheckResponse()
        {
            _response = connectionClient.GetResponse();

            _response = _response.Equals("Received") ? "Success!" : "Failed:\n" + _response;
        }

        Vector2 TouchScrollView(Rect scrollRect, Vector2 scrollPos, Rect contentRect, ref int fingerID)
        {
            scrollPos = GUI.BeginScrollView(scrollRect, scrollPos, contentRect);

            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began && fingerID == -1)
                {
                    Vector2 guiPosition = touch.GetGUIPosition();
                    guiPosition.x = guiPosition.x / scale.x;
                    guiPosition.y = guiPosition.y / scale.y;
                    if (scrollRect.Contains(guiPosition))
                        fingerID = touch.fingerId;
                }
                else if (fingerID == touch.fingerId)
                {
                    Vector2 deltaPosition = touch.FixedTouchDelta();
                    scrollPos.y += deltaPosition.y * 0.3f;
                    if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                        fingerID = -1;
                }
            }

            return scrollPos;
        }

        private float CountNewLine(string s)
        {
            float lineCount = (s.Split(new char[] { '\r' }).Length - 1) + (s.Split(new char[] { '\n' }).Length - 1);
            return lineCount * 0.8f;
        }

        /// <summary>
        /// Describes an extra file for additionalFilesToSend. The one-argument constructor sets no
        /// UTF-8 header and an empty server filename prefix.
        /// </summary>
        public struct SendLogFile
        {
            public string name;
            public bool appendUTF8HeaderToFile;
            public string serverFilenamePrefix;

            public SendLogFile(string name)
            {
                this.name = name;
                appendUTF8HeaderToFile = false;
                serverFilenamePrefix = "";
            }
        }
    }
}
