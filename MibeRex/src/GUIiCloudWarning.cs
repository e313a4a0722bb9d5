/*
 * Activates the panel and requests its open animation. On exit it calls the finish callback once,
 * clears it, then requests the close animation.
 */
using UnityEngine;

public class GUIiCloudWarning : MonoBehaviour
{
	public delegate void OnFinishWarning();
	public OnFinishWarning delFinishWarning;

	public void Open()
	{
		gameObject.SetActive(true);
		SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
	}

	public void OnExit()
	{
		if( delFinishWarning != null )
		{
			delFinishWarning();
			delFinishWarning = null;
		}

		SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
	}
}
