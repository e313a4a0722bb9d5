using UnityEngine;

/// <summary>
/// The stage map prefab that shows the listed themes; filled in the inspector.
/// </summary>
[System.Serializable]
public class StagePortalInfo
{
    public string[] themeNames;
    public GameObject stagePortalPrefab;
}
