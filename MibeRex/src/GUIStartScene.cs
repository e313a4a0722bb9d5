/*
 * Drives the title screen. Awake puts it into a loading state and registers for the sound asset
 * download; when that finishes, it asks once for Android permissions and then starts the title
 * animator. The terms-of-service check gates the start and social login actions through
 * m_isCheckTermOfService. m_isLoadingFromServer is set and cleared by each async step and decides
 * in Update which buttons show. Starting the game connects to Google Play if needed, loads all
 * data from the server on the connection result, and then loads the lobby scene.
 */
using UnityEngine;
using System.Collections;

public class GUIStartScene : MonoBehaviour {
    Animator m_animator;
    /// <summary>
    /// Set by StartLoading but not read anywhere here.
    /// </summary>
    bool m_startBtnClicked = false;

    public GameObject m_loadingText;
    public UILabel m_faceBookLabel;
    public UILabel m_googleLabel;
    public UILabel m_versionLabel;
    public UILabel m_firstLoadingLabel;
    public GUIiCloudWarning m_iCloudWarning;

    /// <summary>
    /// True while any server, download or terms step is in progress. While it is set, Update hides
    /// the login, start and sound refresh buttons and shows the loading text.
    /// </summary>
    bool m_isLoadingFromServer = false;
    public GameObject m_termsOfService;
    public GameObject m_startGameButton;
    GUITermsOfService m_guiTermOfService;
    /// <summary>
    /// Becomes true only after OnCheckTermOfService finishes. StartGame and both login methods
    /// return early until then.
    /// </summary>
    bool m_isCheckTermOfService = false;

    // 로그인
    // --- 페이스북 ---
    public GameObject m_facebookLogInButton;
    // --- 구글 ---
    public GameObject m_googleLogInButton;

    /// <summary>
    /// Lets DownloadingSoundFilesComplete run the permission request only on the first completion,
    /// not after a later sound refresh.
    /// </summary>
    public bool m_isPlayingPrologue = true;

    public GameObject m_refreshSoundManagerFilesButton;
    MibeRex.SoundManager m_soundManager;

    void Update() {
        // A tap jumps the animator to the Scene_Title state unless the logo or splash state is
        // playing.
        if (Input.GetMouseButtonDown(0)) {
            if (!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Scene_Logo")) {
                if(!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Google_Splash"))
                {
                    m_animator.Play("Scene_Title");
                }
            }
        }
        
        if (m_isLoadingFromServer) {
            m_loadingText.SetActive(true);
            m_facebookLogInButton.SetActive(false);
            m_refreshSoundManagerFilesButton.SetActive(false);
            m_startGameButton.SetActive(false);
            m_googleLogInButton.SetActive(false);
        } else {
            // 다운로드 완료
            m_loadingText.SetActive(false);
            m_facebookLogInButton.SetActive(true);
            m_refreshSoundManagerFilesButton.SetActive(true);
            m_startGameButton.SetActive(true);
        }
        
        // Runs after the block above, so its Facebook button state overrides the one set there
        // each frame.
        if (XCSingleton<SocialManager>.instance.IsFacebookLoggedIn || m_isLoadingFromServer) {
            m_faceBookLabel.text = "Facebook Logout";
            m_facebookLogInButton.SetActive(false);
        } else {
            m_faceBookLabel.text = DataManager.instance.String.Get("ui_social_login_btn");
            m_facebookLogInButton.SetActive(true);
        }

		// While loading, both login buttons stay hidden regardless of login state.
		if (XCSingleton<SocialManager>.instance.IsGoogleLoggedIn || m_isLoadingFromServer) {
            m_googleLogInButton.SetActive(false);
        } else {
            m_googleLabel.text = DataManager.instance.String.Get("ui_social_login1_btn");
            m_googleLogInButton.SetActive(true);
        }
    }

    public void StartGame() {
        if (!m_isCheckTermOfService) {
            return;
        }

        StartLoading();
    }

    public void OpenTermsOfService() {
        // Fetched on each call rather than cached in Awake.
        m_guiTermOfService = m_termsOfService.GetComponent<GUITermsOfService>();

        // IsOpen is read now and passed by value, so later changes to it do not affect this run.
        StartCoroutine(OnCheckTermOfService(m_guiTermOfService.IsOpen));
    }
    /// <summary>
    /// Holds the loading flag for the whole check, which hides the buttons, and sets
    /// m_isCheckTermOfService only at the end. If the terms panel is not to be opened, both flags
    /// flip within the same call.
    /// </summary>
    IEnumerator OnCheckTermOfService(bool isOpen) {
        m_isCheckTermOfService = false;
        m_isLoadingFromServer = true;

        if (isOpen) {
            // Waits one frame before opening the panel, then polls each frame until the terms
            // object is no longer active in the hierarchy.
            yield return null;
            m_guiTermOfService.Open();
            while (m_termsOfService.activeInHierarchy) {
                yield return null;
            }
        }
        m_isLoadingFromServer = false;
        m_isCheckTermOfService = true;
    }

    public void FaceBookLogInOut() {
        if (!m_isCheckTermOfService) {
            return;
        }
		if (XCSingleton<SocialManager>.instance.IsFacebookLoggedIn == false) {
            // The handler is added on each call. ConnectSocialFinished clears the loading flag
            // that is raised just below.
            XCSingleton <NetworkManager>.instance.connectFinishedEvent +=
                new NetworkManager.SocialConnectFinishedEvent(ConnectSocialFinished);
            // 페이스 처리하기.
            XCSingleton<NetworkManager>.instance.ConnectSocial();

            m_isLoadingFromServer = true;
        }
    }

	public void GoogleLogInOut() {
        if (!m_isCheckTermOfService) {
            return;
        }
        if (XCSingleton<SocialManager>.instance.IsGoogleLoggedIn == false) {
            XCSingleton <NetworkManager>.instance.connectFinishedEvent +=
                new NetworkManager.SocialConnectFinishedEvent(ConnectSocialFinished);
            XCSingleton<NetworkManager>.instance.ConnectSocialGoogle();

            m_isLoadingFromServer = true;
        }
	}

    public void RefreshSoundManagerFiles() {
        // Clears Unity's cache so the sound assets are downloaded again. The loading flag stays
        // raised until DownloadingSoundFilesComplete runs.
        Caching.CleanCache();
        m_isLoadingFromServer = true;
        XCSingleton<
            MibeRex.SoundManager
        > .instance.DownloadSoundAssets(
            new MibeRex.SoundManager.DownloadComplete(
                DownloadingSoundFilesComplete
            )
        );
    }

    public void DownloadingSoundFilesComplete() {
        m_isLoadingFromServer = false;

        // Clears the static callback assigned in Awake.
        MibeRex.SoundManager.s_defaultDownloadCompleteDel = null;
        if(m_isPlayingPrologue) {
            StartCoroutine(OnRequestPermissions());
            m_isPlayingPrologue = false;
        }
    }
    /// <summary>
    /// Polls each frame until the permission manager goes inactive, then enables the animator and
    /// hides the first loading label, ending the state Awake set up.
    /// </summary>
    IEnumerator OnRequestPermissions() {
        AndroidPermissionManager.instance.RequestPermissions(new AN_Permission[]{
            AN_Permission.WRITE_EXTERNAL_STORAGE,
            AN_Permission.CAMERA,
        });

        while (AndroidPermissionManager.instance.IsPermissionManagerActive) {
            yield return null;
        }

        m_animator.enabled = true;
        m_firstLoadingLabel.enabled = false;
        yield return null;
    }

    void StartLoading() {
        // Ignores the start request while another loading step is running.
        if (m_isLoadingFromServer) {
            return;
        }

        // Handlers are attached and a connection attempted only when not yet connected.
        // ActionConnectionResultReceived then starts the full server load.
        if (!GooglePlayConnection.Instance.IsConnected) {
            GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
            GooglePlayConnection.ActionConnectionStateChanged += ActionConnectionStageChanged;
            GooglePlayConnection.Instance.Connect();
        }

        // Stops the title animation and raises the loading flag, which hides the start button.
        m_animator.enabled = false;
        m_startBtnClicked = true;
        m_isLoadingFromServer = true;
    }

    void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
        // Unsubscribes first, so a later connection result does not trigger another server load.
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

        if (result.IsSuccess) {
            Debug.Log("Connected!");
        } else {
            Debug.Log("Connection failed with code: " + result.code.ToString());
        }

        // The server load runs whether or not the connection succeeded. LoadAllFromServerFinished
        // then opens the lobby regardless of its success flag.
        XCSingleton<NetworkManager>.instance.loadAllFinishedEvent +=
            new NetworkManager.LoadAllFinishedEvent(LoadAllFromServerFinished);

        XCSingleton<NetworkManager>.instance.LoadAllFromServer();
    }

