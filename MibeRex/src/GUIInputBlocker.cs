using UnityEngine;
using MibeRex;

public class GUIInputBlocker : MonoBehaviour {

	// Use this for initialization
    public static int count = 0;

	void Start () 
    {
	}
    /// <summary>
    /// Same shared count as GUIGameStopper, but it holds guiBlockGameLoop instead of the time
    /// scale.
    /// </summary>
    void OnEnable()
    {
        GameManager.guiBlockGameLoop = true;
        ++count;
    }
    void OnDisable()
    {
        --count;
        if (count <= 0)
        {
            // Clamped at zero so extra disables cannot go negative.
            count = 0;
            GameManager.guiBlockGameLoop = false;
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
