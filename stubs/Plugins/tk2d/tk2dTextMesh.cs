// Stand-in for 2D Toolkit's text mesh: keeps its text and settings; draws nothing.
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
    }
}
