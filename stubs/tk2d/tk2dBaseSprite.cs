// tk2d stand-in: tk2dBaseSprite, the base of every sprite; here over blank placeholder definitions.
using UnityEngine;

/// <summary>
/// Sprite state shared by every kind: the collection and sprite id, colour and scale, and the
/// build steps each kind implements. Setters work before Awake too (on an inactive object): the
/// mesh is then built on first need.
/// </summary>
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		LowerLeft, LowerCenter, LowerRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		UpperLeft, UpperCenter, UpperRight
	}

	// Not serialized, so the scene fill leaves it alone; null means the shared Default collection.
	private tk2dSpriteCollectionData collection;

	[SerializeField]
	protected int _spriteId = 0;
	[SerializeField]
	protected Color _color = Color.white;
	[SerializeField]
	protected Vector3 _scale = Vector3.one;

	protected BoxCollider boxCollider = null;
	protected Mesh meshColliderMesh = null;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
				collection = tk2dSpriteCollectionData.Default;
			return collection;
		}
	}

	public tk2dSpriteCollectionData collectionInst
	{
		get { return Collection; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { SetSprite(value); }
	}

	public Color color
	{
		get { return _color; }
		set
		{
			if (value != _color)
			{
				_color = value;
				UpdateColors();
			}
		}
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			if (value != _scale)
			{
				_scale = value;
				UpdateVertices();
			}
		}
	}

	protected virtual void Awake()
	{
	}

	/// <summary>
	/// Shows sprite newSpriteId of the collection; an id outside it is ignored.
	/// </summary>
	public void SetSprite(int newSpriteId)
	{
		if (!Collection.IsValidSpriteId(newSpriteId) || newSpriteId == _spriteId)
			return;
		_spriteId = newSpriteId;
		UpdateGeometry();
		UpdateMaterial();
	}

	/// <summary>
	/// Shows the named sprite, which the placeholder collection makes if it is new; false for a
	/// null or empty name.
	/// </summary>
	public bool SetSprite(string spriteName)
	{
		int id = Collection.GetSpriteIdByName(spriteName);
		if (id < 0)
			return false;
		SetSprite(id);
		return true;
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		return Collection.spriteDefinitions[_spriteId];
	}

	/// <summary>
	/// Local bounds: the definition's bounds times scale.
	/// </summary>
	public virtual Bounds GetBounds()
	{
		return ScaledBounds(GetCurrentSpriteDef().boundsData);
	}

	public virtual Bounds GetUntrimmedBounds()
	{
		return ScaledBounds(GetCurrentSpriteDef().untrimmedBoundsData);
	}

	private Bounds ScaledBounds(Vector3[] data)
	{
		Vector3 size = Vector3.Scale(data[1], _scale);
		size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
		return new Bounds(Vector3.Scale(data[0], _scale), size);
	}

	public int GetNumVertices()
	{
		return GetCurrentVertexCount();
	}

	public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) where T : tk2dBaseSprite
	{
		T sprite = go.AddComponent<T>();
		tk2dBaseSprite baseSprite = sprite;
		baseSprite.collection = spriteCollection;
		baseSprite._spriteId = spriteCollection.IsValidSpriteId(spriteId) ? spriteId : 0;
		sprite.Build();
		return sprite;
	}

	public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName) where T : tk2dBaseSprite
	{
		return AddComponent<T>(go, spriteCollection, spriteCollection.GetSpriteIdByName(spriteName));
	}

	/// <summary>
	/// Rebuilds the whole mesh: geometry, colours and material.
	/// </summary>
	public abstract void Build();

	public virtual void ForceBuild()
	{
		Build();
	}

	protected abstract void UpdateGeometry();
	protected abstract void UpdateColors();
	protected abstract void UpdateVertices();
	protected abstract void UpdateMaterial();
	protected abstract int GetCurrentVertexCount();

	// Placeholder sprites make no colliders of their own.
	protected virtual void UpdateCollider()
	{
	}

	protected virtual void CreateCollider()
	{
		UpdateCollider();
	}

	/// <summary>
	/// The current definition's positions, normals and tangents, positions times scale; each
	/// array is filled as far as both it and the definition's go, and may be null.
	/// </summary>
	protected void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents)
	{
		tk2dSpriteDefinition def = GetCurrentSpriteDef();
		for (int i = 0; positions != null && i < positions.Length && i < def.positions.Length; i++)
			positions[i] = Vector3.Scale(def.positions[i], _scale);
		for (int i = 0; normals != null && i < normals.Length && i < def.normals.Length; i++)
			normals[i] = def.normals[i];
		for (int i = 0; tangents != null && i < tangents.Length && i < def.tangents.Length; i++)
			tangents[i] = def.tangents[i];
	}

	/// <summary>
	/// The sprite colour for count vertices, premultiplied when the collection is.
	/// </summary>
	protected Color32[] VertexColors(int count)
	{
		Color c = _color;
		if (Collection.premultipliedAlpha)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}
		Color32[] colors = new Color32[count];
		for (int i = 0; i < count; i++)
			colors[i] = c;
		return colors;
	}

	/// <summary>
	/// Puts vertices with the current definition's uvs and indices and the sprite colour into
	/// target (made when null) and shows it in this object's MeshFilter.
	/// </summary>
	protected void CommitQuadMesh(ref Mesh target, Vector3[] vertices)
	{
		tk2dSpriteDefinition def = GetCurrentSpriteDef();
		if (target == null)
			target = new Mesh();
		else
			target.Clear();
		target.vertices = vertices;
		target.uv = def.uvs;
		target.colors32 = VertexColors(vertices.Length);
		target.triangles = def.indices;
		target.RecalculateBounds();
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter != null && filter.sharedMesh != target)
			filter.mesh = target;
	}

	/// <summary>
	/// Gives the renderer the current definition's material when it has another one.
	/// </summary>
	protected void ApplyDefinitionMaterial()
	{
		Material m = GetCurrentSpriteDef().materialInst;
		Renderer r = renderer;
		if (r != null && r.sharedMaterial != m)
			r.sharedMaterial = m;
	}
}
