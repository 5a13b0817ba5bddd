/*
 * Draws a flat quad of frameSize centered on the origin, built once in Start into a mesh owned by
 * this component.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class LayerSolidColor : MonoBehaviour
{
    Mesh                m_Mesh;
    int[]               m_Indices = new int[] {0,1,2, 2,1,3};
    public Vector2      frameSize;


    void Awake()
	{
		m_Mesh = new Mesh();
		GetComponent<MeshFilter>().sharedMesh = m_Mesh;
		m_Mesh.vertices = new Vector3[4];
    }

	void Start()
	{
		UpdateFrameMesh();
	}

    void UpdateFrameMesh()
    {
        Vector3[] vertices = m_Mesh.vertices;
        // use UI size get outline size;
        float  halfWidth = frameSize.x / 2;
        float  halfHeight = frameSize.y / 2;
        // The order is bottom-left, top-left, bottom-right, top-right, so triangles (0,1,2) and
        // (2,1,3) cover the whole rectangle.
        vertices[0] = new Vector3(-halfWidth, -halfHeight, 0f);
        vertices[1] = new Vector3(-halfWidth, halfHeight, 0f);
        vertices[2] = new Vector3(halfWidth, -halfHeight, 0f);
        vertices[3] = new Vector3(halfWidth, halfHeight, 0f);

        m_Mesh.vertices = vertices;
        m_Mesh.SetTriangles(m_Indices, 0);
        m_Mesh.RecalculateBounds();
    }
	
}
