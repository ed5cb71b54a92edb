using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the saved effects volume on the slider when the menu opens.
/// </summary>
public class SetSliderSFXVol : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<Slider>().value = Settings.settings.volumeSfx;
	}
}
