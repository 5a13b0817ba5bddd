/*
 * Shows one timer entry in a list: an icon, a name and a time display. It is tinted by play state
 * with the same warm, cyan and pink colours as the clock view, dimmed when disabled, and dimmed
 * with a delete icon in delete mode.
 */
using UnityEngine;

public class MCell : MonoBehaviour
{
	
	public Collider2D collider2d;
	public tk2dSprite ic_timer;
	public tk2dSprite ic_delete;
	public TextMesh txtName;
	public TimerDisplay display;
	
	public bool isDisabled;
	public bool deleteMode;
	/// <summary>
	/// 0 warm, 1 cyan, 2 pink, anything else white; -1 makes the first CheckState with any of 0 to
	/// 2 apply.
	/// </summary>
	public int playState = -1;
	
	public void SetDisabled (bool disabled) {
		isDisabled = disabled;
		UpdateState ();
	}
	
	public void SetDeleteMode (bool mode) {
		deleteMode = mode;
		UpdateState ();
	}
	
	public void CheckState (int newState) {
		// Repeated calls with an unchanged state skip recolouring.
		if (newState == playState) return;
		playState = newState;
		UpdateState();
	}
	
	public void UpdateState () {
		// Delete mode takes precedence over the disabled flag and the play state, and both cases
		// dim the cell to half alpha.
		if (deleteMode) {
			ic_delete.gameObject.SetActive(true);
			Color col = new Color(1, 1, 1, 0.5f);
			ic_timer.color = col;
			txtName.color = col;
			display.ColorDisplay(col);
			return;
		}
		
		ic_delete.gameObject.SetActive(false);
		if (isDisabled) {
			Color col = new Color(1, 1, 1, 0.5f);
			ic_timer.color = col;
			txtName.color = col;
			display.ColorDisplay(col);
			return;
		}
		
		ic_timer.color = new Color(1, 1, 1, 1);
		
		Color color;
		if (playState == 0) {
			color = new Color(255 / 255.0f, 250 / 255.0f, 214 / 255.0f, 1);
		} else if (playState == 1) {
			color = new Color(47 / 255.0f, 255 / 255.0f, 254 / 255.0f, 1);
		} else if (playState == 2) {
			color = new Color(255 / 255.0f, 163 / 255.0f, 227 / 255.0f, 1);
		} else {
			color = new Color(1, 1, 1, 1);
		}
		txtName.color = color;
		display.ColorDisplay(color);
	}
	
	void Start () {
		
	}
	
	void Update () {
	
	}
}
