using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Single persistent holder for settings and the current score, reached through the static field.
/// </summary>
public class Settings : MonoBehaviour {

    public static Settings settings;
    public float volumeSfx=0, volumeMusic=0, volumeMaster, difficulity=1f;
    public bool extraLight;
    public AudioMixer masterMixer;
    public float currentScore;

    /// <summary>
    /// The first instance survives scene loads; any later copy, such as one in a reloaded scene,
    /// destroys itself so only one remains.
    /// </summary>
    void Awake()
    {

        if (settings == null)
        {
            DontDestroyOnLoad(gameObject);      // keep the object in all next level
            settings = this;
        }
        else if (settings != this)
        {
            Destroy(gameObject);        //another object then destroy
        }
    }
   
    
    // Use this for initialization
    void Start () {
        setSounds();        
        // The scene holding this object is only a bootstrap; it moves straight to the main menu.
        SceneManager.LoadScene("MainMenu");      //default open main menu        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    //called once in start
    private void setSounds()
    {
        // The field values act as defaults when nothing is saved yet.
        volumeMusic = PlayerPrefs.GetFloat("volumeMusic", volumeMusic);
        volumeSfx = PlayerPrefs.GetFloat("volumeSfx", volumeSfx);
        
        SetMusicLevel(volumeMusic);
        SetSfxLevel(volumeSfx);
    }

    public void SetMusicLevel(float musicLvl)
    {
        // The value goes straight to the mixer parameter, so the slider range must match the
        // parameter's units.
        masterMixer.SetFloat("musicVol", musicLvl);
        PlayerPrefs.SetFloat("volumeMusic", musicLvl);
    }

    public void SetSfxLevel(float sfxLevel)
    {
        masterMixer.SetFloat("sfxVol", sfxLevel);
        PlayerPrefs.SetFloat("volumeSfx", sfxLevel);
    }
}
