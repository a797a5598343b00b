/*
 * Gives the object's MeshFilter a unit quad that every instance shares and that is built on first
 * use, then removes this component.
 */
using UnityEngine;

public class SimpleMesh : MonoBehaviour {
    static Mesh simpleMesh;

	// Use this for initialization
	void Start () {
        if(simpleMesh == null)
        {
            simpleMesh = new Mesh();

            Vector3[] vert = new Vector3[4];
            vert[0] = new Vector3(-0.5f, -0.5f, 0.0f);
            vert[1] = new Vector3(-0.5f, 0.5f, 0.0f);
            vert[2] = new Vector3(0.5f, 0.5f, 0.0f);
            vert[3] = new Vector3(0.5f, -0.5f, 0.0f);

            // Two triangles, 0-1-2 and 0-2-3, cover the square, wound clockwise as seen from -z.
            int[] index = new int[6] { 0, 1, 2, 0, 2, 3 };

            simpleMesh.vertices = vert;
            simpleMesh.triangles = index;

            Vector2[] uvs = new Vector2[simpleMesh.vertices.Length];
            for (int i = 0; i < uvs.Length; i++)
            {
                // Shifting by 0.5 maps the corners to UVs from 0 to 1, so (-0.5, 0.5) becomes (0,
                // 1).
                uvs[i] = new Vector2((simpleMesh.vertices[i].x + 0.5f), (simpleMesh.vertices[i].y + 0.5f));
            }
            simpleMesh.uv = uvs;
        }


        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        mf.mesh = simpleMesh;
        transform.localRotation.Set(0, 0, 0, 0);

        // Destroys only this component; the mesh stays on the filter.
        Destroy(this);


	}

}
