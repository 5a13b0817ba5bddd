// tk2d stand-in: tk2dSpriteCollectionData, the sprite collection; here blank placeholders made on demand by name.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A collection of blank sprite definitions, all of one nominal size: 100 x 100 texels of 0.01
/// world units, so every sprite's bounds are 1 x 1 at scale 1, centred on its origin. A name gets
/// its definition, and so its id, the first time it is asked for; ids are never reused. Id 0,
/// "blank", exists from the start, so a new sprite always has a valid definition.
/// All sprites share Default unless AddComponent gives them another collection.
/// </summary>
public class tk2dSpriteCollectionData
{
	public const int PlaceholderTexels = 100;
	public const float PlaceholderTexelSize = 0.01f;

	private static tk2dSpriteCollectionData _default;

	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public bool premultipliedAlpha = false;
	// One material for every definition, as a collection with a single atlas has.
	public Material material;

	private Dictionary<string, int> idsByName = new Dictionary<string, int>();

	public tk2dSpriteCollectionData()
	{
		material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		material.name = "tk2dPlaceholder";
		GetSpriteIdByName("blank");
	}

	public static tk2dSpriteCollectionData Default
	{
		get
		{
			if (_default == null)
				_default = new tk2dSpriteCollectionData();
			return _default;
		}
	}

	public int Count
	{
		get { return spriteDefinitions.Length; }
	}

	/// <summary>
	/// Lets callers test a collection as tk2d's callers do: if (Collection).
	/// </summary>
	public static implicit operator bool(tk2dSpriteCollectionData data)
	{
		return (object)data != null;
	}

	/// <summary>
	/// The id of the named sprite, adding a blank definition for a name not seen before; -1 for a
	/// null or empty name.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		if (string.IsNullOrEmpty(name))
			return -1;
		int id;
		if (!idsByName.TryGetValue(name, out id))
		{
			id = spriteDefinitions.Length;
			System.Array.Resize(ref spriteDefinitions, id + 1);
			spriteDefinitions[id] = tk2dSpriteDefinition.Placeholder(name, PlaceholderTexels, PlaceholderTexelSize, material);
			idsByName[name] = id;
		}
		return id;
	}

	public bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length;
	}
}
