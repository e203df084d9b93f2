/*
 * Base class for a tracking backend component. Each public Track method forwards to its protected
 * abstract hook only after Initialize has seen _Initialize return true, so calls made before that,
 * or after Deinitialize, are dropped without notice. While the component is enabled on a supported
 * platform with a log level other than None, it also listens to LogHook.OnUnityLog. It turns Unity
 * log messages into _TrackUnityLog calls, filtered by logLevel and sent at most once per checksum
 * of the message text. Subclasses decide platform support and do the actual sending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TordeRel;

public abstract class ATrackerImplementation : MonoBehaviour, TordeRel.Tracker.ITrackerImplementation
{
    /// <summary>
    /// The handler compares levels with &gt;=, so each level also includes every level listed
    /// before it; with None, no log is forwarded.
    /// </summary>
    public enum LogLevel { None, Errors, Warnings, DebugInfos }
    public LogLevel logLevel = LogLevel.Errors;
    /// <summary>
    /// When true, device model, OS and system language are appended to every forwarded log message,
    /// whatever its type.
    /// </summary>
    public bool addDeviceInfosToErrorLog;

    protected bool isInitialized { get; private set; }
    /// <summary>
    /// Checksums of log texts already handled; entries are only added, never removed, and two texts
    /// with the same checksum count as one.
    /// </summary>
    List<uint> sentLogs = new List<uint>();
    /// <summary>
    /// Records whether this instance subscribed, so OnDisable only removes a handler that OnEnable
    /// added. logLevel is read here only at enable time, so switching to or from None takes effect
    /// on the next enable.
    /// </summary>
    bool logHookActive;

    public abstract bool IsPlatformSupported { get; }

    protected virtual void OnEnable()
    {
        // Unsupported platforms never hook Unity logs.
        if (!this.IsPlatformSupported) {
            return;
        }

        if (this.logLevel != LogLevel.None) {
            LogHook.OnUnityLog += this._LogHandler;
            this.logHookActive = true;
        }
    }

    protected virtual void OnDisable()
    {
        if (this.logHookActive) {
            this.logHookActive = false;
            LogHook.OnUnityLog -= this._LogHandler;
        }
    }

    public void Deinitialize()
    {
        // Runs _Deinitialize at most once per successful Initialize, and not at all if
        // initialization never succeeded.
        if (!this.isInitialized) return;
        this._Deinitialize();
        this.isInitialized = false;
    }

    public void Initialize()
    {
        // On failure isInitialized is left as it was, so a first failed attempt keeps every Track
        // call a no-op; nothing stops _Initialize from running again on a second call.
        if (!this._Initialize()) {
            Debug.LogFormat(this, "[Tracker]: Initialization of implementation {0} failed", this.GetType().Name.Quoted());
            return;
        }

        Debug.LogFormat(this, "[Tracker]: Implementation {0} initialized", this.GetType().Name.Quoted());
        this.isInitialized = true;
    }

    public void TrackError(string message, TordeRel.Tracker.ErrorSeverity severity = TordeRel.Tracker.ErrorSeverity.Error)
    {
        // Every Track method below uses this same guard before calling its hook.
        if (!this.isInitialized) return;
        this._TrackError(message, severity);
    }

    public void TrackEvent(string eventName)
    {
        if (!this.isInitialized) return;
        this._TrackEvent(eventName);
    }

    public void TrackEvent(string eventName, float eventValue)
    {
        if (!this.isInitialized) return;
        this._TrackEvent(eventName, eventValue);
    }

    public void TrackEvent(string eventName, Dictionary<string,string> parameters)
    {
        if (!this.isInitialized) return;
        this._TrackEvent(eventName, parameters);
    }

    public void TrackProgress(TordeRel.Tracker.ProgressionStatus status, string progressionContext1, string progressionContext2)
    {
        if (!this.isInitialized) return;
        this._TrackProgress(status, progressionContext1, progressionContext2);
    }

    public void TrackPurchase(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, Dictionary<string, string> additionalInfo = null)
    {
        if (!this.isInitialized) return;
        this._TrackPurchase(currencyCode, amountInCents, itemType, itemId, cartType, additionalInfo);
    }

    public void TrackPurchase_GooglePlay(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, string signature, Dictionary<string, string> additionalInfo = null)
    {
        if (!this.isInitialized) return;
        this._TrackPurchase_GooglePlay(currencyCode, amountInCents, itemType, itemId, cartType, receipt, signature, additionalInfo);
    }

    public void TrackPurchase_iOS(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, Dictionary<string, string> additionalInfo = null)
    {
        if (!this.isInitialized) return;
        this._TrackPurchase_iOS(currencyCode, amountInCents, itemType, itemId, cartType, receipt, additionalInfo);
    }

    public void TrackResourceReceived(string resourceType, float amount, string sourceItemID)
    {
        if (!this.isInitialized) return;
        this._TrackResourceReceived(resourceType, amount, sourceItemID);
    }

    public void TrackResourceSpent(string resourceType, float amount, string purchasedItemID)
    {
        if (!this.isInitialized) return;
        this._TrackResourceSpent(resourceType, amount, purchasedItemID);
    }

    public void TrackScore(int score, string progressionContext1, string progressionContext2)
    {
        if (!this.isInitialized) return;
        this._TrackScore(score, progressionContext1, progressionContext2);
    }

    void _LogHandler(string logString, string stackTrace, LogType type)
    {
        // Logs that arrive before initialization are not recorded in sentLogs, so the same text
        // can still be sent once initialization has happened.
        if (!this.isInitialized) return;

        // Only the raw log text is hashed, before the stack and device info are added, so one
        // message raised from different call stacks is sent once.
        uint hash = TordeRel.Math.Adler32.ComputeChecksum(logString);

        if (this.sentLogs.Contains(hash)) return;
        // The checksum is stored before the type and level filter below. For example, a plain Log
        // seen at level Errors is marked here but never sent, and it stays suppressed even if
        // logLevel is raised later.
        this.sentLogs.Add(hash);

        var message = logString;
        if (!string.IsNullOrEmpty(stackTrace)) message += "\n--- Stack ---\n" + stackTrace;
        if (this.addDeviceInfosToErrorLog)
        {
            message += "\nDevice: " + SystemInfo.deviceModel + 
                        " OS: " + SystemInfo.operatingSystem +
                        " " + Application.systemLanguage;
        }

        // Exception maps to Critical, Error to Error, Warning to Warning and Log to Info;
        // LogType.Assert has no case, so it is never sent but still counts as seen.
        switch(type)
        {
            case LogType.Exception:
                if (this.logLevel >= LogLevel.Errors) {
                    this._TrackUnityLog(TordeRel.Tracker.ErrorSeverity.Critical, message);
                }
                break;

            case LogType.Error:
                if (this.logLevel >= LogLevel.Errors) {
                    this._TrackUnityLog(TordeRel.Tracker.ErrorSeverity.Error, message);
                }
                break;

            case LogType.Warning:
                if (this.logLevel >= LogLevel.Warnings) {
                    // NOTE: Suppresses Joystics Disconnect Messages
                    if (!message.StartsWith("Joystick disconnected")) {
                        this._TrackUnityLog(TordeRel.Tracker.ErrorSeverity.Warning, message);
                    }
                }
                break;

            case LogType.Log:
                if (this.logLevel >= LogLevel.DebugInfos) {
                    this._TrackUnityLog(TordeRel.Tracker.ErrorSeverity.Info, message);
                }
                break;
        }
    }

    // Implementations
    protected abstract void _Deinitialize();
    /// <summary>
    /// Its result decides whether Initialize marks the implementation ready for tracking.
    /// </summary>
    protected abstract bool _Initialize();
    protected abstract void _TrackError(string message, TordeRel.Tracker.ErrorSeverity severity = TordeRel.Tracker.ErrorSeverity.Error);
    protected abstract void _TrackEvent(string eventName);
    protected abstract void _TrackEvent(string eventName, float eventValue);
    protected abstract void _TrackEvent(string eventName, Dictionary<string,string> parameters);
    protected abstract void _TrackProgress(TordeRel.Tracker.ProgressionStatus status, string progressionContext1, string progressionContext2);
    protected abstract void _TrackPurchase(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, Dictionary<string, string> additionalInfo = null);
    protected abstract void _TrackPurchase_GooglePlay(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, string signature, Dictionary<string, string> additionalInfo = null);
    protected abstract void _TrackPurchase_iOS(string currencyCode, int amountInCents, string itemType, string itemId, string cartType, string receipt, Dictionary<string, string> additionalInfo = null);
    protected abstract void _TrackResourceReceived(string resourceType, float amount, string sourceItemID);
    protected abstract void _TrackResourceSpent(string resourceType, float amount, string purchasedItemID);
    protected abstract void _TrackScore(int score, string progressionContext1, string progressionContext2);
    /// <summary>
    /// Receives the combined text, with the stack and, if enabled, device info already appended.
    /// </summary>
    protected abstract void _TrackUnityLog(TordeRel.Tracker.ErrorSeverity severity, string message);
}
