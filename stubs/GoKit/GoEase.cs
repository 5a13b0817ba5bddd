// GoKit stand-in: the easing curves behind GoEaseType (progress 0..1 in, eased progress out).
using System;

internal static class GoEase
{
	const float Back = 1.70158f;
	const float BackInOutS = Back * 1.525f;
	const float ElasticC4 = 2f * MathF.PI / 3f;
	const float ElasticC5 = 2f * MathF.PI / 4.5f;

	public static float apply(GoEaseType type, float t)
	{
		// The ends are exact for every curve, so a tween always lands on its start and end values.
		if (t <= 0f) return 0f;
		if (t >= 1f) return 1f;
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - MathF.Cos(t * MathF.PI / 2f);
			case GoEaseType.SineOut: return MathF.Sin(t * MathF.PI / 2f);
			case GoEaseType.SineInOut: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
			case GoEaseType.QuadIn: return powIn(t, 2);
			case GoEaseType.QuadOut: return powOut(t, 2);
			case GoEaseType.QuadInOut: return powInOut(t, 2);
			case GoEaseType.CubicIn: return powIn(t, 3);
			case GoEaseType.CubicOut: return powOut(t, 3);
			case GoEaseType.CubicInOut: return powInOut(t, 3);
			case GoEaseType.QuartIn: return powIn(t, 4);
			case GoEaseType.QuartOut: return powOut(t, 4);
			case GoEaseType.QuartInOut: return powInOut(t, 4);
			case GoEaseType.QuintIn: return powIn(t, 5);
			case GoEaseType.QuintOut: return powOut(t, 5);
			case GoEaseType.QuintInOut: return powInOut(t, 5);
			case GoEaseType.ExpoIn: return MathF.Pow(2f, 10f * t - 10f);
			case GoEaseType.ExpoOut: return 1f - MathF.Pow(2f, -10f * t);
			case GoEaseType.ExpoInOut: return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
			case GoEaseType.CircIn: return 1f - MathF.Sqrt(1f - t * t);
			case GoEaseType.CircOut: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
			case GoEaseType.CircInOut: return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
			case GoEaseType.BackIn: return (Back + 1f) * t * t * t - Back * t * t;
			case GoEaseType.BackOut: { float u = t - 1f; return 1f + (Back + 1f) * u * u * u + Back * u * u; }
			case GoEaseType.BackInOut:
				if (t < 0.5f) { float u = 2f * t; return u * u * ((BackInOutS + 1f) * u - BackInOutS) / 2f; }
				else { float u = 2f * t - 2f; return (u * u * ((BackInOutS + 1f) * u + BackInOutS) + 2f) / 2f; }
			case GoEaseType.ElasticIn: return -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((10f * t - 10.75f) * ElasticC4);
			case GoEaseType.ElasticOut: return MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * ElasticC4) + 1f;
			case GoEaseType.ElasticInOut:
				return t < 0.5f
					? -(MathF.Pow(2f, 20f * t - 10f) * MathF.Sin((20f * t - 11.125f) * ElasticC5)) / 2f
					: MathF.Pow(2f, -20f * t + 10f) * MathF.Sin((20f * t - 11.125f) * ElasticC5) / 2f + 1f;
			case GoEaseType.BounceIn: return 1f - bounceOut(1f - t);
			case GoEaseType.BounceOut: return bounceOut(t);
			case GoEaseType.BounceInOut: return t < 0.5f ? (1f - bounceOut(1f - 2f * t)) / 2f : (1f + bounceOut(2f * t - 1f)) / 2f;
			default: return t;
		}
	}

	static float powIn(float t, int p) { return MathF.Pow(t, p); }
	static float powOut(float t, int p) { return 1f - MathF.Pow(1f - t, p); }
	static float powInOut(float t, int p) { return t < 0.5f ? MathF.Pow(2f, p - 1) * MathF.Pow(t, p) : 1f - MathF.Pow(2f - 2f * t, p) / 2f; }

	static float bounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
