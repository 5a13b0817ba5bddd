// tk2d stand-in: tk2dSprite, the plain sprite; here a blank quad from its placeholder definition.
using UnityEngine;

/// <summary>
/// One quad in the MeshFilter's mesh: the definition's positions times scale, its uvs and
/// indices, every vertex in the sprite colour.
/// </summary>
[AddComponentMenu("2D Toolkit/Sprite/tk2dSprite")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class tk2dSprite : tk2dBaseSprite
{
	protected Mesh mesh;
	protected Vector3[] meshVertices;

	protected override void Awake()
	{
		base.Awake();
		Build();
	}

	public override void Build()
	{
		meshVertices = new Vector3[GetCurrentSpriteDef().positions.Length];
		SetPositions(meshVertices, null, null);
		CommitQuadMesh(ref mesh, meshVertices);
		UpdateMaterial();
	}

	protected override void UpdateGeometry()
	{
		Build();
	}

	protected override void UpdateVertices()
	{
		Build();
	}

	protected override void UpdateColors()
	{
		if (mesh == null || meshVertices == null)
			Build();
		else
			mesh.colors32 = VertexColors(meshVertices.Length);
	}

	protected override void UpdateMaterial()
	{
		ApplyDefinitionMaterial();
	}

	protected override int GetCurrentVertexCount()
	{
		return GetCurrentSpriteDef().positions.Length;
	}
}
