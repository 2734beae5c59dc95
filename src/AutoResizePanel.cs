/*
 * Lays out the game HUD in an orthographic camera view: a right-hand column of sprites and labels,
 * a centred settings panel, a bottom bar of control and tower buttons, and a top bar of labels.
 * Start looks up every sprite, label and collider by object name, records the view's half-width at
 * that moment in WSave, and then calls UpdatePanel. UpdatePanel reads the current camera size into
 * H and W and places each element through the setPosPanel or setPosPanelStatic overloads. Those
 * overloads turn layout numbers into local positions and set every scale to H. It finally resizes
 * the three panel colliders straight from W and H.
 */
using UnityEngine;

public class AutoResizePanel : MonoBehaviour {

	/// <summary>
	/// Right-hand column elements; UpdatePanel places all of them at or near the x of Wx3, and
	/// Start fills them by name lookup.
	/// </summary>
	tk2dSprite RightBackground;
	tk2dSprite Button_Nearest;
	tk2dSprite Button_Sale;
	tk2dSprite Button_Strong;
	tk2dSprite Button_Upgrade;
	tk2dSprite Button_Weak;
	tk2dSprite Plate;
	tk2dSprite progressUpgrade;
	tk2dSprite progressUpgradeBorder;
	tk2dTextMesh labelTowerInfo;
	tk2dTextMesh labelTowerName;
	tk2dTextMesh labelNearest;
	tk2dTextMesh labelSale;
	tk2dTextMesh labelStrong;
	tk2dTextMesh labelUpgrade;
	tk2dTextMesh labelWeak;


	/// <summary>
	/// Settings panel elements, all centred at x 0; their vertical spacing depends on whether the
	/// two rewarded-video rows are shown.
	/// </summary>
	tk2dSprite SettingPanel;
	
	/// <summary>
	/// Shown only while UpdatePanel finds a rewarded video ready; Start hides them first.
	/// </summary>
	tk2dSprite ButtonGetMoney;
	tk2dSprite ButtonGetHealth;

	tk2dTextMesh labelGetMoney;
	tk2dTextMesh labelGetHealth;

	tk2dSprite ButtonExitGame;
	tk2dSprite ButtonExitGameSave;
	tk2dSprite ButtonRestartLevel;
	tk2dSprite ButtonResumeGame;
	tk2dSprite Music_Button;
	tk2dSprite Sound_Button;

	tk2dTextMesh labelExitGame;
	tk2dTextMesh labelExitGameSave;
	tk2dTextMesh labelRestartLevel;
	tk2dTextMesh labelResumeGame;
	tk2dTextMesh labelMusic;
	tk2dTextMesh labelSound;
	//---------------------------------------
	tk2dSprite downBorder;
	/// <summary>
	/// Bottom bar controls, laid out leftwards from the right edge of the Start width.
	/// </summary>
	tk2dSprite Button_Options;
	tk2dSprite Button_Pause;
	tk2dSprite Button_Speed;
	tk2dSprite Button_Wave;
	
	/// <summary>
	/// Tower buttons, laid out rightwards from the left edge in 2.5-unit steps.
	/// </summary>
	tk2dSprite Button_Flamethrower;
	tk2dSprite Button_Howitzer;
	tk2dSprite Button_Lightning;
	tk2dSprite Button_MachineGun;
	tk2dSprite Button_Nitrogen;
	tk2dSprite Button_RocketLauncher;

	tk2dSprite UpPanel;
	tk2dTextMesh label_Flamethrower;
	tk2dTextMesh label_Howitzer;
	tk2dTextMesh label_Lightning;
	tk2dTextMesh label_MachineGun;
	tk2dTextMesh label_Nitrogen;
	tk2dTextMesh label_RocketLauncher;

	/// <summary>
	/// Top bar labels, placed at fixed x offsets from the centre.
	/// </summary>
	tk2dTextMesh Label_Health;
	tk2dTextMesh Label_Info;
	tk2dTextMesh Label_Money;
	tk2dTextMesh Label_Wave;


