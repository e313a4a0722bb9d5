/*
 * Builds the lobby's settings UI and its popups in code. BuildSettings wires the settings,
 * language, terms, Google Play and app review parts, then builds the test console, the system
 * panel and the yes/no popup. Of those three, only the yes/no popup is stored on the manager. Most
 * windows get a GUIBackbuttonCtrl through BackKey, which names the object and method the back key
 * calls. Windows open either through Open, which activates a panel and sends it OpenAnimation, or
 * through a method on their own component.
 */
using UnityEngine;

// The lobby's settings (sound, language, terms, Google Play and achievements, opened from the menu),
// the app review prompt, the test console, the system and yes/no popups, and the back key's windows.
public static partial class LobbyScene
{
	static partial void BuildSettings(GameObject root, LobbyGUIManager manager)
	{
		// Transform.Find with a plain name looks only among root's direct children. When MenuPanel
		// is missing, root takes its place as the parent of the menu buttons and no menu back key
		// is added.
		Transform menuTransform = root.transform.Find("MenuPanel");
		GameObject menu = menuTransform != null ? menuTransform.gameObject : root;
		if (menuTransform != null) BackKey(menu, menu, "ClosePanel");

		GameObject settings = SceneKit.Hidden(Panel(root, "SettingsPanel"));
		// The back key and the close button both send CloseAnimation, so closing always goes
		// through the panel's animation rather than a direct deactivation.
		BackKey(settings, settings, "CloseAnimation");
		SceneKit.Button(menu, "SettingsButton", () => Open(settings));
		SceneKit.Button(settings, "SettingsCloseButton", () => settings.SendMessage("CloseAnimation"));
		SoundButton(settings, "BGMButton", "Mute music", true);
		SoundButton(settings, "SFXButton", "Mute effects", false);

		GameObject language = SceneKit.Hidden(SceneKit.Child(root, "LanguagePanel", typeof(GUILanguageCtrl)));
		GUILanguageCtrl languageCtrl = language.GetComponent<GUILanguageCtrl>();
		// Each entry is a code followed by a display name. The code becomes languageCode and part
		// of the object name, so en gives Language_en labelled English.
		foreach (string[] entry in new string[][] { new[] { "en", "English" }, new[] { "ko", "한국어" } })
		{
			GameObject item = SceneKit.Child(language, "Language_" + entry[0], typeof(UISprite), typeof(UIButton), typeof(GUILanguageListCtrl));
			item.GetComponent<GUILanguageListCtrl>().languageCode = entry[0];
			SceneKit.Label(item, "Label", entry[1]);
		}
		SceneKit.Button(language, "LanguageCloseButton", languageCtrl, "OnClose");
		BackKey(language, language, "OnClose");
		SceneKit.Button(settings, "LanguageButton", () => Open(language));

		GameObject terms = SceneKit.Hidden(SceneKit.Child(root, "TermsOfService", typeof(GUITermsOfService)));
		GUITermsOfService tos = terms.GetComponent<GUITermsOfService>();
		tos.m_agreement1 = SceneKit.Child(terms, "Agreement1", typeof(UISprite), typeof(UIToggle));
		tos.m_agreement2 = SceneKit.Child(terms, "Agreement2", typeof(UISprite), typeof(UIToggle));
		// The terms panel opens through GUITermsOfService.Open rather than the Open helper.
		SceneKit.Button(settings, "TermsButton", tos, "Open");

		GameObject googlePlay = SceneKit.Child(settings, "GooglePlayButton", typeof(UISprite), typeof(UIToggle), typeof(GUIGooglePlayButton));
		GUIGooglePlayButton googleButton = googlePlay.GetComponent<GUIGooglePlayButton>();
		// OnOpen is added to the toggle's onChange, so it runs on each change of the toggle's
		// value.
		googlePlay.GetComponent<UIToggle>().onChange.Add(new EventDelegate(googleButton, "OnOpen"));
		googleButton.m_buttonIcon = SceneKit.Add<UISprite>(googlePlay, "GoogleIcon");
		googleButton.m_achievementIcon = SceneKit.Add<UISprite>(googlePlay, "AchievementIcon");
		// The achievement button is a child of the achievement icon, so it shows and hides with
		// that icon.
		GameObject achievement = SceneKit.Child(googleButton.m_achievementIcon.gameObject, "AchievementButton", typeof(UISprite), typeof(UIButton), typeof(GUIGoogleAchievementButton));
		achievement.GetComponent<UIButton>().onClick.Add(new EventDelegate(achievement.GetComponent<GUIGoogleAchievementButton>(), "OnOpen"));

		GUIAppReview review = SceneKit.Add<GUIAppReview>(root, "AppReview");
		review.m_appReviewPanel = SceneKit.Hidden(Panel(review.gameObject, "AppReviewPanel"));
		SceneKit.Button(review.m_appReviewPanel, "ReviewButton", review, "OnOpen");
		SceneKit.Button(review.m_appReviewPanel, "ReviewLaterButton", review, "OnClose");
		// The back key sits on the review panel but sends OnClose to the GUIAppReview object,
		// which is where the review button handlers live.
		BackKey(review.m_appReviewPanel, review.gameObject, "OnClose");

		TestConsole(root);
		SystemPanel(root);
		manager.m_yesOrNoPanel = YesOrNoPanel(root);
	}

