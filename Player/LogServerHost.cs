using System;
using UnityEngine;

/// <summary>
/// Keeps the log server stand-in running while the application object lives: the server starts
/// with the entry scene and stops when the object is destroyed, at the latest after a day.
/// </summary>
public class LogServerHost : MonoBehaviour
{
    public LogServer server = new LogServer(TimeSpan.FromDays(1));

    void OnDestroy()
    {
        server.Dispose();
    }
}