    void ActionConnectionStageChanged(GPConnectionState connectionState) {
        GooglePlayConnection.ActionConnectionStateChanged -= ActionConnectionStageChanged;
    }

    void Awake() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        m_versionLabel.text = "Ver " + Application.version;
        Application.targetFrameRate = 60;
        Application.runInBackground = false;

        SA.Analytics.Google.Manager.StartTracking();
        AndroidPermissionManager.instance.permissionStartTitle = DataManager.instance.String.Get("ui_permission_title");
        AndroidPermissionManager.instance.permissionStartDesc = DataManager.instance.String.Get("ui_permission_description1");
        AndroidPermissionManager.instance.permissionStartOK = DataManager.instance.String.Get("ui_permission_btn");
        AndroidPermissionManager.instance.permissionFailedTitle = DataManager.instance.String.Get("ui_permission_title");
        AndroidPermissionManager.instance.permissionFailedDesc = DataManager.instance.String.Get("ui_permission_description2");
        AndroidPermissionManager.instance.permissionFailedOK = DataManager.instance.String.Get("ui_permission_btn2");

        m_animator = GetComponent<Animator>();
        m_animator.enabled = false;
        m_firstLoadingLabel.enabled = true;

        // 유저 데이터 로딩
        XCSingleton<UserDataManager>.instance.GetHashCode();

        // 사운드 루들
        MibeRex.SoundManager.s_defaultDownloadCompleteDel = DownloadingSoundFilesComplete;
        m_soundManager = XCSingleton<MibeRex.SoundManager>.instance;

        // Starts in the loading state until the sound download completes.
        m_isLoadingFromServer = true;
        m_googleLogInButton.SetActive(false);

        SA.Analytics.Google.Manager.Client.SendScreenHit("StartScene");
    }

    void LoadAllFromServerFinished(bool success) {
        m_isLoadingFromServer = false;

        GoToLobby();
    }

    void GoToLobby() {
        GUILoadingCtrl.LoadLevel("LobbyScene");
    }

    void ConnectSocialFinished(bool success, int state, string error) {
        m_isLoadingFromServer = false;
    }
}
