/*
 * Draws a two-point line whose texture scrolls continuously. Set moves both ends, shifting each by
 * 0.125 in z, and stretches the texture scale with the length. For example, a length of 8 with a
 * factor of 1 gives a scale of 4.
 */
using UnityEngine;

public class GhostlineUV : MonoBehaviour
{
    public float speed = 1;
    public float textureScaleFactor = 1;

    private LineRenderer _line;
    private Transform _end;

    void Awake()
    {
        _line = GetComponent<LineRenderer>();
        _end = transform.Find("End");

        UpdateTextureOffset();
    }

    void SetTextureScale()
    {
        Vector2 scale = _line.material.mainTextureScale;
        scale.x = Vector3.Distance(transform.position, _end.position) / 2f / textureScaleFactor;
        _line.material.mainTextureScale = scale;
    }

    void Update()
    {
        UpdateTextureOffset();
    }

    private void UpdateTextureOffset()
    {
        // Real time keeps the texture scrolling regardless of time scale. The modulo keeps the
        // offset in [0, 1): at speed 1 and 3.4 seconds it is 0.4.
        _line.material.mainTextureOffset = new Vector2((Time.realtimeSinceStartup * speed) % 1, 0);
    }

    public void Set(Vector3 start, Vector3 end)
    {
        float halfWidth = 0.125f; // width / 2

        start.z += halfWidth;
        end.z += halfWidth;

        _line.SetPosition(0, start);
        _line.SetPosition(1, end);

        transform.position = start;
        _end.transform.position = end;

        SetTextureScale();
    }
}
