/*
 * Bulk play, stop or reset for the multi-timers, either all of them or those on the page passed to
 * NewDialog. Each button closes the dialog before acting. The cancel button also swaps its icon
 * and tints while it is held.
 */
using UnityEngine;

public class DialogCluster : DialogBase
{
	public Transform content;
	public ControlButton buttonStartAll;
	public ControlButton buttonStartPage;
	public ControlButton buttonStopAll;
	public ControlButton buttonStopPage;
	public ControlButton buttonResetAll;
	public ControlButton buttonResetPage;
	public ControlButton buttonCancel;
	int currentPage;

	public TextMesh txtCancel;
	public tk2dSprite icCancel;

	#region static methods
	public static DialogCluster NewDialog(int aCurrentPage)
	{
		var go = (GameObject)GameObject.Instantiate (Resources.Load ("DialogCluster", typeof(GameObject)) as GameObject);
		var dialog = go.GetComponent<DialogCluster> ();
		dialog.Setup (aCurrentPage);
		return dialog;
	}
	#endregion

	/// <summary>
	/// Pages hold five timers each: page p covers local ids 5p to 5p+4. For example, page 1 runs
	/// timers[kBaseTimersCount+5] to timers[kBaseTimersCount+9]. A page outside 0–2 matches
	/// nothing.
	/// </summary>
	private void PageAction(int action)
	{
		// Action codes: 0 plays, 1 stops and 2 resets; any other code leaves the timers unchanged.
		for (int id = 0; id < TimerEngine.kMultiTimersCount; id++) 
		{
			// Multi-timers follow the base timers in the shared array.
			int finalId = id + TimerEngine.kBaseTimersCount;
			var tmr = TimerEngine.Instance.timers [finalId];

			bool validOnPage = false;
			//Page 0
			if (currentPage == 0 && id >= 0 && id <= 4) 
			{
				validOnPage = true;
			} 
			//Page 1
			else if (currentPage == 1 && id >= 5 && id <= 9) 
			{
				validOnPage = true;
			}
			//Page 2
			else if (currentPage == 2 && id >= 10 && id <= 14) 
			{
				validOnPage = true;
			}

			if (validOnPage) 
			{
				if (action == 0) 
				{
					tmr.Play ();
				} 
				else if (action == 1) 
				{
					tmr.Stop ();
				} 
				else if (action == 2) 
				{
					tmr.Reset ();
				}
			}
		}
	}

	/// <summary>
	/// Same action codes as PageAction, applied to every multi-timer regardless of page.
	/// </summary>
	private void AllAction(int action)
	{
		for (int id = 0; id < TimerEngine.kMultiTimersCount; id++) 
		{
			int finalId = id + TimerEngine.kBaseTimersCount;
			var tmr = TimerEngine.Instance.timers [finalId];

			if (action == 0) 
			{
				tmr.Play ();
			} 
			else if (action == 1) 
			{
				tmr.Stop ();
			} 
			else if (action == 2) 
			{
				tmr.Reset ();
			}
		}
	}

	#region MonoBehaviour methods
	void Awake()
	{
		buttonStartAll.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			AllAction(0);
		};

		buttonStartPage.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			PageAction(0);
		};

		buttonStopAll.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			AllAction(1);
		};

		buttonStopPage.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			PageAction(1);
		};

		buttonResetAll.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			AllAction(2);
		};

		buttonResetPage.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
			PageAction(2);
		};

		buttonCancel.ButtonPressedEvent += (ControlButton source) => {
			CloseDialog();
		};

		buttonCancel.ButtonDownEvent += (ControlButton a) => {
			icCancel.SetSprite("btn_cancelA");
			icCancel.color = Color.white;
			txtCancel.color = Color.white;
		};

		buttonCancel.ButtonUpEvent += (ControlButton a) => {
			icCancel.SetSprite("btn_cancel");
			icCancel.color = new Color (183.0f / 255.0f, 1.0f, 1.0f);
			txtCancel.color = new Color (164.0f / 255.0f, 1.0f, 1.0f);
		};
	}
	#endregion

	#region init methods
	/// <summary>
	/// NewDialog calls this right after instantiating, before the dialog is used.
	/// </summary>
	private void Setup(int aCurrentPage)
	{
		currentPage = aCurrentPage;
	}
	#endregion
}
