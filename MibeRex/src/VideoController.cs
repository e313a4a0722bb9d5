using UnityEngine;

public class VideoController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The file name is resolved by the platform movie player; playback is full screen with
		// hidden controls.
		Handheld.PlayFullScreenMovie ("downloaded on play 2 vertical.mp4", Color.clear, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
