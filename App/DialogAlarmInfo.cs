/*
 * Shows an information dialog whose only control is a cancel button. NewDialog instantiates the
 * DialogAlarmInfo prefab from Resources, and a press closes the dialog. While the button is held
 * its label turns white, and on release it returns to a light tint.
 */
using UnityEngine;

public class DialogAlarmInfo : DialogBase
{
	public Transform content;
	public ControlButton buttonCancel;
	public TextMesh txtCancel;

	#region static methods
	public static DialogAlarmInfo NewDialog()
	{
		var go = (GameObject)GameObject.Instantiate (Resources.Load ("DialogAlarmInfo", typeof(GameObject)) as GameObject);
		var dialog = go.GetComponent<DialogAlarmInfo> ();
		return dialog;
	}
	#endregion

	#region MonoBehaviour methods
	void Awake()
	{
		buttonCancel.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
		};

		buttonCancel.ButtonDownEvent += (ControlButton a) => {
			txtCancel.color = Color.white;
		};

		buttonCancel.ButtonUpEvent += (ControlButton a) => {
			txtCancel.color = new Color (164.0f / 255.0f, 1.0f, 1.0f);
		};
	}
	#endregion
}
