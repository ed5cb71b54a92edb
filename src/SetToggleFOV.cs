using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the saved extraLight setting on the toggle when the menu opens.
/// </summary>
public class SetToggleFOV : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        GetComponent<Toggle>().isOn = Settings.settings.extraLight;
    }
}
