// tk2d stand-in: tk2dSpriteDefinition, one sprite of a collection; here a blank placeholder quad without art.
using UnityEngine;

/// <summary>
/// Geometry of one sprite in sprite units: positions, uvs and indices of a quad whose corners are
/// ordered lower left, lower right, upper left, upper right (UISlicedSprite reads width as
/// positions[1] - positions[0] and height as positions[2] - positions[0], and the uv units the
/// same way). Bounds data holds the centre at [0] and the size at [1].
/// </summary>
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] positions;
	public Vector3[] normals;
	public Vector4[] tangents;
	public Vector2[] uvs;
	public int[] indices;
	public Vector3[] boundsData;
	public Vector3[] untrimmedBoundsData;
	public Vector2 texelSize;
	public Material material;
	public Material materialInst;

	/// <summary>
	/// A blank definition of texels x texels texels, each texelSize world units, centred on the
	/// sprite's origin.
	/// </summary>
	public static tk2dSpriteDefinition Placeholder(string name, int texels, float texelSize, Material material)
	{
		float half = texels * texelSize / 2.0f;
		Vector3 size = new Vector3(half * 2.0f, half * 2.0f, 0.0f);
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		def.positions = new Vector3[] {
			new Vector3(-half, -half, 0), new Vector3(half, -half, 0),
			new Vector3(-half, half, 0), new Vector3(half, half, 0)
		};
		def.normals = new Vector3[0];
		def.tangents = new Vector4[0];
		def.uvs = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		// Two triangles, clockwise as seen by a camera looking along +z.
		def.indices = new int[] { 0, 2, 1, 2, 3, 1 };
		def.boundsData = new Vector3[] { Vector3.zero, size };
		def.untrimmedBoundsData = new Vector3[] { Vector3.zero, size };
		def.texelSize = new Vector2(texelSize, texelSize);
		def.material = material;
		def.materialInst = material;
		return def;
	}
}
