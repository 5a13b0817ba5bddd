// tk2d stand-in: tk2dSlicedSprite, the nine-slice sprite; here one blank quad of its dimensions.
using UnityEngine;

/// <summary>
/// A sprite sized in texels by dimensions rather than by its definition: its quad, centred on
/// the origin, is dimensions times the definition's texel size times scale (what
/// UIManager.SpriteSize measures). Without art the nine slices would all be blank, so it is drawn
/// as a single quad, a tk2dSprite whose quad comes from its dimensions. Dimensions start at the
/// definitions' nominal 100 x 100 texels.
/// </summary>
[AddComponentMenu("2D Toolkit/Sprite/tk2dSlicedSprite")]
public class tk2dSlicedSprite : tk2dSprite
{
	[SerializeField]
	private Vector2 _dimensions = new Vector2(tk2dSpriteCollectionData.PlaceholderTexels, tk2dSpriteCollectionData.PlaceholderTexels);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set
		{
			if (value != _dimensions)
			{
				_dimensions = value;
				UpdateVertices();
			}
		}
	}

	public override Bounds GetBounds()
	{
		Vector3 size = Vector3.Scale(SizeInUnits(), _scale);
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0));
	}

	public override Bounds GetUntrimmedBounds()
	{
		return GetBounds();
	}

	private Vector3 SizeInUnits()
	{
		Vector2 texel = GetCurrentSpriteDef().texelSize;
		return new Vector3(_dimensions.x * texel.x, _dimensions.y * texel.y, 0);
	}

	public override void Build()
	{
		Vector3 half = Vector3.Scale(SizeInUnits(), _scale) * 0.5f;
		meshVertices = new Vector3[] {
			new Vector3(-half.x, -half.y, 0), new Vector3(half.x, -half.y, 0),
			new Vector3(-half.x, half.y, 0), new Vector3(half.x, half.y, 0)
		};
		CommitQuadMesh(ref mesh, meshVertices);
		UpdateMaterial();
	}
}
