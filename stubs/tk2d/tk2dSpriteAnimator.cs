// tk2d stand-in: tk2dSpriteAnimator, the clip player for a sprite; here a plain clip-time counter.
using UnityEngine;

/// <summary>
/// Counts clip time each LateUpdate; without art there are no frames to show.
/// </summary>
[AddComponentMenu("2D Toolkit/Sprite/tk2dSpriteAnimator")]
public class tk2dSpriteAnimator : MonoBehaviour
{
	private float clipTime = 0.0f;

	/// <summary>
	/// Seconds of clip time advanced so far.
	/// </summary>
	public float ClipTimeSeconds
	{
		get { return clipTime; }
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public virtual void UpdateAnimation(float deltaTime)
	{
		clipTime += deltaTime;
	}
}
