using UnityEngine;

/// <summary>
/// The scene data of the four timer screens and the start view beyond the fill: the masks'
/// meshes, the line sprites, the stopwatch's two views with the result rows, and the start
/// view's notification button.
/// </summary>
public static partial class Scenes
{
	static partial void SetUpTimerScreens(TimerEngine engine)
	{
		foreach (GameObject view in new[] { engine.sandTimerView, engine.kitchenTimerView, engine.countdownView, engine.stopwatchView })
		{
			// The masks draw into their own mesh; the dividing lines are sprites.
			foreach (IndicatorMask m in view.GetComponentsInChildren<IndicatorMask>(true)) m.gameObject.AddComponent<MeshFilter>();
			foreach (IndicatorMaskSand m in view.GetComponentsInChildren<IndicatorMaskSand>(true)) m.gameObject.AddComponent<MeshFilter>();
			foreach (Transform t in view.GetComponentsInChildren<Transform>(true))
				if (t.name.StartsWith("line")) t.gameObject.AddComponent<tk2dSprite>();
		}

		// The stopwatch: the dial view and the results view, which holds four rows (number,
		// time, dotted line) from the top of its cells area down.
		StopwatchController sw = engine.stopwatchView.GetComponent<StopwatchController>();
		foreach (Component c in new Component[] { sw.objectContainer, sw.image_digits, sw.timerDisplay, sw.btnPlayStop, sw.btnReset1 })
			c.transform.parent = sw.viewSimple;
		foreach (Component c in new Component[] { sw.areaDisplay, sw.areaCells, sw.areaButtons, sw.txtMessage })
			c.transform.parent = sw.viewComplex;
		foreach (Component c in new Component[] { sw.timerDisplayComplex, sw.timerDisplaySmallComplex })
			c.transform.parent = sw.areaDisplay;
		foreach (Component c in new Component[] { sw.btnComplexPlayStop, sw.btnComplexSplitLap, sw.btnComplexCopy, sw.btnReset2 })
			c.transform.parent = sw.areaButtons;
		sw.cellCopyTxt.transform.parent = sw.btnComplexCopy.transform;
		sw.lineResults2.parent = sw.areaCells;
		for (int i = 0; i < 4; i++)
		{
			sw.cellNumTxt[i] = new GameObject("cellNumTxt" + i).AddComponent<TextMesh>();
			foreach (Component c in new Component[] { sw.cellNumTxt[i], sw.cellDisplay[i], sw.cellLineTxt[i] })
			{
				c.transform.parent = sw.areaCells;
				c.transform.localPosition = new Vector3(0f, 20f - 10f * i, 0f);
			}
		}
		sw.lineResults1.parent = sw.areaCells;

		// The start view's notification button, with its blinking sprite, shows only while a
		// timer is done.
		StartViewController start = engine.startView.GetComponent<StartViewController>();
		start.activeNotif.transform.parent = start.btnActiveNotif.transform;
		start.btnActiveNotif.gameObject.SetActive(false);
	}
}
