using System;
using System.IO;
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

    [Fact]
    public void ThePlayerEndsAtTheEndOfItsInput()
    {
        var input = Console.In;
        Console.SetIn(new StringReader("frames 10\n"));
        try
        {
            Assert.Equal(0, Launcher.Main(new string[0]));
        }
        finally
        {
            Console.SetIn(input);
        }
        Assert.True(Host.IsQuitting);
        Assert.True(Time.frameCount >= 11);
    }
}
