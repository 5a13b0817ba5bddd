/*
 * Sets up a static about screen once, in Start. It shows the app name from TimerEngine, places
 * three panels to suit the screen's aspect ratio, fills the icon sprites, and attaches an action
 * to every button. The close button returns to the first view through TimerEngine. The other
 * buttons pass a store or web address to Application.OpenURL. After Start, the only state the view
 * keeps is the icon and bundle arrays filled there.
 */
using UnityEngine;

public class AboutView : MonoBehaviour 
{
	public Transform topPanel;
	public Transform centerPanel;
	public Transform bottomPanel;
	public GameObject CTAndFreePanel;
	public GameObject FreeOnlyPanel;
	public ControlButton btnClose;
	public TextMesh txtAppName;
	
	public tk2dSprite imgCurrentIcon;
	
	public tk2dSprite imgCTandIcon1;
	public tk2dSprite imgCTandIcon2;
	public tk2dSprite imgCTandIcon3;
	public tk2dSprite imgCTandIcon4;
	
	public ControlButton btnCT0;
	public ControlButton btnCT1;
	public ControlButton btnCT2;
	public ControlButton btnCT3;
	public ControlButton btnCT4;
	
	public ControlButton btnFree0;
	public ControlButton btnFree1;
	public ControlButton btnFree2;
	public ControlButton btnFree3;
	public ControlButton btnFree4;
	
	public ControlButton btnFacebook;
	public ControlButton btnMore;
	
	/// <summary>
	/// These are store identifiers appended to a details query. The multi-timer one is used only by
	/// btnFree0, and the plain timer one only by btnCT0.
	/// </summary>
	private string bundleCoolTimer = "com.midaria.cooltimer";
	private string bundleCoolMultiTimer = "com.midaria.coolmultitimer";
	private string bundleCoolHourglass = "com.midaria.coolhourglass";
	private string bundleCoolKitchenTimer = "com.midaria.coolkitchentimer";
	private string bundleCoolCountdown = "com.midaria.coolcountdown";
	private string bundleCoolStopwatch = "com.midaria.coolstopwatch";
	
	/// <summary>
	/// Both arrays get their four entries in Start. timerIcons[i] is the sprite on
	/// imgCTandIcon(i+1), and timerBundles[i] is the listing opened by btnCT(i+1).
	/// </summary>
	private string[] timerIcons = new string[4];
	private string[] timerBundles = new string[4];
	
	void OnEnable () 
	{
	}
	
	void OnDisable () 
	{
		
	}
	
	void Start () 
	{
		txtAppName.text = TimerEngine.Instance.AppName () + " v1.01";
		
		btnClose.ButtonPressedEvent += delegate {
			TimerEngine.Instance.ActivateFirstView ();
		};

		// orthographicSize is half the camera's visible height in world units. So orthoSize minus
		// 25 centres the 50-unit top panel half its height below the top edge: with orthoSize 100
		// it lands at y 75, its top flush with the screen.
		float orthoSize = Camera.main.orthographicSize;
		
		float vWidth = Screen.width;
		float vHeight = Screen.height;
		float ratio = vWidth / vHeight;
		
		float h_topPanel = 50;
		
		float newTopPanelY = orthoSize - h_topPanel / 2;
		topPanel.position = new Vector3 (0, newTopPanelY, -1);
		
		// ratio is width over height, so 0.75 and 0.5625 are the 3:4 and 9:16 portrait shapes.
		// LinearY is given the y chosen for each shape plus the current ratio. These panels are
		// set through localPosition, while the top panel is set in world space.
		float center_4_3 = -20.7f;
		float center_16_9 = -9.5f;
		float newCenterPanelY = TimerEngine.LinearY (ratio, 0.75f, center_4_3, 0.5625f, center_16_9);
		centerPanel.localPosition = new Vector3 (0, newCenterPanelY, -2);
		
		float bottom_4_3 = -64.1f;
		float bottom_16_9 = -82.7f;
		float newBottomPanelY = TimerEngine.LinearY (ratio, 0.75f, bottom_4_3, 0.5625f, bottom_16_9);
		bottomPanel.localPosition = new Vector3 (0, newBottomPanelY, -2);
		
		string currentIcon = "coolmultitimer144";
		
		timerIcons [0] = "coolhourglass144";
		timerIcons [1] = "coolkitchentimer144";
		timerIcons [2] = "coolcountdown144";
		timerIcons [3] = "coolstopwatch144";
		
		timerBundles [0] = bundleCoolHourglass;
		timerBundles [1] = bundleCoolKitchenTimer;
		timerBundles [2] = bundleCoolCountdown;
		timerBundles [3] = bundleCoolStopwatch;
		
		// Only the combined panel is shown. FreeOnlyPanel stays hidden even though its buttons are
		// still wired below.
		CTAndFreePanel.SetActive (true);
		FreeOnlyPanel.SetActive (false);
		
		imgCTandIcon1.SetSprite (timerIcons [0]);
		imgCTandIcon2.SetSprite (timerIcons [1]);
		imgCTandIcon3.SetSprite (timerIcons [2]);
		imgCTandIcon4.SetSprite (timerIcons [3]);

		imgCurrentIcon.SetSprite (currentIcon);

		btnFacebook.ButtonPressedEvent += delegate {
			Application.OpenURL ("https://www.facebook.com/Midaria");
		};
		
		btnMore.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://search?q=pub:Midaria");
		};
		
		btnCT0.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + bundleCoolTimer);
		};
		
		btnCT1.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + timerBundles[0]);
		};
		
		btnCT2.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + timerBundles[1]);
		};
		
		btnCT3.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + timerBundles[2]);
		};
		
		btnCT4.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + timerBundles[3]);
		};
		
		btnFree0.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + bundleCoolMultiTimer);
		};
		
		btnFree1.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + bundleCoolHourglass);
		};
		
		btnFree2.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + bundleCoolKitchenTimer);
		};
		
		btnFree3.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + bundleCoolCountdown);
		};
		
		btnFree4.ButtonPressedEvent += delegate {
			Application.OpenURL ("market://details?id=" + bundleCoolStopwatch);
		};
	}
	
	void Update () 
	{
		
	}
}
