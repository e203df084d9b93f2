// Stand-in for 2D Toolkit's text mesh: keeps its text and settings; instead of drawing, Commit
// writes the text to the console.
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public TextAnchor anchor;
    public int maxChars = 16;

    public void Commit()
    {
        Console.WriteLine("[" + name + "] " + text);
    }
}
