using System.Text.RegularExpressions;

/// <summary>
/// Reads the region and level from a scene name such as "Region2Level5" or "Region2"; a part
/// that is missing gives -1.
/// </summary>
public static class Identifier
{
    private static readonly Regex SceneName = new Regex("^" + RegionLoader.regionPrefix + @"(\d+)(?:" + LevelLoader.levelPrefix + @"(\d+))?$");

    public static void ExtractRegionAndLevel(string sceneName, out int region, out int level)
    {
        var match = SceneName.Match(sceneName ?? "");
        region = match.Success ? int.Parse(match.Groups[1].Value) : -1;
        level = match.Success && match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : -1;
    }
}