	static void Open(GameObject panel)
	{
		// The panel is activated first because Unity's SendMessage does not reach inactive
		// objects. DontRequireReceiver lets panels without an OpenAnimation method open without an
		// error.
		panel.SetActive(true);
		panel.SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
	}

	// The back key, while the window is open, sends method to target.
	public static GUIBackbuttonCtrl BackKey(GameObject window, GameObject target, string method)
	{
		// Each call adds a new component. The window decides when the key applies, while target
		// and method decide what runs.
		GUIBackbuttonCtrl ctrl = window.AddComponent<GUIBackbuttonCtrl>();
		ctrl.m_targetObject = target;
		ctrl.m_targetFunction = method;
		return ctrl;
	}

	// Checked while the sound is off (GUISoundButton.Start). The toggle takes the tap first, then the
	// button's handler sets it from SoundManager.
	static void SoundButton(GameObject parent, string name, string text, bool isBGM)
	{
		GameObject go = SceneKit.Child(parent, name, typeof(UISprite), typeof(UIToggle), typeof(UIButton), typeof(GUISoundButton));
		GUISoundButton sound = go.GetComponent<GUISoundButton>();
		// True for the music button and false for the effects button, as BuildSettings passes.
		sound.m_isBGM = isBGM;
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(sound, "OnButtonDown"));
		SceneKit.Label(go, "Label", text);
	}

	// The debug console: its Awake hides it; the open button shows it and plays its tween, as NGUI's
	// UIPlayTween did, and the tween played back hides it again.
	static void TestConsole(GameObject root)
	{
		GameObject go = SceneKit.Child(root, "TestConsole", typeof(TweenPosition), typeof(GUITestConsole));
		TweenPosition tween = go.GetComponent<TweenPosition>();
		// The tween starts 1000 units below and is disabled, so nothing moves until OpenPanel
		// plays it. The onFinished check hides the console only when the tween has played back to
		// factor 0, and leaves it shown at factor 1.
		tween.from = new Vector3(0f, -1000f, 0f);
		tween.duration = 0.3f;
		tween.enabled = false;
		tween.onFinished.Add(new EventDelegate(() => { if (tween.tweenFactor <= 0f) go.SetActive(false); }));
		GUITestConsole console = go.GetComponent<GUITestConsole>();
		// The two fields start as stage1 and stage3. Their labels are what the console reads.
		console.m_fromLabel = TextField(go, "FromInput", "stage1");
		console.m_toLabel = TextField(go, "ToInput", "stage3");
		SceneKit.Button(go, "RefreshButton", console, "OnRefreshButton");
		SceneKit.Button(go, "ConsoleCloseButton", console, "ClosePanel");
		BackKey(go, go, "ClosePanel");
		// The click runs the lambda, which activates the console, and then OpenPanel, which is
		// added after it and so runs on an object that is already active.
		GameObject open = SceneKit.Button(root, "TestConsoleButton", () => go.SetActive(true));
		open.GetComponent<UIButton>().onClick.Add(new EventDelegate(console, "OpenPanel"));
	}

	// A text field: its label holds what is typed.
	static UILabel TextField(GameObject parent, string name, string text)
	{
		UIInput input = SceneKit.Add<UIInput>(parent, name);
		// The returned label is the input's own label, so reading it gives the text typed into the
		// field.
		input.label = SceneKit.Label(input.gameObject, "Label", text);
		return input.label;
	}

	public static GUISystemPanel SystemPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(Panel(root, "SystemPanel", typeof(GUISystemPanel)));
		GUISystemPanel panel = go.GetComponent<GUISystemPanel>();
		panel.m_title = SceneKit.Label(go, "SystemTitle", "");
		panel.m_description = SceneKit.Label(go, "SystemDescription", "");
		// The OK button and the back key both call OnClose, so the system panel has one way out.
		SceneKit.Button(go, "SystemOKButton", panel, "OnClose");
		BackKey(go, go, "OnClose");
		return panel;
	}

	public static GUIYesOrNoPanel YesOrNoPanel(GameObject root)
	{
		GameObject go = SceneKit.Hidden(SceneKit.Child(root, "YesOrNoPanel", typeof(GUIYesOrNoPanel)));
		GUIYesOrNoPanel panel = go.GetComponent<GUIYesOrNoPanel>();
		panel.m_titleLabel = SceneKit.Label(go, "PopupTitle", "");
		panel.m_textLabel = SceneKit.Label(go, "PopupText", "");
		panel.m_noBtnLabel = SceneKit.Label(SceneKit.Button(go, "PopupNoButton", panel, "NoBtnClicked"), "Label", "");
		panel.m_yesBtnLabel = SceneKit.Label(SceneKit.Button(go, "PopupYesButton", panel, "YesBtnClicked"), "Label", "");
		// The back key sends NoBtnClicked, so pressing back answers the popup with No.
		BackKey(go, go, "NoBtnClicked");
		return panel;
	}
}
