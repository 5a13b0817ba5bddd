using UnityEngine;

/// <summary>
/// The scene data of the four timer screens and the start view beyond the fill.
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
	}
}
