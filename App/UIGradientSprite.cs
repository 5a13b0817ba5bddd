/*
 * Renders a tk2d sprite whose vertex colors blend four corner colors across the sprite's bounds.
 * The component owns a private Mesh that is hidden and not saved with the scene. Build sizes the
 * vertex, normal, tangent and color arrays from the current sprite definition. It fills positions
 * through SetPositions, derives colors from those positions, then uploads everything with the
 * definition's UVs and indices. Setting a corner color recolors only when the value changes: the
 * existing color array is reused when present, and a full Build runs otherwise. Positions must
 * always be written before SetColors runs, since the gradient is computed from meshVertices.
 */
using System;
using UnityEngine;

[AddComponentMenu("RoadStory/UIGradientSprite"), ExecuteInEditMode, RequireComponent(typeof(MeshRenderer)), RequireComponent(typeof(MeshFilter))]
public class UIGradientSprite : tk2dBaseSprite
{
    /// <summary>
    /// Corner colors begin as the default Color, all components zero, until a setter changes them.
    /// </summary>
    private Color _colorTopLeft;
    private Color _colorTopRight;
    private Color _colorBottomLeft;
    private Color _colorBottomRight;

    // Local arrays for building current mesh
    // The instances are persistent
    private Mesh mesh;
    private Vector3[] meshVertices;
    private Vector3[] meshNormals;
    private Vector4[] meshTangents;
    private Color32[] meshColors;

    #region

    public Color colorTopLeft 
    {
        get { return _colorTopLeft; }
        set
        {
            if (value != _colorTopLeft)
            {
                _colorTopLeft = value;
                UpdateColors ();
            }
        }
    }

    public Color colorTopRight 
    {
        get { return _colorTopRight; }
        set
        {
            if (value != _colorTopRight)
            {
                _colorTopRight = value;
                UpdateColors ();
            }
        }
    }

    public Color colorBottomLeft
    {
        get { return _colorBottomLeft; }
        set
        {
            if (value != _colorBottomLeft)
            {
                _colorBottomLeft = value;
                UpdateColors ();
            }
        }
    }

    public Color colorBottomRight
    {
        get { return _colorBottomRight; }
        set
        {
            if (value != _colorBottomRight)
            {
                _colorBottomRight = value;
                UpdateColors ();
            }
        }
    }

    #endregion

    void Awake()
    {
        base.Awake();

        mesh = new Mesh();
        mesh.hideFlags = HideFlags.HideAndDontSave;
        GetComponent<MeshFilter>().mesh = mesh;

        // A sprite id outside the collection falls back to 0, so Build never indexes past the
        // definitions. Without a collection nothing is built yet.
        if (Collection)
        {
            if (_spriteId < 0 || _spriteId >= Collection.Count)
                _spriteId = 0;
            Build();
        }
    }

    protected void OnDestroy()
    {
        // Edit mode refuses a deferred destroy, so the meshes go at once there.
        if (mesh)
        {
            if (Application.isPlaying) UnityEngine.Object.Destroy(mesh); else UnityEngine.Object.DestroyImmediate(mesh);
        }

        if (meshColliderMesh)
        {
            if (Application.isPlaying) UnityEngine.Object.Destroy(meshColliderMesh); else UnityEngine.Object.DestroyImmediate(meshColliderMesh);
        }
    }

    public override void Build()
    {
        tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];
        meshVertices = new Vector3[def.positions.Length];
        meshColors = new Color32[def.positions.Length];
        meshNormals = new Vector3[0];
        meshTangents = new Vector4[0];

        // Normals and tangents stay as empty arrays unless the definition supplies them, so the
        // mesh gets either a full set or none.
        if (def.normals != null && def.normals.Length > 0)
        {
            meshNormals = new Vector3[def.normals.Length];
        }
        if (def.tangents != null && def.tangents.Length > 0)
        {
            meshTangents = new Vector4[def.tangents.Length];
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        SetColors(meshColors);

        // The mesh can be missing if Build runs before Awake, so it is created here the same way.
        if (mesh == null)
        {
            mesh = new Mesh();
            mesh.hideFlags = HideFlags.HideAndDontSave;
            GetComponent<MeshFilter>().mesh = mesh;
        }
        // Clearing first drops the old triangles, so assigning a vertex array of a different
        // length doesn't conflict with indices from the previous sprite. Triangles are assigned
        // last for the same reason.
        mesh.Clear();

        mesh.vertices = meshVertices;
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.colors32 = meshColors;
        mesh.uv = def.uvs;

        mesh.triangles = def.indices;
        UpdateMaterial();
        CreateCollider();
    }

