/*
 * Checks the player's command loop: frames n advances exactly n frames, unknown or malformed
 * commands still return true, and quit returns false and leaves the host quitting.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : WorldTest
{
    [Fact]
    public void ThePlayerRunsFramesAndEndsOnQuit()
    {
        Launcher.Start();
        var frame = Time.frameCount;

        Assert.True(Launcher.Run("frames 10"));
        Assert.Equal(frame + 10, Time.frameCount);
        Assert.NotNull(GameObject.Find("Application"));
        Assert.True(Launcher.Run("no such command"));
        Assert.True(Launcher.Run("frames ten"));
        Assert.False(Launcher.Run("quit"));
        Assert.True(Host.IsQuitting);
    }
}
