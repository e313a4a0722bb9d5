/*
 * Builds download requests for sound assets from a base network address held on the singleton, and
 * can clear Unity's asset cache or build paths under persistent storage.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class CDNAssetsManager : XCSingletonSeamless<CDNAssetsManager> {

    public string m_networkAddress;
    public static string m_soundDataInfoName;

    public override void OnAwake()
    {

    }

    public void CleanCDNAssets()
    {
        Caching.CleanCache();
    }

    public void DownloadSoundsAssets()
    {
        StartCoroutine(OnDownloadSoundsAssets());
    }

    IEnumerator OnDownloadSoundsAssets()
    {
        // The info file's URL is the base address with the static file name appended; its JSON
        // text is parsed into a package once the request finishes.
        WWW soundDataInfoWWW = new WWW(m_networkAddress + m_soundDataInfoName);
        yield return soundDataInfoWWW;
        SoundDataInfoPackage package = new SoundDataInfoPackage(JsonManager.ReadJsonString(soundDataInfoWWW.text));

		WWW www = WWW.LoadFromCacheOrDownload (m_networkAddress, 1);
        yield return www.isDone;
    }
    
    /// <summary>
    /// No separator is inserted between the persistent data path and the filename.
    /// </summary>
    public string pathForDocumentsFile(string filename)
    {
        StringBuilder path = new StringBuilder();
        path.Append(Application.persistentDataPath);
        path.Append(filename);
        return path.ToString();
    }
}
