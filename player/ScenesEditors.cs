using UnityEngine;

/// <summary>
/// The time editor's and alarm editor's scene data: the keypad and the rollers in their mode
/// panels, the scroll cameras, each scroller's content, hit box and visible window.
/// </summary>
public static partial class Scenes
{
	static partial void SetUpEditors(TimerEngine engine)
	{
		TimeEditorController te = engine.timeEditorView.GetComponent<TimeEditorController>();
		te.cameraScroll = NewCamera("cameraScroll", "Untagged");
		te.cameraScroll.transform.parent = te.transform;
		// The keypad panel holds the display, the part buttons and the keys; the roller panel the rollers.
		foreach (Component c in new Component[] { te.timerDisplay, te.btnH, te.btnM, te.btnS, te.buttonsPanel })
			c.transform.parent = te.ButtonsMode;
		foreach (ControlButton key in new[] { te.btn1, te.btn2, te.btn3, te.btn4, te.btn5, te.btn6, te.btn7, te.btn8, te.btn9, te.btn0, te.btnDel, te.btnNext })
			key.transform.parent = te.buttonsPanel;
		// Hours, minutes, seconds from left to right; five rows of 16.5 show, the middle one chosen.
		ControlScrollerRoller[] rollers = { te.scroller3, te.scroller2, te.scroller1 };
		for (int i = 0; i < 3; i++)
		{
			ControlScrollerRoller r = rollers[i];
			r.transform.parent = te.RollerMode;
			r.transform.localPosition = new Vector3(-30f + 30f * i, 0f, 0f);
			r.contentOrigin = 72.75f;
			r.visibleAreaLength = 82.5f;
			r.hitBox = new Vector2(28f, 82.5f);
			r.hitBoxCenter = new Vector2(0f, 31.5f);
		}
		foreach (Transform t in new[] { te.content1, te.content2, te.content3 }) Object.Destroy(t.gameObject);
		te.content1 = te.scroller1.content;
		te.content2 = te.scroller2.content;
		te.content3 = te.scroller3.content;
		// The rename dialog's field is wide enough for a name of 20 letters.
		((GameObject)Resources.Load("DialogTextInputD", typeof(GameObject))).GetComponent<DialogTextInput>().fieldInputText.fieldLength = 80f;

		// Each list shows five rows of 13.2 from its top row at 52; a row's button sits on the row.
		AlarmEditorController alarms = engine.alarmEditorView.GetComponent<AlarmEditorController>();
		alarms.cameraScroll1 = NewCamera("cameraScroll1", "Untagged");
		alarms.cameraScroll2 = NewCamera("cameraScroll2", "Untagged");
		alarms.cameraScroll1.transform.parent = alarms.transform;
		alarms.cameraScroll2.transform.parent = alarms.transform;
		foreach (ControlScroller s in new[] { alarms.scroller, alarms.scroller2 })
		{
			s.contentOrigin = 58.6f;
			s.visibleAreaLength = 66f;
			s.hitBox = new Vector2(100f, 66f);
			s.hitBoxCenter = new Vector2(0f, 25.6f);
		}
		Object.Destroy(alarms.content.gameObject);
		Object.Destroy(alarms.content2.gameObject);
		alarms.content = alarms.scroller.content;
		alarms.content2 = alarms.scroller2.content;
		foreach (Transform prefab in new[] { alarms.prefabAlarmRow, alarms.prefabAlarmRow2 })
			prefab.GetComponent<AlarmRow>().btn.transform.localPosition = Vector3.zero;
	}
}