	/// <summary>
	/// Sized directly from W and H in UpdatePanel, not through a stored base size.
	/// </summary>
	BoxCollider ColliderDownPanel;
	BoxCollider ColliderUpPanel;
	BoxCollider ColliderRightPanel;
	/// <summary>
	/// Vertical positions as fractions of the half-height H: -0.91 puts the bottom bar 0.09 H above
	/// the bottom edge, and 0.89 puts the top bar 0.11 H below the top edge.
	/// </summary>
	private const float Y_DOWN_PANEL = -0.91f;
	private const float Y_UP_PANEL = 0.89f;

	/// <summary>
	/// Half-width of the view, captured once in Start; static x values are written for this width
	/// and are scaled by W / WSave afterwards.
	/// </summary>
	private float WSave;

	/// <summary>
	/// Current half-height and half-width, refreshed by each UpdatePanel; H also serves as the
	/// scale of every element.
	/// </summary>
	private float H;
	private float W;

	/// <summary>
	/// Public, but Start overwrites both with 1.2, so values set in the Inspector do not survive.
	/// </summary>
	public float Z_SETTING_PANEL;
	public float Z_RIGHT_PANEL;
	

	void Start () {
	

		// GameObject.Find returns only active objects, so each named object must exist and be
		// active when Start runs; otherwise GetComponent is called on null and Start throws.
		RightBackground = GameObject.Find("RightBackground").GetComponent<tk2dSprite>();
		Button_Nearest = GameObject.Find("Button_Nearest").GetComponent<tk2dSprite>();
		Button_Sale = GameObject.Find("Button_Sale").GetComponent<tk2dSprite>();
		Button_Strong = GameObject.Find("Button_Strong").GetComponent<tk2dSprite>();
		Button_Upgrade = GameObject.Find("Button_Upgrade").GetComponent<tk2dSprite>();
		Button_Weak = GameObject.Find("Button_Weak").GetComponent<tk2dSprite>();
		Plate = GameObject.Find("Plate").GetComponent<tk2dSprite>();
		progressUpgrade = GameObject.Find("progressUpgrade").GetComponent<tk2dSprite>();
		progressUpgradeBorder = GameObject.Find("progressUpgradeBorder").GetComponent<tk2dSprite>();
		labelTowerInfo = GameObject.Find("labelTowerInfo").GetComponent<tk2dTextMesh>();
		labelTowerName = GameObject.Find("labelTowerName").GetComponent<tk2dTextMesh>();
		labelNearest = GameObject.Find("labelNearest").GetComponent<tk2dTextMesh>();
		labelSale = GameObject.Find("labelSale").GetComponent<tk2dTextMesh>();
		labelStrong = GameObject.Find("labelStrong").GetComponent<tk2dTextMesh>();
		labelUpgrade = GameObject.Find("labelUpgrade").GetComponent<tk2dTextMesh>();
		labelWeak = GameObject.Find("labelWeak").GetComponent<tk2dTextMesh>();

		SettingPanel = GameObject.Find ("SettingPanel").GetComponent<tk2dSprite> ();
		ButtonExitGame = GameObject.Find ("ButtonExitGame").GetComponent<tk2dSprite> ();
		ButtonExitGameSave = GameObject.Find ("ButtonExitGameSave").GetComponent<tk2dSprite> ();
		ButtonRestartLevel = GameObject.Find ("ButtonRestartLevel").GetComponent<tk2dSprite> ();
		ButtonResumeGame = GameObject.Find ("ButtonResumeGame").GetComponent<tk2dSprite> ();
		Music_Button = GameObject.Find("Music_Button").GetComponent<tk2dSprite>();
		Sound_Button = GameObject.Find("Sound_Button").GetComponent<tk2dSprite>();

		ButtonGetMoney = GameObject.Find("ButtonGetMoney").GetComponent<tk2dSprite>();
		ButtonGetHealth = GameObject.Find("ButtonGetHealth").GetComponent<tk2dSprite>();
		
		labelGetMoney = GameObject.Find("labelGetMoney").GetComponent<tk2dTextMesh>();
		labelGetHealth = GameObject.Find("labelGetHealth").GetComponent<tk2dTextMesh>();

		labelExitGame = GameObject.Find("labelExitGame").GetComponent<tk2dTextMesh>();
		labelExitGameSave = GameObject.Find("labelExitGameSave").GetComponent<tk2dTextMesh>();
		labelRestartLevel = GameObject.Find("labelRestartLevel").GetComponent<tk2dTextMesh>();
		labelResumeGame = GameObject.Find("labelResumeGame").GetComponent<tk2dTextMesh>();
		labelMusic = GameObject.Find("labelMusic").GetComponent<tk2dTextMesh>();
		labelSound = GameObject.Find("labelSound").GetComponent<tk2dTextMesh>();

		// Hidden until UpdatePanel checks ad readiness; the fields keep the references, so the
		// objects can be re-enabled later without another Find, which would miss them while
		// inactive.
		ButtonGetMoney.gameObject.SetActive(false);
		ButtonGetHealth.gameObject.SetActive(false);
		
		labelGetMoney.gameObject.SetActive(false);
		labelGetHealth.gameObject.SetActive(false);


		//--------------------------------------------------------

		downBorder = GameObject.Find("downBorder").GetComponent<tk2dSprite>();
		Button_Options = GameObject.Find("Button_Options").GetComponent<tk2dSprite>();
		Button_Pause = GameObject.Find("Button_Pause").GetComponent<tk2dSprite>();
		Button_Speed = GameObject.Find("Button_Speed").GetComponent<tk2dSprite>();
		Button_Wave = GameObject.Find("Button_Wave").GetComponent<tk2dSprite>();
		
		Button_Flamethrower = GameObject.Find("Button_Flamethrower").GetComponent<tk2dSprite>();
		Button_Howitzer = GameObject.Find("Button_Howitzer").GetComponent<tk2dSprite>();
		Button_Lightning = GameObject.Find("Button_Lightning").GetComponent<tk2dSprite>();
		Button_MachineGun = GameObject.Find("Button_MachineGun").GetComponent<tk2dSprite>();
		Button_Nitrogen = GameObject.Find("Button_Nitrogen").GetComponent<tk2dSprite>();
		Button_RocketLauncher = GameObject.Find("Button_RocketLauncher").GetComponent<tk2dSprite>();

		UpPanel = GameObject.Find("UpPanel").GetComponent<tk2dSprite>();
		label_Flamethrower = GameObject.Find("label_Flamethrower").GetComponent<tk2dTextMesh>();
		label_Howitzer = GameObject.Find("label_Howitzer").GetComponent<tk2dTextMesh>();
		label_Lightning = GameObject.Find("label_Lightning").GetComponent<tk2dTextMesh>();
		label_MachineGun = GameObject.Find("label_MachineGun").GetComponent<tk2dTextMesh>();
		label_Nitrogen = GameObject.Find("label_Nitrogen").GetComponent<tk2dTextMesh>();
		label_RocketLauncher = GameObject.Find("label_RocketLauncher").GetComponent<tk2dTextMesh>();

		Label_Health = GameObject.Find("Label_Health").GetComponent<tk2dTextMesh>();
		Label_Info = GameObject.Find("Label_Info").GetComponent<tk2dTextMesh>();
		Label_Money = GameObject.Find("Label_Money").GetComponent<tk2dTextMesh>();
		Label_Wave = GameObject.Find("Label_Wave").GetComponent<tk2dTextMesh>();


		ColliderDownPanel = GameObject.Find ("ColliderDownPanel").GetComponent<BoxCollider> ();
		ColliderUpPanel = GameObject.Find ("ColliderUpPanel").GetComponent<BoxCollider> ();
		ColliderRightPanel = GameObject.Find ("ColliderRightPanel").GetComponent<BoxCollider> ();

		// Captured once for later width comparisons; for example, orthographicSize 5 and aspect
		// 16:9 give WSave 8.89.
		WSave = Camera.main.orthographicSize * Camera.main.aspect;

		// Must be set before UpdatePanel, which derives every right-panel and settings-panel depth
		// from these two values.
		Z_SETTING_PANEL = 1.2f;
		Z_RIGHT_PANEL = 1.2f;

		// Runs the first layout now that all references are filled.
		UpdatePanel ();
	}//End Start


