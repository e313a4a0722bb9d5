/*
 * Builds the first scene under a UI root with a camera. The title object's GUIStartScene gets its
 * loading text, start, sound-refresh and two login buttons, and their labels, all assigned by
 * field. A terms-of-service panel is built hidden with two toggles and handed to GUIStartScene.
 * The server loading panel comes from LobbyScene. The font selector is built last, as a root of
 * its own.
 */
using UnityEngine;

// The first scene: the title's Animator object with GUIStartScene, its buttons and the terms of service,
// and the UI fonts.
public static class StartScene
{
	public const string Name = "StartScene";

	public static void Build()
	{
		GameObject root = SceneKit.Root("UI Root", typeof(UIRoot));
		SceneKit.Child(root, "Camera", typeof(Camera), typeof(UICamera));
		GameObject title = SceneKit.Child(root, "Title", typeof(Animator), typeof(GUIStartScene), typeof(TitleAnimationEvents));
		GUIStartScene start = title.GetComponent<GUIStartScene>();

		start.m_loadingText = SceneKit.Label(title, "LoadingText", "Loading...").gameObject;
		start.m_startGameButton = SceneKit.Button(title, "StartButton", start, "StartGame");
		start.m_facebookLogInButton = SceneKit.Button(title, "FacebookButton", start, "FaceBookLogInOut");
		start.m_faceBookLabel = SceneKit.Label(start.m_facebookLogInButton, "Label", "");
		start.m_googleLogInButton = SceneKit.Button(title, "GoogleButton", start, "GoogleLogInOut");
		start.m_googleLabel = SceneKit.Label(start.m_googleLogInButton, "Label", "");
		start.m_refreshSoundManagerFilesButton = SceneKit.Button(title, "SoundRefreshButton", start, "RefreshSoundManagerFiles");
		start.m_versionLabel = SceneKit.Label(title, "VersionLabel", "");
		start.m_firstLoadingLabel = SceneKit.Label(title, "FirstLoadingLabel", "Loading...");

		GameObject terms = SceneKit.Hidden(SceneKit.Child(root, "TermsOfService", typeof(GUITermsOfService)));
		GUITermsOfService tos = terms.GetComponent<GUITermsOfService>();
		tos.m_agreement1 = SceneKit.Child(terms, "Agreement1", typeof(UISprite), typeof(UIToggle));
		tos.m_agreement2 = SceneKit.Child(terms, "Agreement2", typeof(UISprite), typeof(UIToggle));
		start.m_termsOfService = terms;

		LobbyScene.ServerLoadingPanel(root);
		SceneKit.Activate(root);
		UIFonts();
	}

	// FontSelector with the UI font of each language that has a string table; it stays for all scenes.
	static void UIFonts()
	{
		GameObject go = SceneKit.Root("FontSelector", typeof(FontSelector));
		FontSelector fonts = go.GetComponent<FontSelector>();
		// The array length must match codes.Length, two here, or the loop below writes past its
		// end.
		fonts.fontInfos = new FontSelector.FontInfo[2];
		string[] codes = { "en", "ko" };
		for (int i = 0; i < codes.Length; i++)
		{
			fonts.fontInfos[i].languageCode = codes[i];
			fonts.fontInfos[i].uiFont = new Font();
			// Each font is named UIFont_ plus its code, for example UIFont_ko.
			fonts.fontInfos[i].uiFont.name = "UIFont_" + codes[i];
		}
		go.SetActive(true);
	}
}
