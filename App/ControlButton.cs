using System.Collections;
using UnityEngine;

/// <summary>
/// Push button on a tk2d sprite. A touch that begins on the sprite shows the down sprite and
/// raises ButtonDownEvent; its release raises ButtonUpEvent and, when it is still on the button,
/// ButtonPressedEvent, with the pressed sprite shown for a moment. Sprite names become ids in
/// UpdateSpriteIds, -1 standing for no sprite.
/// </summary>
[AddComponentMenu("Ixvaria/ControlButton")]
public class ControlButton : ControlBase
{
		public delegate void ButtonHandlerDelegate(ControlButton source);

		private const float kPressedSpriteTime = 0.15f;

		public tk2dSprite sprite;
		public string buttonUpSprite;
		public string buttonDownSprite;
		public string buttonPressedSprite;

		protected int buttonUpSpriteId = -1;
		protected int buttonDownSpriteId = -1;
		protected int buttonPressedSpriteId = -1;

		protected bool buttonDown = false;

		// Set by code, never by the scene: e.g. a scroller, so rows scrolled out of its view
		// take no touches.
		public ControlHitBoxFilter hitBoxFilter { get; set; }

		public event ButtonHandlerDelegate ButtonPressedEvent;
		public event ButtonHandlerDelegate ButtonDownEvent;
		public event ButtonHandlerDelegate ButtonUpEvent;

		protected override void Awake()
		{
				base.Awake();
				FindSprite();
		}

		protected override void Start()
		{
				base.Start();
				UpdateSpriteIds();
		}

		private tk2dSprite FindSprite()
		{
				if(sprite == null)
						sprite = GetComponent<tk2dSprite>();
				return sprite;
		}

		public virtual void UpdateSpriteIds()
		{
				buttonUpSpriteId = SpriteIdByName(buttonUpSprite);
				buttonDownSpriteId = SpriteIdByName(buttonDownSprite);
				buttonPressedSpriteId = SpriteIdByName(buttonPressedSprite);
				SetSprite(buttonUpSpriteId);
		}

		private int SpriteIdByName(string spriteName)
		{
				if(FindSprite() == null || string.IsNullOrEmpty(spriteName))
						return -1;
				return sprite.Collection.GetSpriteIdByName(spriteName);
		}

		public void SetSprite(int id)
		{
				if(id != -1 && FindSprite() != null)
						sprite.SetSprite(id);
		}

		private void Update()
		{
				// Controls outside the top dialog layer are disabled by UIManager, so Update does
				// not run for them; the layer test also covers controls made after the push.
				if(buttonDown || isDisabled || UIManager.inst.ignoreTouches || !UIManager.CanReceiveEvents(transform))
						return;
				if(Input.touchCount > 0)
				{
						for(int i = 0; i < Input.touchCount && !buttonDown; i++)
						{
								Touch touch = Input.GetTouch(i);
								if(touch.phase == TouchPhase.Began)
										StartTouch(touch.fingerId, touch.position);
						}
				}
				else if(Input.GetMouseButtonDown(0))
				{
						StartTouch(-1, Input.mousePosition);
				}
		}

		private void StartTouch(int fingerId, Vector3 pos)
		{
				if(HitTest(pos))
				{
						buttonDown = true;
						StartCoroutine(coHandleButtonPress(fingerId, pos));
				}
		}

		/// <summary>
		/// Tests the screen point against the sprite's size times its world scale, centred on the
		/// sprite's world position, then against hitBoxFilter when one is set.
		/// </summary>
		private bool HitTest(Vector3 pos)
		{
				if(viewCamera == null || FindSprite() == null)
						return false;
				Vector3 worldPos = viewCamera.ScreenToWorldPoint(pos);
				Vector3 p = sprite.transform.position;
				Vector2 size = UIManager.SpriteSize(sprite);
				float halfx = Mathf.Abs(size.x * sprite.transform.lossyScale.x) / 2;
				float halfy = Mathf.Abs(size.y * sprite.transform.lossyScale.y) / 2;
				if(worldPos.x < p.x - halfx || worldPos.x > p.x + halfx || worldPos.y < p.y - halfy || worldPos.y > p.y + halfy)
						return false;
				return hitBoxFilter == null || hitBoxFilter.HitBoxFilter(this, pos);
		}

		private IEnumerator coHandleButtonPress(int fingerId, Vector3 cursorPosition)
		{
				SetSprite(buttonDownSpriteId);
				if(ButtonDownEvent != null)
						ButtonDownEvent(this);
				for(;;)
				{
						// The press was ended elsewhere (OnDisable).
						if(!buttonDown)
								yield break;
						// A scroller starting a drag sets ignoreTouches, which cancels the press.
						if(UIManager.inst.ignoreTouches || isDisabled)
						{
								CancelPress();
								yield break;
						}
						bool cursorActive = true;
						if(fingerId >= 0)
						{
								bool found = false;
								for(int i = 0; i < Input.touchCount; i++)
								{
										Touch touch = Input.GetTouch(i);
										if(touch.fingerId == fingerId)
										{
												if(touch.phase == TouchPhase.Canceled)
												{
														CancelPress();
														yield break;
												}
												// An ended touch still gives the release point.
												cursorPosition = touch.position;
												found = touch.phase != TouchPhase.Ended;
										}
								}
								cursorActive = found;
						}
						else
						{
								cursorActive = Input.GetMouseButton(0);
								cursorPosition = Input.mousePosition;
						}
						if(!cursorActive)
								break;
						yield return 0;
				}
				buttonDown = false;
				SetSprite(buttonUpSpriteId);
				if(ButtonUpEvent != null)
						ButtonUpEvent(this);
				if(HitTest(cursorPosition))
				{
						onButtonWillPress();
						SetSprite(buttonPressedSpriteId != -1 ? buttonPressedSpriteId : buttonUpSpriteId);
						if(ButtonPressedEvent != null)
								ButtonPressedEvent(this);
						onButtonDidPress();
						FX.Sound.Play(SFX.ButtonPress);
				}
		}

		/// <summary>
		/// Ends a press without pressing: the up sprite and ButtonUpEvent.
		/// </summary>
		private void CancelPress()
		{
				buttonDown = false;
				SetSprite(buttonUpSpriteId);
				if(ButtonUpEvent != null)
						ButtonUpEvent(this);
		}

		private void OnDisable()
		{
				// Deactivation stops the coroutines but a disabled component's go on, so both
				// are stopped here and a press in progress is cancelled.
				StopAllCoroutines();
				if(buttonDown)
						CancelPress();
				else
						SetSprite(buttonUpSpriteId);
		}

		protected virtual void onButtonWillPress()
		{
		}

		/// <summary>
		/// After ButtonPressedEvent: the pressed sprite, if any, stays for kPressedSpriteTime, then
		/// the up sprite shows.
		/// </summary>
		protected virtual void onButtonDidPress()
		{
				if(buttonPressedSpriteId != -1 && gameObject.activeInHierarchy && enabled)
						StartCoroutine(coShowUpSprite());
				else
						SetSprite(buttonUpSpriteId);
		}

		private IEnumerator coShowUpSprite()
		{
				float t0 = Time.realtimeSinceStartup;
				while(Time.realtimeSinceStartup - t0 < kPressedSpriteTime)
						yield return 0;
				if(!buttonDown)
						SetSprite(buttonUpSpriteId);
		}
}
