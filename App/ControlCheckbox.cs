/*
 * Turns a button into a toggle. It swaps the button's up and down sprite ids to match the checked
 * state, so the resting sprite shows the current state and the pressed sprite is turned off.
 */
using UnityEngine;

[AddComponentMenu("Ixvaria/ControlCheckbox")]
public class ControlCheckbox : ControlButton
{
		protected int checkSpriteId = -1;
		protected int uncheckSpriteId = -1;

		protected bool _isChecked = false;
		public bool isChecked
		{
				get { return _isChecked; }
				set
				{
						if(value != _isChecked)
						{
								_isChecked = value;
								UpdateIsChecked();
								SetSprite(buttonUpSpriteId);
						}
				}
		}
	
		public override void UpdateSpriteIds()
		{
				base.UpdateSpriteIds();
				
				// Takes the button's current down and up sprites as the checked and unchecked
				// images, before UpdateIsChecked rewrites those button ids.
				checkSpriteId = buttonDownSpriteId;
				uncheckSpriteId = buttonUpSpriteId;
			
				UpdateIsChecked();
				SetSprite(buttonUpSpriteId);
							
		}
		
		private void UpdateIsChecked()
		{
				if(_isChecked == true)
				{
						buttonDownSpriteId = uncheckSpriteId;
						buttonUpSpriteId = checkSpriteId;
				}
				else
				{
						buttonDownSpriteId = checkSpriteId;
						buttonUpSpriteId = uncheckSpriteId;
				}
				
				// With -1 the press has no separate sprite, so the toggle only ever shows its up
				// and down images.
				buttonPressedSpriteId = -1;
		}
		
		protected override void onButtonWillPress()
		{
				// The state flips as the press begins, but the sprite ids are only swapped in
				// onButtonDidPress, before the base press handling runs.
				_isChecked = !_isChecked;
		}
		
		protected override void onButtonDidPress()
		{
				UpdateIsChecked();
				base.onButtonDidPress();
		}
}
