using System.Collections;
using MibeRex;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUILoadingCtrl : MonoBehaviour
{
    public GameObject m_uiRoot;
    public static bool IsLoading = false;

    public static string LoadingSceneName = null;
    public GameObject[] m_tipObjects;
    public static void LoadLevel(string levelName)
    {
        LoadingSceneName = levelName;
#if UNITY_5_3_OR_NEWER
        Application.LoadLevel("Loading");
#else
		Application.LoadLevel ("Loading");
#endif
    }
    void Start()
    {
        int index = Random.Range(0, m_tipObjects.Length);
        for (int i = 0; i < m_tipObjects.Length; ++i)
        {
            if (index == i)
            {
                m_tipObjects[i].SetActive(true);
            }
            else
            {
                m_tipObjects[i].SetActive(false);
            }
        }

        SA.Analytics.Google.Manager.Client.SendScreenHit(LoadingSceneName);
        StartCoroutine(OnLoadLevel(LoadingSceneName));
    }
    IEnumerator OnLoadLevel(string sceneName)
    {
        
        XCSingleton<SocialManager>.instance.ShowBanner();

        IsLoading = true;
        DontDestroyOnLoad(m_uiRoot);

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);

        float time = 0f;
        while (!operation.isDone)
        {
            yield return null;
            time += Time.deltaTime;
        }

        while (time <= 3.0f)
        {
            yield return null;
            time += Time.deltaTime;
        }
        IsLoading = false;
        XCSingleton<SocialManager>.instance.HideBanner();
        Destroy(m_uiRoot);
    }
}
