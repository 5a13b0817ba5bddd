/*
 * Builds each reusable part on its own in a fresh Stage, usually under an orthographic camera, and
 * works it as calling code would. Touches go in through Input.FeedTouch, and Engine.Frame runs the
 * frame that reacts to them. Placed<T> adds the part to an inactive object with child sprites, so
 * a test can set its fields before activating it. Sounds and music are checked on Stage.Output's
 * "[audio]" lines and on the objects they leave under FX.Sound.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The parts made for other code: each placed or called as a caller would, one short example each.
public class PartExampleTests
{
	/// <summary>
	/// A fixed height of 30 makes the list's layout numbers exact.
	/// </summary>
	class Row : ControlListItem
	{
		public override float ItemHeight() { return 30; }
	}

	// Counts the time the animator hands its clip.
	class CountingUIAnimator : tk2dUISpriteAnimator
	{
		/// <summary>
		/// The sum of every deltaTime handed to the animator.
		/// </summary>
		public float clipTime;
		public override void UpdateAnimation(float deltaTime) { clipTime += deltaTime; }
	}

	/// <summary>
	/// An orthographic size of 100 makes the view 200 world units tall; the camera sits at z -10,
	/// in front of parts at z 0, and the tag lets Camera.main find it.
	/// </summary>
	static Camera NewCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = 100;
		go.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	/// <summary>
	/// The world point is turned into screen pixels the way a finger would give them; the 10 ms
	/// sleep keeps frame times above zero, and one frame runs so parts see the touch.
	/// </summary>
	static void Touch(int finger, float x, float y, TouchPhase phase)
	{
		Input.FeedTouch(finger, Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)), phase);
		Thread.Sleep(10);
		Engine.Frame();
	}

	/// <summary>
	/// The object stays inactive while its children and the part are added, so the test can set
	/// fields before SetActive(true) starts the part.
	/// </summary>
	static T Placed<T>(string name, float scale, params string[] children) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (string c in children)
			new GameObject(c, typeof(tk2dSprite)).transform.parent = go.transform;
		go.transform.localScale = new Vector3(scale, scale, 1);
		T part = go.AddComponent<T>();
		Engine.Fill(go);
		return part;
	}

	[Fact]
	public void SliderCheckboxAndTextInputFollowTheirTouchesAndTyping()
	{
		Stage.Fresh();
		NewCamera();
		ControlSlider slider = Placed<ControlSlider>("slider", 1, "thumb", "track");
		slider.transform.FindChild("thumb").localScale = new Vector3(20, 20, 1);
		// With maxPos 50, the value is the thumb's height along the track divided by 50.
		slider.maxPos = 50;
		slider.gameObject.SetActive(true);
		int changes = 0, finished = 0;
		slider.SliderChangeEvent += s => changes++;
		slider.SliderFinishedEvent += s => finished++;
		Touch(0, 0, 0, TouchPhase.Began);
		Touch(0, 5, 25, TouchPhase.Moved);
		// Trace: the touch at height 25 gives 25 / 50 = 0.5; the thumb moves only along y, so the
		// x offset of 5 is ignored.
		Assert.Equal(0.5f, slider.sliderValue, 3);
		Assert.Equal(new Vector3(0, 25, 0), slider.transform.FindChild("thumb").localPosition);
		Touch(0, 0, 90, TouchPhase.Moved);
		Touch(0, 0, 90, TouchPhase.Ended);
		// Height 90 is past maxPos, so the value stops at 1; the four touches give three change
		// events and one finish on release.
		Assert.Equal(1f, slider.sliderValue);
		Assert.Equal((3, 1), (changes, finished));

		// A scale of 20 gives the box a touch area around (-30, -50) for the taps below.
		ControlCheckbox box = Placed<ControlCheckbox>("box", 20);
		box.transform.position = new Vector3(-30, -50, 0);
		box.buttonUpSprite = "off";
		box.buttonDownSprite = "on";
		box.gameObject.SetActive(true);
		Engine.Frame();
		Touch(0, -30, -50, TouchPhase.Began);
		Touch(0, -30, -50, TouchPhase.Ended);
		// Each full tap flips isChecked and swaps the sprite to the down or up name.
		Assert.True(box.isChecked);
		Assert.Equal(box.sprite.Collection.GetSpriteIdByName("on"), box.sprite.spriteId);
		Touch(0, -30, -50, TouchPhase.Began);
		Touch(0, -30, -50, TouchPhase.Ended);
		Assert.False(box.isChecked);
		Assert.Equal(box.sprite.Collection.GetSpriteIdByName("off"), box.sprite.spriteId);

		ControlTextInput field = Placed<ControlTextInput>("field", 1);
		field.fieldLength = 35;
		field.gameObject.SetActive(true);
		List<bool> selected = new List<bool>();
		field.SelectedChangeEvent += f => selected.Add(f.isSelected);
		// Selecting the field shows the cursor and opens the keyboard with the field's empty text.
		field.isSelected = true;
		Assert.True(field.cursor.renderer.enabled);
		TouchScreenKeyboard.Type("Green tea timer");
		Engine.Frame();
		Assert.Equal("Green tea timer", field.text);
		// The field keeps the whole text, but both labels show only the tail that fits its length
		// of 35.
		Assert.Equal("tea timer", field.inputLabel.text);
		Assert.Equal("tea timer", field.inputLabelShadow.text);
		// Once typing ends the field deselects itself, so the events read true then false and the
		// cursor hides.
		Assert.Equal(new[] { true, false }, selected);
		Assert.False(field.cursor.renderer.enabled);
		Assert.Contains("[keyboard] open \"\"", Stage.Output.ToString());
	}

	[Fact]
	public void ListLaysOutItsItemsAndShowsOnlyThoseInView()
	{
		Stage.Fresh();
		NewCamera();
		ControlList list = Placed<ControlList>("list", 1);
		list.items = new List<ControlListItem>();
		list.gapHeight = 10;
		list.scroller.visibleAreaLength = 100;
		list.gameObject.SetActive(true);
		Row[] rows = Enumerable.Range(0, 5).Select(i => new GameObject("row" + i).AddComponent<Row>()).ToArray();
		foreach (Row row in rows) list.AddItem(row);
		list.Layout();
		// Each row takes its height of 30 plus the gap of 10, so rows sit 40 apart, and the
		// content length is 5 × 40 = 200.
		Assert.Equal(new[] { 0f, -40f, -80f, -120f, -160f }, rows.Select(r => r.transform.localPosition.y));
		Assert.Equal(200f, list.scroller.contentLength);
		// The view is 100 long, so rows starting at 0, 40 and 80 overlap it, while the rows at 120
		// and 160 are hidden.
		Assert.Equal(new[] { true, true, true, false, false }, rows.Select(r => r.gameObject.activeSelf));

		list.ItemHeightDidChange(rows[4], 30, true);
		// Scrolling to show the last row puts its bottom, 160 + 30 = 190, at the view's end: 190 -
		// 100 = 90; the rows overlapping 90 to 190 then show.
		Assert.Equal(90f, list.scroller.scrollOffset);
		Assert.Equal(new[] { false, false, true, true, true }, rows.Select(r => r.gameObject.activeSelf));
	}

	[Fact]
	public void PinchScalesAndTouchHelpersKeepTheirSamples()
	{
		Stage.Fresh();
		ScaleGestureDetector pinch = new GameObject("pinch").AddComponent<ScaleGestureDetector>();
		pinch.gameCamera = NewCamera();
		List<float> scales = new List<float>();
		int finished = 0;
		pinch.EventOnScale += d => scales.Add(d);
		pinch.EventOnScaleFinished += () => finished++;
		// Finger 0 is fed without a frame, so both fingers land in the frame that Touch runs for
		// finger 1.
		Input.FeedTouch(0, Camera.main.WorldToScreenPoint(new Vector3(-10, 0, 0)), TouchPhase.Began);
		Touch(1, 10, 0, TouchPhase.Began);
		tk2dUITouch first = new tk2dUITouch(Input.GetTouch(1));
		Input.FeedTouch(0, Camera.main.WorldToScreenPoint(new Vector3(-15, 0, 0)), TouchPhase.Moved);
		Touch(1, 15, 0, TouchPhase.Moved);
		// While two fingers pinch, the UI manager ignores touches.
		Assert.True(UIManager.inst.ignoreTouches);
		Input.FeedTouch(0, Camera.main.WorldToScreenPoint(new Vector3(-30, 0, 0)), TouchPhase.Moved);
		Touch(1, 30, 0, TouchPhase.Moved);
		Input.FeedTouch(0, Camera.main.WorldToScreenPoint(new Vector3(-30, 0, 0)), TouchPhase.Ended);
		Touch(1, 30, 0, TouchPhase.Ended);
		Assert.Equal(2, scales.Count);
		// Trace: the spread goes 20, 30, 60; the first move reports 1, and the next reports 60 /
		// 30 = 2, so each event is the ratio to the previous spread.
		Assert.Equal((1f, 2f), (scales[0], (float)System.Math.Round(scales[1], 4)));
		Assert.Equal(1, finished);
		Assert.False(UIManager.inst.ignoreTouches);

		// Disabled mid-pinch, it finishes the pinch, and after it is enabled again new fingers pinch.
		Touch(0, -10, 0, TouchPhase.Began);
		Touch(1, 10, 0, TouchPhase.Began);
		Touch(0, -15, 0, TouchPhase.Moved);
		Touch(1, 15, 0, TouchPhase.Moved);
		pinch.enabled = false;
		// Disabling the detector mid-pinch ends the pinch and raises the finished event at once.
		Assert.Equal(2, finished);
		Touch(0, -15, 0, TouchPhase.Ended);
		Touch(1, 15, 0, TouchPhase.Ended);
		pinch.enabled = true;
		Touch(2, -10, 0, TouchPhase.Began);
		Touch(3, 10, 0, TouchPhase.Began);
		Touch(2, -15, 0, TouchPhase.Moved);
		Touch(3, 15, 0, TouchPhase.Moved);
		Touch(2, -30, 0, TouchPhase.Moved);
		Touch(3, 30, 0, TouchPhase.Moved);
		// New fingers pinch after re-enabling, and the last two ratios multiply to 2, matching the
		// spread going from 30 to 60.
		Assert.Equal(2f, (float)System.Math.Round(scales[scales.Count - 1] * scales[scales.Count - 2], 4));
		// The tk2dUITouch made at Began keeps that phase and finger after the touch moves, so it
		// holds a copy.
		Assert.Equal((TouchPhase.Began, 1), (first.phase, first.fingerId));
		Assert.StartsWith("Began,1,", first.ToString());

		VelocityTracker tracker = new VelocityTracker();
		for (int i = 0; i < 4; i++) tracker.addPoint(new Vector2(10 * i, 5 * i), 100 + 10 * i);
		tracker.computeCurrentVelocity(1000);
		// Trace: 10 units in x and 5 in y every 10 ms give 1 and 0.5 per ms, which is 1000 and 500
		// per 1000 ms.
		Assert.Equal((1000f, 500f), (tracker.getXVelocity(), tracker.getYVelocity()));
		tracker.computeCurrentVelocity(1000, 800);
		// A maximum of 800 caps the x velocity; the first position is the first point added, (0,
		// 0).
		Assert.Equal(800f, tracker.getXVelocity());
		Assert.Equal(Vector2.zero, tracker.getFirstPosition());
	}

	[Fact]
	public void FrameDrivenPartsShowTheRateAndRunOnUiTime()
	{
		Stage.Fresh();
		NewCamera();
		FPS_2d fps = new GameObject("fps").AddComponent<FPS_2d>();
		GameObject anim = new GameObject("anim");
		CountingUIAnimator uiAnimator = anim.AddComponent<CountingUIAnimator>();
		Stage.Run(0.7f);
		float rate = float.Parse(fps.GetComponent<TextMesh>().text, System.Globalization.CultureInfo.InvariantCulture);
		// After 0.7 seconds of frames the text shows a frame rate, checked only within a wide
		// range.
		Assert.InRange(rate, 5f, 35f);

		Time.timeScale = 0;
		tk2dUITime.Init();
		float before = uiAnimator.clipTime;
		for (int i = 0; i < 10; i++) { Thread.Sleep(20); tk2dUITime.Update(); Engine.Frame(); }
		Time.timeScale = 1;
		// With timeScale at 0 the UI animator still receives real elapsed time: ten steps of at
		// least 20 ms each.
		Assert.InRange(uiAnimator.clipTime - before, 0.15f, 0.67f);

		tk2dAnimatedSpriteAdv sprite = new GameObject("adv").AddComponent<tk2dAnimatedSpriteAdv>();
		Material glow = new Material((Shader)null);
		sprite.customMaterial = glow;
		sprite.SetSprite("frame2");
		// A custom material replaces the sprite's own, and setting it back to null restores the
		// definition's materialInst.
		Assert.Same(glow, sprite.renderer.sharedMaterial);
		sprite.customMaterial = null;
		Assert.Same(sprite.GetCurrentSpriteDef().materialInst, sprite.renderer.sharedMaterial);
	}

	[Fact]
	public void MeshBuildersFillTheirMeshesAndTheSplineGivesPointsOnItsCurve()
	{
		Stage.Fresh();
		LayerSolidColor layer = new GameObject("layer").AddComponent<LayerSolidColor>();
		layer.frameSize = new Vector2(40, 20);
		FrameRenderer frame = new GameObject("frame").AddComponent<FrameRenderer>();
		frame.frameSize = new Vector2(100, 50);
		frame.frameWidth = 4;
		Engine.Frame();
		Mesh m = layer.GetComponent<MeshFilter>().sharedMesh;
		// The solid layer is a 40 × 20 quad centred on its origin, made of two triangles.
		Assert.Equal(new[] { new Vector3(-20, -10, 0), new Vector3(-20, 10, 0), new Vector3(20, -10, 0), new Vector3(20, 10, 0) }, m.vertices);
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, m.triangles);
		m = frame.GetComponent<MeshFilter>().sharedMesh;
		// The frame's outer edge lies frameWidth 4 beyond the 100 × 50 frame: (54, 29) from (50,
		// 25); the triangles run in a strip around it, and the last quad joins back to vertices 0
		// and 1.
		Assert.Equal(new[] { new Vector3(50, 25, 0), new Vector3(54, 29, 0), new Vector3(50, -25, 0), new Vector3(54, -29, 0) }, m.vertices.Take(4));
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3, 2, 3, 4, 4, 3, 5 }, m.triangles.Take(12));
		Assert.Equal(new[] { 6, 7, 0, 0, 7, 1 }, m.triangles.Skip(18));
		// The bounds are 100 + 2 × 4 by 50 + 2 × 4.
		Assert.Equal(new Vector3(108, 58, 0), m.bounds.size);

		UISlicedSprite sliced = new GameObject("panel").AddComponent<UISlicedSprite>();
		sliced.dimensions = new Vector2(200, 100);
		m = sliced.GetComponent<MeshFilter>().sharedMesh;
		// A 4 × 4 grid of vertices makes nine quads, 9 × 6 = 54 indices; vertices 5 and 10 are the
		// inner corners, 0.2 in from the 2 × 1 outer size.
		Assert.Equal(16, m.vertices.Length);
		Assert.Equal(new Vector3(0.2f, 0.2f, 0), m.vertices[5]);
		Assert.Equal(new Vector3(1.8f, 0.8f, 0), m.vertices[10]);
		Assert.Equal(54, m.triangles.Length);
		Assert.Equal(new Vector3(2, 1, 0), m.bounds.size);
		Assert.Equal(new Vector2(2, 1), UIManager.SpriteSize(sliced));
		GameObject borderGo = new GameObject("border");
		borderGo.SetActive(false);
		UISlicedSprite border = borderGo.AddComponent<UISlicedSprite>();
		border.BorderOnly = true;
		borderGo.SetActive(true);
		// BorderOnly leaves out the centre quad, 8 × 6 = 48 indices, and the full mesh comes back
		// when it is turned off.
		Assert.Equal(48, border.GetComponent<MeshFilter>().sharedMesh.triangles.Length);
		border.BorderOnly = false;
		Assert.Equal(54, border.GetComponent<MeshFilter>().sharedMesh.triangles.Length);

		UIGradientSprite gradient = new GameObject("gradient").AddComponent<UIGradientSprite>();
		gradient.colorTopLeft = gradient.colorTopRight = Color.red;
		gradient.colorBottomLeft = gradient.colorBottomRight = Color.blue;
		m = gradient.GetComponent<MeshFilter>().sharedMesh;
		// The colours follow the quad's corner order, lower left, lower right, upper left, upper
		// right, so the bottom pair is blue and the top pair red.
		Assert.Equal(new Color[] { Color.blue, Color.blue, Color.red, Color.red }, m.colors);
		Assert.Equal(gradient.GetCurrentSpriteDef().indices, m.triangles);

		GoSplineQuadraticBezierSolver curve = new GoSplineQuadraticBezierSolver(new List<Vector3> { Vector3.zero, new Vector3(1, 2, 0), new Vector3(2, 0, 0) });
		Assert.Equal(Vector3.zero, curve.getPoint(0));
		// Trace for t = 0.5: 0.25 × (0, 0) + 0.5 × (1, 2) + 0.25 × (2, 0) = (1, 1).
		Assert.Equal(new Vector3(1, 1, 0), curve.getPoint(0.5f));
		Assert.Equal(new Vector3(2, 0, 0), curve.getPoint(1));
	}

	[Fact]
	public void StrHelpersParseFormatTrimAndWrap()
	{
		Stage.Fresh();
		string key, val;
		Assert.True(Str.ParseLangStr(" title = Multi\\nTimer = 2 ", out key, out val));
		// Both ends are trimmed, the split is at the first '=', and the escaped \n becomes a
		// newline.
		Assert.Equal(("title", "Multi\nTimer = 2"), (key, val));
		Assert.False(Str.ParseLangStr("## title = x", out key, out val));
		Str.SetLanguage(TLang.en);
		// With English set, a key that has no loaded string gives an empty result.
		Assert.Equal(string.Empty, Str.S("title"));
		// Trace: 3725 seconds is 1 h 2 m 5 s, shown as "01h 02m" with the seconds dropped; smaller
		// values start at their largest part, and the colon form leaves out hours when they are
		// zero.
		Assert.Equal(new[] { "01h 02m", "02m 05s", "07s" }, new[] { 3725f, 125f, 7f }.Select(Str.SecondToString));
		Assert.Equal(new[] { "01:02:05", "01:05", "00:07" }, new[] { 3725, 65, 7 }.Select(Str.SecondToStringWithColons));

		TextMesh label = new GameObject("label").AddComponent<TextMesh>();
		// Text wider than 20 is cut and marked with "..", while text that fits is returned
		// unchanged.
		Assert.Equal("Hel..", Str.TrimText("Hello world", label, 20));
		Assert.Equal("Hi", Str.TrimText("Hi", label, 20));
		string wrapped = Str.WordWrap("one two three", label, 20);
		// Each word that would pass the width of 20 starts a new line, and TextLines counts the
		// three lines.
		Assert.Equal("one\ntwo\nthree", wrapped.Replace("\r", ""));
		Assert.Equal(3, Str.TextLines(wrapped.Replace("\r", "")));
	}

	[Fact]
	public void LayersLeaveOnlyTheTopLayersControlsOnAndServicesOutliveScenes()
	{
		Stage.Fresh();
		ControlButton below = new GameObject("below").AddComponent<ControlButton>();
		Transform dialog = new GameObject("dialog").transform;
		ControlButton inDialog = new GameObject("ok").AddComponent<ControlButton>();
		inDialog.transform.parent = dialog;
		UIManager.PushLayer(dialog);
		Assert.True(UIManager.IsLayerExists());
		// Pushing a layer disables every control outside it and lets only the layer's own controls
		// receive events; popping it turns them back on.
		Assert.Equal((false, true), (below.enabled, inDialog.enabled));
		Assert.False(UIManager.CanReceiveEvents(below.transform));
		Assert.True(UIManager.CanReceiveEvents(inDialog.transform));
		UIManager.PopLayer(dialog);
		Assert.Equal((true, true), (below.enabled, inDialog.enabled));
		Assert.True(UIManager.CanReceiveEvents(below.transform));

		ServicesManager services = ServicesManager.Instance;
		Assert.Same(services, ServicesManager.Instance);
		Engine.RegisterScene("emptyScene", () => { });
		Engine.LoadLevel("emptyScene");
		// After a level load the services object is still alive, while the old scene's button is
		// destroyed and tests false; Quit replaces the services instance.
		Assert.True(services);
		Assert.False(below);
		Engine.Quit();
		Assert.NotSame(services, ServicesManager.Instance);
	}

	[Fact]
	public void SoundsPlayGuaranteedAndMusicLoopsItsPlaylist()
	{
		Stage.Fresh();
		Transform root = FX.Sound.transform;
		FX.Sound.LoadCategory(SFXCategory.UI);
		for (int i = 0; i < 3; i++) FX.Sound.PlayGuaranteed(SFX.DialogOpen);
		Assert.Equal(3, Stage.Output.ToString().Split('\n').Count(l => l.Trim() == "[audio] play sfx_DialogOpen"));
		// All three guaranteed plays start, though the UI pool holds two sources; the extra one
		// plays on an object named after the clip under the sound root.
		Assert.Equal(2, root.Find("UI").GetComponentsInChildren<AudioSource>().Length);
		Assert.NotNull(root.Find("sfx_DialogOpen"));
		Stage.Run(0.3f);
		Assert.Null(root.Find("sfx_DialogOpen"));
		Assert.Empty(root.Find("UI").GetComponentsInChildren<AudioSource>());
		FX.Sound.UnloadCategory(SFXCategory.UI);
		// The category object disappears only after the next frame.
		Engine.Frame();
		Assert.Null(root.Find("UI"));

		Stage.Output.GetStringBuilder().Clear();
		FX.Music.MakeSurePlaylistIsUp(new[] { "sfx_tick", "sfx_DialogOpen" }, false, false);
		FX.Music.PlayLooped();
		FX.Music.FadeVolume(0.25f, 0.2f);
		Stage.Run(0.7f);
		// The fade reaches 0.25 within the run, and the looped playlist starts again at its first
		// clip after the last.
		Assert.Equal(0.25f, FX.Music.volume);
		string[] plays = Stage.Output.ToString().Split('\n').Where(l => l.StartsWith("[audio] play")).Select(l => l.Trim()).ToArray();
		Assert.Equal(new[] { "[audio] play sfx_tick", "[audio] play sfx_DialogOpen", "[audio] play sfx_tick" }, plays.Take(3));
		FX.Music.Stop();
		FX.Music.MakeSurePlaylistIsUp(new[] { "sfx_tick", "sfx_DialogOpen" }, true, true);
		FX.Music.PlayLooped();
		FX.Music.Unload();
		Assert.False(FX.Music.isLoaded || FX.Music.IsPlaying());

		Assert.Same(root.parent, FX.Particles.transform.parent);
		Assert.Null(FX.Particles.Play(PFX.NONE, Vector3.zero));
	}
}
