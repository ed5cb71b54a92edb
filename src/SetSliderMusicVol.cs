/*
 * Shows the shared Settings music volume on this Slider at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSliderMusicVol : MonoBehaviour {

	// Use this for initialization
	void Start () {

        GetComponent<Slider>().value = Settings.settings.volumeMusic;
        
	}
}
