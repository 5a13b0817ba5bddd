/*
 * Checks two layers that the job tests rely on. The first three tests run a Session and step
 * frames, so a tween can be sampled midway and again after it ends. The rest build a bare scene
 * with Stage.Fresh: a camera with an orthographic size of 100 at z -10, plus one ControlButton
 * scaled to 20 units. Touches are fed in world coordinates, converted to screen points, with one
 * engine frame per phase. The counts array tallies the button's down, up and pressed events in
 * that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The tween-driven steps that jobs rest on, and the touch rules of the project's controls.
public class TweenAndControlTests
{
	[Fact]
	public void DialogSlidesToRestAndIsDestroyedAfterClosing()
	{
		Session app = new Session();
		app.Player.Execute("tap cell4");
		DialogNewTimer dialog = Object.FindObjectsOfType<DialogNewTimer>().Single();
		// Once opened, the dialog rests at y 0.
		Assert.Equal(0f, dialog.dialog.localPosition.y);
		dialog.CloseDialog();
		app.Player.Run(0.3f);
		float y = dialog.dialog.localPosition.y;
		// Partway through closing, it has moved up but not yet past 200.
		Assert.True(y > 0f && y < 200f, "sliding out: " + y);
		app.Player.Run(0.5f);
		// Unity's equality treats a destroyed object as null, so this checks that the dialog was
		// destroyed rather than only hidden.
		Assert.True(dialog == null);
		Assert.Empty(Object.FindObjectsOfType<DialogNewTimer>());
	}

	[Fact]
	public void BallFadesOutAndHidesOnTheWayToTheList()
	{
		Session app = new Session();
		// The ball is found as a child of GraphicsEngine and is inactive until a timer view opens.
		Transform ball = GraphicsEngine.Instance.transform.Cast<Transform>().First(t => t.name == "ball(Clone)");
		Assert.False(ball.gameObject.activeSelf);
		app.Do("tap cell3");
		app.Player.Run(0.2f);
		Assert.True(ball.gameObject.activeSelf);
		Assert.Equal(1f, ball.GetComponent<tk2dSprite>().color.a);
		TimerEngine.Instance.ActivateView(TimerView.MultiTimer);
		app.Player.Run(0.3f);
		float a = ball.GetComponent<tk2dSprite>().color.a;
		// Going back to the list fades it instead of hiding it at once.
		Assert.True(ball.gameObject.activeSelf && a > 0f && a < 1f, "fading: " + a);
		app.Player.Run(0.6f);
		Assert.False(ball.gameObject.activeSelf);
	}

	[Fact]
	public void EndlessBlinkChainKeepsLooping()
	{
		Session app = new Session();
		TimerEngine.Instance.ActivateView(TimerView.StartView);
		tk2dSprite notif = TimerEngine.Instance.startView.GetComponent<StartViewController>().activeNotif;
		List<float> alphas = new List<float>();
		float end = Time.realtimeSinceStartup + 3.2f;
		while (Time.realtimeSinceStartup < end) { app.Player.Frame(); alphas.Add(notif.color.a); }
		// A rise is one step from alpha below 0.5 to 0.5 or more. Two rises in 3.2 s show that the
		// chain starts again after a cycle, and the minimum shows the floor stays near 0.3.
		int rises = alphas.Zip(alphas.Skip(1), (x, y) => x < 0.5f && y >= 0.5f).Count(r => r);
		Assert.True(rises >= 2, "rises: " + rises);
		Assert.True(alphas.Min() >= 0.29f);
	}

	/// <summary>
	/// Shared by NewButton and Touch, and set anew by each control test.
	/// </summary>
	static Camera camera;

	static ControlButton NewButton(Vector3 at, out int[] counts)
	{
		Stage.Fresh();
		camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.orthographicSize = 100f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		GameObject go = new GameObject("button");
		go.AddComponent<tk2dSprite>();
		go.transform.position = at;
		go.transform.localScale = new Vector3(20f, 20f, 1f);
		ControlButton button = go.AddComponent<ControlButton>();
		// The local c exists because a lambda cannot capture an out parameter.
		int[] c = counts = new int[3];
		button.ButtonDownEvent += b => c[0]++;
		button.ButtonUpEvent += b => c[1]++;
		button.ButtonPressedEvent += b => { Assert.Same(button, b); c[2]++; };
		// One frame lets the new objects start before any touch arrives.
		Engine.Frame();
		return button;
	}

	static void Touch(Vector3 world, TouchPhase phase)
	{
		// Each phase gets its own frame, so the control sees Began, Moved and Ended separately.
		Input.FeedTouch(0, camera.WorldToScreenPoint(world), phase);
		Engine.Frame();
	}

	static void Tap(Vector3 from, Vector3 to)
	{
		Touch(from, TouchPhase.Began);
		Touch(to, TouchPhase.Moved);
		Touch(to, TouchPhase.Ended);
	}

	[Fact]
	public void ButtonPressesOnlyWhenTheTouchBeginsAndEndsOnIt()
	{
		int[] counts;
		ControlButton button = NewButton(new Vector3(30f, 0f, 0f), out counts);
		Tap(new Vector3(35f, 5f, 0f), new Vector3(25f, -5f, 0f));
		// The touch starts and ends within 5 units of the button's centre, so it counts as a
		// press.
		Assert.Equal(new[] { 1, 1, 1 }, counts);
		Tap(new Vector3(30f, 0f, 0f), new Vector3(60f, 0f, 0f));
		// Ending 30 units away still gives down and up, but no press.
		Assert.Equal(new[] { 2, 2, 1 }, counts);
		Tap(new Vector3(45f, 0f, 0f), new Vector3(30f, 0f, 0f));
		// Beginning 15 units off the button gives nothing at all, even when the touch ends on it.
		Assert.Equal(new[] { 2, 2, 1 }, counts);

		Touch(new Vector3(30f, 0f, 0f), TouchPhase.Began);
		UIManager.inst.ignoreTouches = true;
		Engine.Frame();
		UIManager.inst.ignoreTouches = false;
		Touch(new Vector3(30f, 0f, 0f), TouchPhase.Ended);
		// One frame with ignoreTouches set cancels the press; down and up are still counted.
		Assert.Equal(new[] { 3, 3, 1 }, counts);
	}

	[Fact]
	public void DisabledCoveredOrFilteredButtonsTakeNoTouch()
	{
		int[] counts;
		ControlButton button = NewButton(Vector3.zero, out counts);
		button.isDisabled = true;
		Tap(Vector3.zero, Vector3.zero);
		button.isDisabled = false;

		Transform layer = new GameObject("dialog").transform;
		UIManager.PushLayer(layer);
		// A pushed layer covers the button, so its touches are ignored until the layer is popped.
		Tap(Vector3.zero, Vector3.zero);
		UIManager.PopLayer(layer);
		Assert.Equal(new[] { 0, 0, 0 }, counts);

		ControlScroller scroller = new GameObject("scroller").AddComponent<ControlScroller>();
		scroller.hitBox = new Vector2(100f, 40f);
		scroller.hitBoxCenter = new Vector2(0f, 50f);
		Engine.Fill(scroller.gameObject);
		Engine.Frame();
		button.hitBoxFilter = scroller;
		// The filter's hit box spans y 30 to 70, so a touch at 0 is filtered out; once centred at
		// 0, the box covers it.
		Tap(Vector3.zero, Vector3.zero);
		Assert.Equal(new[] { 0, 0, 0 }, counts);
		scroller.hitBoxCenter = Vector2.zero;
		Tap(Vector3.zero, Vector3.zero);
		Assert.Equal(new[] { 1, 1, 1 }, counts);
	}

	[Fact]
	public void ScrollerFollowsTheDragAndSettlesInsideItsContent()
	{
		int[] counts;
		// The button sits far to the side, so only the scroller takes these touches.
		NewButton(new Vector3(500f, 0f, 0f), out counts);
		ControlScroller scroller = new GameObject("scroller").AddComponent<ControlScroller>();
		scroller.hitBox = new Vector2(100f, 100f);
		scroller.contentLength = 300f;
		scroller.visibleAreaLength = 100f;
		Engine.Fill(scroller.gameObject);
		Engine.Frame();

		Touch(Vector3.zero, TouchPhase.Began);
		Touch(new Vector3(0f, -20f, 0f), TouchPhase.Moved);
		// The offset follows the finger, and other controls are told to ignore touches while the
		// drag lasts.
		Assert.Equal(-20f, scroller.scrollOffset, 3);
		Assert.True(UIManager.inst.ignoreTouches);
		Touch(new Vector3(0f, -40f, 0f), TouchPhase.Moved);
		Touch(new Vector3(0f, -40f, 0f), TouchPhase.Ended);
		Assert.False(UIManager.inst.ignoreTouches);
		Stage.Run(0.3f);
		// Released below zero, the scroller settles back to 0.
		Assert.Equal(0f, scroller.scrollOffset);

		Touch(new Vector3(0f, -45f, 0f), TouchPhase.Began);
		for (int i = 1; i <= 10; i++) Touch(new Vector3(0f, -45f + 30f * i, 0f), TouchPhase.Moved);
		Touch(new Vector3(0f, 255f, 0f), TouchPhase.Ended);
		Stage.Run(0.3f);
		// A drag of 300 up overshoots; it settles at 200, the content length less the visible
		// length, and the content moves with it.
		Assert.Equal(200f, scroller.scrollOffset);
		Assert.Equal(200f, scroller.content.localPosition.y);

		// Disabled during a drag, it gives the other controls their touches back.
		Touch(Vector3.zero, TouchPhase.Began);
		Touch(new Vector3(0f, -20f, 0f), TouchPhase.Moved);
		scroller.isDisabled = true;
		Engine.Frame();
		Assert.False(UIManager.inst.ignoreTouches);
	}
}
