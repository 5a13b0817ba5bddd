/*
 * Animated sprite that can render with a custom material set from code. Clearing customMaterial
 * brings back the base sprite's own material handling.
 */
using UnityEngine;

public class tk2dAnimatedSpriteAdv : tk2dAnimatedSprite {
	private Material _customMaterial = null;
	
	public Material customMaterial {
		get {
			return _customMaterial;
		}
		set {
			if (_customMaterial != value)
			{
				_customMaterial = value;
				UpdateMaterial();
			}
		}
	}
	
	protected override void UpdateMaterial() {
		if( _customMaterial == null ) {
			base.UpdateMaterial();
		}
		else {
			if( renderer.sharedMaterial != _customMaterial ) {
				renderer.material = _customMaterial;
			}
		}
	}
}
