using UnityEngine;

/// <summary>
/// Lets UI events in any scene reach the persistent Settings object.
/// </summary>
public class UiFunctionCall : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetMusicLevel(float musicLvl) {
        Settings.settings.SetMusicLevel(musicLvl);        
    }

    public void SetSfxLevel(float sfxLevel) {
        Settings.settings.SetSfxLevel(sfxLevel);        
    }

}
