// Stand-in for Mathfx, the community easing helper (Unify wiki): the three curves the game calls.
using UnityEngine;

public static class Mathfx
{
	/// <summary>
	/// Eases from start to end as value goes 0..1 (slow at both ends); value is clamped to 0..1.
	/// </summary>
	public static float Hermite(float start, float end, float value)
	{
		float t = Mathf.Clamp(value, 0f, 1f);
		return Mathf.Lerp(start, end, t * t * (3f - 2f * t));
	}

	/// <summary>
	/// 0 at x &lt;= min, 1 at x &gt;= max, an S-curve between.
	/// </summary>
	public static float SmoothStep(float x, float min, float max)
	{
		if (max == min)
			return x < min ? 0f : 1f;
		float t = Mathf.Clamp((x - min) / (max - min), 0f, 1f);
		return t * t * (3f - 2f * t);
	}

	/// <summary>
	/// Bounces between 0 and a shrinking height as x goes 0..1, landing on 0 at x = 1.
	/// </summary>
	public static float Bounce(float x)
	{
		return Mathf.Abs(Mathf.Sin(2f * Mathf.PI * (x + 1f) * (x + 1f)) * (1f - x));
	}
}
