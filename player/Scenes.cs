using System;
using UnityEngine;

/// <summary>
/// The app's two scenes, built from its own classes as Unity's scene files would hold them:
/// sceneSplash (SplashEngine) and sceneMain (TimerEngine with its cameras and views,
/// GraphicsEngine, the multi-timer list's cells). The serialized-reference fill makes the rest.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		Engine.FillSkips = t => typeof(DialogBase).IsAssignableFrom(t);
		Engine.FillSpots = t => typeof(ControlBase).IsAssignableFrom(t);
		Engine.RegisterScene("sceneSplash", BuildSplash);
		Engine.RegisterScene("sceneMain", BuildMain);
	}

	/// <summary>TimerEngine's nine views, in the order its fields hold them.</summary>
	public static GameObject[] Views(TimerEngine engine)
	{
		return new[] { engine.startView, engine.multiTimerView, engine.sandTimerView, engine.kitchenTimerView, engine.countdownView, engine.stopwatchView, engine.timeEditorView, engine.alarmEditorView, engine.aboutView };
	}

	static Camera NewCamera(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = new Vector3(0f, 0f, -10f);
		return go.AddComponent<Camera>();
	}

	static void BuildSplash()
	{
		NewCamera("Main Camera", "MainCamera");
		new GameObject("SplashEngine").AddComponent<SplashEngine>();
	}

	/// <summary>A prefab: an asset root with the component T, filled; Instantiate makes copies.</summary>
	static Transform Prefab<T>(string name) where T : Component
	{
		GameObject go = Engine.NewPrefab(name);
		go.AddComponent<T>();
		Engine.Fill(go);
		return go.transform;
	}

	static T View<T>(string name, out GameObject view) where T : Component
	{
		view = new GameObject(name);
		view.SetActive(false);
		return view.AddComponent<T>();
	}

	// Each view's own scene setup beyond the fill, in the files beside this one.
	static partial void SetUpEditors(TimerEngine engine);
	static partial void SetUpTimerScreens(TimerEngine engine);

	static void BuildMain()
	{
		TimerEngine engine = new GameObject("TimerEngine").AddComponent<TimerEngine>();
		engine.cameraMain = NewCamera("cameraMain", "MainCamera");
		engine.cameraMasked01 = NewCamera("cameraMasked01", "Untagged");
		engine.cameraMasked02 = NewCamera("cameraMasked02", "Untagged");
		engine.cameraMasked03 = NewCamera("cameraMasked03", "Untagged");
		engine.cameraDialogs = NewCamera("cameraDialogs", "Untagged");

		GraphicsEngine graphics = new GameObject("GraphicsEngine").AddComponent<GraphicsEngine>();
		graphics.prefabSmoke = Prefab<Smoke>("smoke");
		graphics.prefabBall = Prefab<tk2dSprite>("ball");
		Engine.Fill(graphics.gameObject);

		View<StartViewController>("startView", out engine.startView);
		PageScroller list = View<PageScroller>("multiTimerView", out engine.multiTimerView);
		BuildMultiTimer(list);
		View<SandTimerController>("sandTimerView", out engine.sandTimerView);
		KitchenController kitchen = View<KitchenController>("kitchenTimerView", out engine.kitchenTimerView);
		kitchen.prefabHourMark = Prefab<tk2dSprite>("hourMark");
		kitchen.prefabSecMark = Prefab<tk2dSprite>("secMark");
		View<CountdownController>("countdownView", out engine.countdownView);
		View<StopwatchController>("stopwatchView", out engine.stopwatchView).prefabHourMark = Prefab<tk2dSprite>("hourMark");
		View<TimeEditorController>("timeEditorView", out engine.timeEditorView).prefabRollerRow1 = Prefab<RollerRow>("rollerRow");
		AlarmEditorController alarms = View<AlarmEditorController>("alarmEditorView", out engine.alarmEditorView);
		alarms.prefabAlarmRow = Prefab<AlarmRow>("alarmRow");
		alarms.prefabAlarmRow2 = Prefab<AlarmRow>("alarmRow2");
		View<AboutView>("aboutView", out engine.aboutView);

		foreach (GameObject view in Views(engine))
		{
			Engine.Fill(view);
			foreach (TimerDisplay display in view.GetComponentsInChildren<TimerDisplay>(true)) PlainDisplay(display);
		}

		// The hint's text and icon show with it; the labels hold the scene's words.
		list.cellHintTxt.transform.parent = list.cellHint;
		list.cellHintIcon.transform.parent = list.cellHint;
		list.cellHint.gameObject.SetActive(false);
		list.cellHintTxt.text = "Tap an empty cell to add a timer";
		list.txtDeleteMode.text = "Tap a timer to delete it";
		// The about view's two panels hold their buttons, so that hiding a panel hides them.
		AboutView about = engine.aboutView.GetComponent<AboutView>();
		foreach (Component c in new Component[] { about.btnFree0, about.btnFree1, about.btnFree2, about.btnFree3, about.btnFree4 })
			c.transform.parent = about.FreeOnlyPanel.transform;
		foreach (Component c in new Component[] { about.btnCT0, about.btnCT1, about.btnCT2, about.btnCT3, about.btnCT4, about.imgCTandIcon1, about.imgCTandIcon2, about.imgCTandIcon3, about.imgCTandIcon4 })
			c.transform.parent = about.CTAndFreePanel.transform;
		SetUpEditors(engine);
		SetUpTimerScreens(engine);
	}

	// A display as the scene holds it: no minus shown, and hundredths only where the view uses them.
	static void PlainDisplay(TimerDisplay display)
	{
		display.minus.gameObject.SetActive(false);
		if (display.GetComponentInParent<StopwatchController>() != null) return;
		foreach (tk2dSprite s in new[] { display.ms1, display.ms2, display.md })
			if (s != null) s.gameObject.SetActive(false);
		display.ms1 = display.ms2 = display.md = null;
	}

	// The list: 15 cells under the net, five to a page; page p's cells sit one page width
	// further right, so that the scroll offset of page p brings them to the middle.
	static void BuildMultiTimer(PageScroller list)
	{
		float xScale = TimerEngine.LinearY(Screen.width / (float)Screen.height, 0.75f, 1.0f, 0.5625f, 1.15f);
		float pageWidth = 100f * 1.2f * (2 - xScale);
		Transform net = new GameObject("net").transform;
		net.parent = list.transform;
		net.localPosition = new Vector3(pageWidth / xScale, 0f, 0f);
		list.netTransform = net;
		for (int i = 0; i < 15; i++)
		{
			GameObject cellGo = new GameObject("cell" + i);
			cellGo.transform.parent = net;
			cellGo.transform.localPosition = new Vector3((i / 5 - 1) * pageWidth / xScale, 50f - 25f * (i % 5), 0f);
			BoxCollider2D box = cellGo.AddComponent<BoxCollider2D>();
			box.size = new Vector2(80f, 20f);
			MCell cell = cellGo.AddComponent<MCell>();
			Engine.Fill(cellGo);
			list.cells[i] = cell;
		}
	}
}