    // Sprite manipulation functions
    public static UIGradientSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
    {
        return AddComponent<UIGradientSprite>(go, spriteCollection, spriteId);
    }

    // Another AddComponent interface, takes a sprite name instead
    public static UIGradientSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName)
    {
        return AddComponent<UIGradientSprite>(go, spriteCollection, spriteName);
    }

    protected override void UpdateGeometry()
    {
        UpdateGeometryImpl();
    }

    protected override void UpdateColors()
    {
        UpdateColorsImpl();
    }

    protected override void UpdateVertices()
    {
        UpdateVerticesImpl();
    }

    protected void UpdateColorsImpl()
    {
        // With no color array yet there is nothing to recolor, so the whole mesh is built instead.
        if (meshColors == null || meshColors.Length == 0)
        {
            Build();
        }
        else
        {
            SetColors(meshColors);
            mesh.colors32 = meshColors;
        }
    }

    protected void UpdateVerticesImpl()
    {
        tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];
        if (mesh == null || meshVertices == null)
        {
            Build();
        }

        // Only normals and tangents are resized here; vertex and color arrays keep their length,
        // and the triangles are left untouched.
        if (def.normals == null || def.normals.Length != meshNormals.Length)
        {
            meshNormals = (def.normals != null && def.normals.Length > 0) ? new Vector3[def.normals.Length] : new Vector3[0];
        }
        if (def.tangents == null || def.tangents.Length != meshTangents.Length)
        {
            meshTangents = (def.tangents != null && def.tangents.Length > 0) ? new Vector4[def.tangents.Length] : new Vector4[0];
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        mesh.vertices = meshVertices;
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.uv = def.uvs;
        mesh.bounds = GetBounds();
    }

    protected void UpdateGeometryImpl()
    {
        if (mesh == null)
        {
            Build();
        }

        // Update mesh geometry
        tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];

        // All four arrays are reallocated together when the vertex count changes, keeping their
        // lengths matched to def.positions.
        if (meshVertices == null || meshVertices.Length != def.positions.Length)
        {
            meshVertices = new Vector3[def.positions.Length];
            meshNormals = (def.normals != null && def.normals.Length > 0) ? new Vector3[def.normals.Length] : new Vector3[0];
            meshTangents = (def.tangents != null && def.tangents.Length > 0) ? new Vector4[def.tangents.Length] : new Vector4[0];
            meshColors = new Color32[def.positions.Length];
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        // This must follow SetPositions, because SetColors reads meshVertices to place each vertex
        // in the gradient.
        SetColors(meshColors);

        mesh.Clear();
        mesh.vertices = meshVertices;
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.colors32 = meshColors;
        mesh.uv = def.uvs;
        mesh.bounds = GetBounds();
        mesh.triangles = def.indices;
    }

    protected override void UpdateMaterial()
    {
        // The comparison skips reassigning when the material already matches.
        if (renderer.sharedMaterial != collectionInst.spriteDefinitions[spriteId].materialInst)
            renderer.material = collectionInst.spriteDefinitions[spriteId].materialInst;
    }

    protected override int GetCurrentVertexCount()
    {
        // The vertex count is built lazily, so asking for it can trigger a full Build.
        if (meshVertices == null) Build();
        return meshVertices.Length;
    }

    public override void ForceBuild()
    {
        base.ForceBuild();
        // Reattaches this component's mesh to the filter after the base rebuild.
        GetComponent<MeshFilter>().mesh = mesh;
    }

    protected void SetColors(Color32[] dest)
    {
        int vertexCount = GetNumVertices();
        Bounds bound = GetBounds();

        for (int i = 0; i < vertexCount; i++)
        {
            Vector3 pos = meshVertices[i];

            // This is a bilinear blend over the bounds. A vertex a quarter of the way across and
            // halfway up gets 0.75 of the left colors and 0.25 of the right ones on each edge. It
            // then takes an even mix of the resulting bottom and top colors.
            float lerpVal = (pos.x - bound.min.x) / bound.size.x;
            Color cBottom = Color.Lerp (_colorBottomLeft, _colorBottomRight, lerpVal);
            Color cTop = Color.Lerp (_colorTopLeft, _colorTopRight, lerpVal);

            float vertLerp = (pos.y - bound.min.y) / bound.size.y;
            dest [i] = Color.Lerp (cBottom, cTop, vertLerp);
        }
    }
}
