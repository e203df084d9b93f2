// Stand-in for the Flurry analytics plug-in: events and timed events are written as lines to
// Flurry.txt under Application.persistentDataPath; nothing is sent anywhere.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Flurry : MonoBehaviour
{
    public static bool DoesInstanceExist()
    {
        return FindObjectOfType<Flurry>() != null;
    }

    public static void LogEvent(string eventName)
    {
        LogEvent(eventName, null, false);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        LogEvent(eventName, parameters, false);
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
    {
        var fields = parameters == null ? "" : string.Concat(parameters.OrderBy(p => p.Key).Select(p => "\t" + p.Key + "=" + p.Value));
        Write((timed ? "start\t" : "event\t") + eventName + fields);
    }

    public static void EndTimedEvent(string eventName)
    {
        Write("end\t" + eventName);
    }

    private static void Write(string line)
    {
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "Flurry.txt"), line + "\n");
    }
}
