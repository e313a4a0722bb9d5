using UnityEngine;
using SA.Common.Pattern;
using MibeRex;
using Facebook.Unity;

/// <summary>
/// Gui google achievement button.
/// </summary>
public class GUIGoogleAchievementButton : MonoBehaviour
{
	#region Methods
	// Use this for initialization
	void Start()
	{

	}
	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Raises the open event.
	/// </summary>
	public void OnOpen()
	{
		#region SA
		// Opens the Google Play Games achievements screen over the game.
		Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		#endregion SA
	}
	#endregion
}
