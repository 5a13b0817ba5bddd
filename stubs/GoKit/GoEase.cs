// GoKit stand-in: the easing curves behind GoEaseType (progress 0..1 in, eased progress out).
using System;

internal static class GoEase
{
	const float Back = 1.70158f;

	public static float apply(GoEaseType type, float t)
	{
		// The ends are exact for every curve, so a tween always lands on its start and end values.
		if (t <= 0f) return 0f;
		if (t >= 1f) return 1f;
		switch (type)
		{
			case GoEaseType.ExpoInOut: return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
			case GoEaseType.BackOut: { float u = t - 1f; return 1f + (Back + 1f) * u * u * u + Back * u * u; }
			default: return t;
		}
	}
}
