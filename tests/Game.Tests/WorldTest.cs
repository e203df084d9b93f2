using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine world with its own player data folder.
/// </summary>
public abstract class WorldTest : IDisposable
{
    protected readonly string DataPath =
        Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));

    protected WorldTest()
    {
        Host.Reset(DataPath);
        // Statics of the game and of the Player that a new process starts without.
        InAppStoreManager.freeBuildModeUnlocked = false;
        Environment.SetEnvironmentVariable(Scenes.DeveloperBuild, null);
        GoogleLicensing.LicenseChecker.Failure = 0;
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    /// <summary>
    /// Sets a serialized field as the scene data would.
    /// </summary>
    protected static void SetField(object target, string name, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null) continue;
            field.SetValue(target, value);
            return;
        }
        throw new ArgumentException(name);
    }
}
