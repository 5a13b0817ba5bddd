// tk2d stand-in: tk2dAnimatedSprite, the sprite that plays frame clips; here a plain sprite (no clips without art).
using UnityEngine;

/// <summary>
/// A tk2dSprite whose material step, UpdateMaterial, is the one subclasses replace
/// (tk2dAnimatedSpriteAdv puts a custom material in its place).
/// </summary>
[AddComponentMenu("2D Toolkit/Sprite/tk2dAnimatedSprite")]
public class tk2dAnimatedSprite : tk2dSprite
{
}
