using UnityEngine;

public class setVertexColorsFromSprite : MonoBehaviour {

    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        // Runs every frame, copying the sprite tint into all vertex colors so it follows color
        // changes.
        var mesh = GetComponent<MeshFilter>().mesh;
        var sprite = GetComponent<tk2dSprite>();

        Vector3[] vertices = mesh.vertices;

        // Create the color array
        Color[] colors = new Color[vertices.Length];

        for (var i = 0; i < vertices.Length; i++)
        {
            colors[i] = sprite.color;

        }

        mesh.colors = colors;
    }
}