	public void UpdatePanel()
	{
		// Re-read on every call so a changed orthographic size or aspect is picked up; the setPos
		// methods read H and W, so this must come first.
		H = Camera.main.orthographicSize;
		W = H * Camera.main.aspect;

		// Right column x, 3.2 units inside the right edge at the Start width: with WSave 8.89 it
		// is 5.69, and the background sits another 0.5 left at 5.19.
		float Wx3 = WSave - 3.2f;
		setPosPanelStatic (RightBackground, Wx3 - 0.5f, 0, Z_RIGHT_PANEL);
		// Each button shares its x and y with a matching label; buttons use a z 0.1 below the
		// background and labels 0.2 below, which keeps the three layers at separate depths.
		setPosPanelStatic (Button_Nearest, Wx3, -0.352918f, Z_RIGHT_PANEL - 0.1f);
		setPosPanelStatic (Button_Sale, Wx3, 0.08999999f, Z_RIGHT_PANEL - 0.1f);
		setPosPanelStatic (Button_Strong, Wx3, -0.5100001f, Z_RIGHT_PANEL - 0.1f);
		setPosPanelStatic (Button_Upgrade, Wx3, -0.1375736f, Z_RIGHT_PANEL - 0.1f);
		setPosPanelStatic (Button_Weak, Wx3, -0.6622137f, Z_RIGHT_PANEL - 0.1f);
		setPosPanelStatic (Plate, Wx3, 0.5648528f, Z_RIGHT_PANEL - 0.1f);
		setPosPanelStatic (progressUpgrade, Wx3, 0.2575736f, Z_RIGHT_PANEL - 0.1f);
		setPosPanelStatic (progressUpgradeBorder, Wx3, 0.2575736f, Z_RIGHT_PANEL - 0.2f);
		// The two text labels sit 3 units left of the column.
		setPosPanelStatic (labelTowerInfo, Wx3 - 3f, 0.5f, Z_RIGHT_PANEL - 0.2f);
		setPosPanelStatic (labelTowerName, Wx3 - 3f, 0.65f, Z_RIGHT_PANEL - 0.2f);
		setPosPanelStatic (labelNearest, Wx3, -0.352918f, Z_RIGHT_PANEL - 0.2f);
		setPosPanelStatic (labelSale, Wx3, 0.08999999f, Z_RIGHT_PANEL - 0.2f);
		setPosPanelStatic (labelStrong, Wx3, -0.5100001f, Z_RIGHT_PANEL - 0.2f);
		setPosPanelStatic (labelUpgrade, Wx3, -0.1375736f, Z_RIGHT_PANEL - 0.2f);
		setPosPanelStatic (labelWeak, Wx3, -0.6622137f, Z_RIGHT_PANEL -0.2f);
		
		// Only the panel's scale follows H; its position stays centred.
		setPosPanelStatic (SettingPanel, 0, 0, Z_SETTING_PANEL);

		// With a rewarded video ready, two extra rows go on top and the six standard rows are
		// squeezed between 0.28 and -0.7; otherwise those six spread from 0.65 to -0.65. Both
		// layouts keep resume, restart, music, sound, exit and exit-save in that top-to-bottom
		// order.
		if(UnityAdsHelper.IsReady(UnityAdsHelper.IdRewardedVideoZone))
		{
			ButtonGetMoney.gameObject.SetActive(true);
			ButtonGetHealth.gameObject.SetActive(true);
			
			labelGetMoney.gameObject.SetActive(true);
			labelGetHealth.gameObject.SetActive(true);

			setPosPanelStatic (ButtonGetMoney, 0, 0.7f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (ButtonGetHealth, 0, 0.5f, Z_SETTING_PANEL - 0.1f);

			setPosPanelStatic (ButtonResumeGame, 0, 0.28f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (ButtonRestartLevel, 0, 0.11f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (Music_Button, 0, -0.11f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (Sound_Button, 0, -0.28f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (ButtonExitGame, 0, -0.5f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (ButtonExitGameSave, 0, -0.7f, Z_SETTING_PANEL - 0.1f);

			setPosPanelStatic (labelGetMoney, 0, 0.7f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelGetHealth, 0, 0.5f, Z_SETTING_PANEL - 0.2f);

			setPosPanelStatic (labelResumeGame, 0, 0.28f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelRestartLevel, 0, 0.11f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelMusic, 0, -0.11f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelSound, 0, -0.28f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelExitGame, 0, -0.5f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelExitGameSave, 0, -0.7f, Z_SETTING_PANEL - 0.2f);
		}
		else
		{
			// Hidden again here because an earlier call may have shown them while an ad was ready.
			ButtonGetMoney.gameObject.SetActive(false);
			ButtonGetHealth.gameObject.SetActive(false);
			
			labelGetMoney.gameObject.SetActive(false);
			labelGetHealth.gameObject.SetActive(false);

			setPosPanelStatic (ButtonResumeGame, 0, 0.65f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (ButtonRestartLevel, 0, 0.39f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (ButtonExitGame, 0, -0.39f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (ButtonExitGameSave, 0, -0.65f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (Music_Button, 0, 0.13f, Z_SETTING_PANEL - 0.1f);
			setPosPanelStatic (Sound_Button, 0, -0.13f, Z_SETTING_PANEL - 0.1f);
			
			setPosPanelStatic (labelResumeGame, 0,  0.65f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelRestartLevel, 0, 0.39f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelExitGame, 0, -0.39f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelExitGameSave, 0, -0.65f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic (labelMusic, 0, 0.13f, Z_SETTING_PANEL - 0.2f);
			setPosPanelStatic(labelSound, 0, -0.13f, Z_SETTING_PANEL - 0.2f);
		}


		//-------------------------------------------------------------------------
		float Wx2 = WSave - 1f;

		
		// Both bars use setPosPanel with x 0, so they stay centred while their scale and any
		// collider follow H.
		setPosPanel (downBorder, 0, Y_DOWN_PANEL, 1.1f);
		
		// Counted from Wx2, one unit inside the right edge: with WSave 8.89 these buttons sit at
		// 7.89, 5.39, 2.89 and -0.61 before the W / WSave factor.
		setPosPanelStatic (Button_Options, Wx2, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_Speed, Wx2 - 2.5f, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_Pause, Wx2 - 5f, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_Wave, Wx2 - 8.5f, Y_DOWN_PANEL, 1f);

		// Starts 1.5 units inside the left edge; with WSave 8.89 the first button is at -7.39 and
		// the last, at Wx1 + 12.5, is at 5.11.
		float Wx1 = -WSave + 1.5f;
		setPosPanelStatic (Button_MachineGun, Wx1, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_RocketLauncher, Wx1 + 2.5f, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_Nitrogen, Wx1 + 5f, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_Lightning, Wx1 + 7.5f, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_Flamethrower, Wx1 + 10f, Y_DOWN_PANEL, 1f);
		setPosPanelStatic (Button_Howitzer, Wx1 + 12.5f, Y_DOWN_PANEL, 1f);
		
		// Each label reuses the x of its tower button, at -0.95 H and z 0.5.
		setPosPanelStatic (label_MachineGun, Wx1, -0.95000005f, 0.5f);
		setPosPanelStatic (label_RocketLauncher, Wx1 + 2.5f, -0.95000005f, 0.5f);
		setPosPanelStatic (label_Nitrogen, Wx1 + 5f, -0.95000005f, 0.5f);
		setPosPanelStatic (label_Lightning, Wx1 + 7.5f, -0.95000005f, 0.5f);
		setPosPanelStatic (label_Flamethrower, Wx1 + 10f, -0.95000005f, 0.5f);
		setPosPanelStatic (label_Howitzer, Wx1 + 12.5f, -0.95000005f, 0.5f);


		setPosPanel (UpPanel, 0, Y_UP_PANEL, 1.1f);

		// These x values are fixed rather than derived from WSave, so they follow width changes
		// only through the W / WSave factor.
		setPosPanelStatic (Label_Health, -7.033315f, 0.93f, 0.5f);
		setPosPanelStatic (Label_Info, 7.44704f, 0.93f, 0.5f);
		setPosPanelStatic (Label_Money, -11.37742f, 0.93f, 0.5f);
		setPosPanelStatic (Label_Wave, -1.034311f, 0.93f, 0.5f);


		// The top and bottom colliders span the full view width 2W and are 0.18 H high, so H 5 and
		// W 8.89 give 17.78 by 0.9. The right collider is 0.68 H wide and 2 H tall, the full view
		// height.
		ColliderDownPanel.size = new Vector3 (W * 2f, H / 10 * 1.8f, 0);
		ColliderUpPanel.size = new Vector3 (W * 2f, H / 10 * 1.8f, 0);
		ColliderRightPanel.size = new Vector3 (H / 10 * 6.8f, H / 10 * 20f, 0);
		


	}//End UpdatePanel		


	//для перемещения краевых панелей UpPanel и DownPanel
	private void setPosPanel(tk2dSprite panelSprite, float x, float y, float z)
	{
		// Here x is a fraction of the half-width, unlike in setPosPanelStatic; setting the scale
		// to H makes the size grow in step with the visible height.
		panelSprite.transform.localPosition = new Vector3 (x * W, y * H, z);
		panelSprite.scale = new Vector3 (H, H, H);
		var box_collider = panelSprite.GetComponent<BoxCollider> ();
		if(box_collider != null)
		{
			// While sizeBoxCollider is still (0, 0), the collider's current size is stored there
			// and then used as the base on every later call, so repeated resizing does not
			// compound. For example, base (2, 1) with H 5 gives a collider of (1, 0.5).
			if((panelSprite.sizeBoxCollider.x == 0) && (panelSprite.sizeBoxCollider.y == 0)) panelSprite.sizeBoxCollider = box_collider.size;
			box_collider.size = new Vector3 (H / 10 * panelSprite.sizeBoxCollider.x, H / 10 * panelSprite.sizeBoxCollider.y, 0);
		}
	}

	//для перемещения статического текста в краевых панелей UpPanel и DownPanel	
	private void setPosPanel(tk2dTextMesh panelSpriteText, float x, float y, float z)
	{
		// Same placement rule as the sprite overload, without collider handling.
		panelSpriteText.transform.localPosition = new Vector3 (x * W, y * H, z);
		panelSpriteText.scale = new Vector3 (H, H, H);
		// Commit rebuilds the text mesh so the new scale takes effect.
		panelSpriteText.Commit ();
	}
	//для перемещения статических панелей UpPanel и DownPanel	
	private void setPosPanelStatic(tk2dSprite panelSprite, float x, float y, float z)
	{
		// Here x is in world units at the Start width and is rescaled by W / WSave; if the width
		// later falls to three quarters, an x of 5.69 becomes 4.27.
		panelSprite.transform.localPosition = new Vector3 (x * (W / WSave), y * H, z);
		panelSprite.scale = new Vector3 (H, H, H);
		var box_collider = panelSprite.GetComponent<BoxCollider> ();
		if(box_collider != null)
		{
			// Uses the same base-size capture as setPosPanel, so a sprite's collider does not
			// drift whichever overload sizes it.
			if((panelSprite.sizeBoxCollider.x == 0) && (panelSprite.sizeBoxCollider.y == 0)) panelSprite.sizeBoxCollider = box_collider.size;
			box_collider.size = new Vector3 (H / 10 * panelSprite.sizeBoxCollider.x, H / 10 * panelSprite.sizeBoxCollider.y, 0);
		}
	}

	
	//для перемещения статического текста в краевых панелей UpPanel и DownPanel
	private void setPosPanelStatic(tk2dTextMesh panelSpriteText, float x, float y, float z)
	{
		// Text version of the static placement; it ends with Commit, as the other text overload
		// does.
		panelSpriteText.transform.localPosition = new Vector3 (x * (W / WSave), y * H, z);
		panelSpriteText.scale = new Vector3 (H, H, H);
		panelSpriteText.Commit ();
	}

}//End class AutoResizePanel
