using System.Text;
using UnityEngine;

/// <summary>
/// Text layout helpers for text meshes.
/// </summary>
public static class TextMeshUtility
{
    /// <summary>
    /// Breaks the text into lines of at most lineWidth characters at the split characters (spaces
    /// when none are given). A word longer than a line stays whole; line breaks in the text stay.
    /// </summary>
    public static string GetWordWrappedTextExplicitLinebreaks(string text, int lineWidth, char[] splitChars)
    {
        if (string.IsNullOrEmpty(text) || lineWidth <= 0) return text;
        if (splitChars == null) splitChars = new[] { ' ' };

        var result = new StringBuilder();
        foreach (var paragraph in text.Split('\n'))
        {
            if (result.Length > 0) result.Append('\n');
            var lineLength = 0;
            foreach (var word in paragraph.Split(splitChars))
            {
                if (lineLength > 0 && lineLength + 1 + word.Length > lineWidth)
                {
                    result.Append('\n');
                    lineLength = 0;
                }
                else if (lineLength > 0)
                {
                    result.Append(' ');
                    lineLength++;
                }
                result.Append(word);
                lineLength += word.Length;
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Centres the label on the background, moved by offset.
    /// </summary>
    public static void CenterLabel(Transform background, tk2dTextMesh label, Vector3 offset)
    {
        label.anchor = TextAnchor.MiddleCenter;
        label.transform.position = background.position + offset;
        label.Commit();
    }

    /// <summary>
    /// CenterLabel for a label mirrored by a negative x scale. The middle-centre anchor is
    /// symmetric, so the mirrored label centres the same way.
    /// </summary>
    public static void CenterLabelWithScaleWorkaround(Transform background, tk2dTextMesh label, Vector3 offset)
    {
        CenterLabel(background, label, offset);
    }
}
