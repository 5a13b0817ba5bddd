// tk2d stand-in: tk2dSpriteAnimator, the clip player for a sprite; without art there is no clip.
using UnityEngine;

/// <summary>
/// Advances its clip each LateUpdate; without art there are no frames to show.
/// </summary>
[AddComponentMenu("2D Toolkit/Sprite/tk2dSpriteAnimator")]
public class tk2dSpriteAnimator : MonoBehaviour
{
	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public virtual void UpdateAnimation(float deltaTime)
	{
	}
}
