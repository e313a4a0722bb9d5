using UnityEngine;

public class GUIGameStopper : MonoBehaviour {

	// Use this for initialization
    public static int count = 0;

	void Start () 
    {
	}
    /// <summary>
    /// A shared count lets overlapping stoppers keep time paused until the last one is disabled.
    /// </summary>
    void OnEnable()
    {
        Time.timeScale = 0.0f;
        ++count;
    }
    void OnDisable()
    {
        --count;
        // Clamped at zero so extra disables cannot push the count negative.
        if (count <= 0)
        {
            count = 0;
            Time.timeScale = 1.0f;
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
