// Stand-in for the video-ad service behind the HUD's Ads component: it shows no ad, it only logs
// that one was asked for.
using UnityEngine;

public class Ads : MonoBehaviour {
	public void VideoAd() {
		Debug.Log("A video ad was asked for; no ad is shown here.");
	}
}
