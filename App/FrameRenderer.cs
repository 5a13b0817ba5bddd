/*
 * Builds a rectangular outline mesh: an inner rectangle of frameSize, centered on the origin,
 * ringed by a band frameWidth thick. Awake creates an 8-vertex mesh and a fixed 24-entry index
 * list, and Start fills in the vertex positions once.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class FrameRenderer : MonoBehaviour
{
    Mesh m_Mesh;
    int[] m_Indices;

    public Vector2 frameSize;
    public float frameWidth;

    void Awake()
    {
        m_Mesh = new Mesh();
        GetComponent<MeshFilter>().sharedMesh = m_Mesh;
        m_Mesh.vertices = new Vector3[8];

        m_Indices = new int[24];
        // four quads (top, right, bottom, left), each made of two triangles
        int[] quadIdx = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 0, 1 };
        int quadOffset = 0;
        int indexPos = 0;
        for (int j = 0; j < 4; j++)
        {
            m_Indices[indexPos++] = quadIdx[0 + quadOffset];
            m_Indices[indexPos++] = quadIdx[1 + quadOffset];
            m_Indices[indexPos++] = quadIdx[2 + quadOffset];

            m_Indices[indexPos++] = quadIdx[2 + quadOffset];
            m_Indices[indexPos++] = quadIdx[1 + quadOffset];
            m_Indices[indexPos++] = quadIdx[3 + quadOffset];
            quadOffset += 2;
        }
    }

    void Start()
    {
        UpdateFrameMesh();
    }

    void UpdateFrameMesh()
    {
        Vector3[] vertices = m_Mesh.vertices;
        // use UI size get outline size;
        float halfWidth = frameSize.x / 2;
        float halfHeight = frameSize.y / 2;
        Vector3[] innerPoints = new Vector3[]
        {
            new Vector3(halfWidth, halfHeight, 0f),
            new Vector3(halfWidth, -halfHeight, 0f),
            new Vector3(-halfWidth, -halfHeight, 0f),
            new Vector3(-halfWidth, halfHeight, 0f)
        };
        halfWidth = halfWidth + frameWidth;
        halfHeight = halfHeight + frameWidth;
        Vector3[] outerPoints = new Vector3[]{
            new Vector3(halfWidth, halfHeight, 0f),
            new Vector3(halfWidth, -halfHeight, 0f),
            new Vector3(-halfWidth, -halfHeight, 0f),
            new Vector3(-halfWidth, halfHeight, 0f)
        };
        // Inner and outer points of a corner are interleaved. For frameSize (100, 50) and
        // frameWidth 5, vertex 0 is the inner corner (50, 25) and vertex 1 the outer corner (55,
        // 30).
        for (int i = 0; i < 4; i++)
        {
            vertices[i * 2] = innerPoints[i];
            vertices[i * 2 + 1] = outerPoints[i];
        }
        m_Mesh.vertices = vertices;
        // Triangles are set after the vertices, so every index refers to one of the 8 positions
        // just written.
        m_Mesh.SetTriangles(m_Indices, 0);


        m_Mesh.RecalculateBounds();
    }
}
