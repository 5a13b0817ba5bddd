// PlayerPrefsX stand-in: arrays kept in PlayerPrefs, here a float array as one string of
// round-trip numbers separated by spaces.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetFloatArray(string key, float[] floatArray)
	{
		PlayerPrefs.SetString(key, string.Join(" ", floatArray.Select(f => f.ToString("R", CultureInfo.InvariantCulture))));
		return true;
	}

	/// <summary>A missing key gives an empty array.</summary>
	public static float[] GetFloatArray(string key)
	{
		string s = PlayerPrefs.GetString(key, "");
		return s.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
	}
}
