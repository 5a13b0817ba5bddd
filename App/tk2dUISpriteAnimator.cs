using UnityEngine;

/// <summary>
/// Subclass of tk2dSpriteAnimator that uses tk2d's UI time-class which can run
/// even when the regular game-time is paused.
/// </summary>
[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator 
{
    public override void LateUpdate()
    {
        // Uses UI time so the animation keeps advancing while Time.timeScale is zero.
        this.UpdateAnimation(tk2dUITime.deltaTime);
    }
}
