/*
 * Runs the player submarine each frame: arrow-key steering and thrust, health and sonar
 * regeneration, oxygen drain that becomes suffocation damage at zero, and the HUD labels and fill
 * circles. Collisions with oxygen tanks, mines and terrain change oxygen or health. Every health
 * loss goes through decreaseHealth, which ends the run at zero and loads the GameOver scene after
 * a delay. Seconds survived accumulate in Settings.settings.currentScore, so that singleton must
 * exist before Start. Escape toggles pause through Time.timeScale and pauseMenu, and several
 * cooldown flags are reset by delayed Invoke calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Submarine : MonoBehaviour {

    Rigidbody rb;

    /// <summary>
    /// Applied once per frame while an arrow key is held, so the turn rate depends on frame rate.
    /// </summary>
    private float rotationSpeed = 1f;
    private float speed = 20f;

    private float fullHealth = 100f;
    private float submarineHealth = 100f;
    private float criticalHealth = 20f;
    /// <summary>
    /// Health per second, so 0.4 restores 24 health per minute.
    /// </summary>
    private float healthRegenSpeed = 0.4f;
    private bool submarineAlive = true;
    private bool hitDamageEnabled = true;
    private float hitDamage = 10f;
    private float mineDamage = 30f;
    private float suffocationDamage = 3f;

    private float oxygenLevel = 100f;
    private float oxygenPickup = 20f;
    /// <summary>
    /// Oxygen per second; from 100 with no pickups, oxygen reaches zero after about 167 seconds
    /// (100 / 0.6).
    /// </summary>
    private float oxygenConsumptionLevel=0.6f;

    private Vector3 submarineLeveledRotation;
    public bool gamePaused = false;
    private AudioSource audioSource;
    private AudioClip clip;
    public GameObject pauseMenu;

    public Text lblHealthValue;
    public Text lblOxygenValue;
    public Text lblSonarValue;

    public Image imgHealthCircle;
    public Image imgOxygenCircle;
    public Image imgSonarCircle;
    private bool canPlayDrowningSound = true;

    /// <summary>
    /// Ranges from 0 to 3; the whole part is the count shown on the HUD, and the fraction fills the
    /// circle.
    /// </summary>
    private float sonarCharge = 3f;
    public Text lblCircleSonarValue;
    /// <summary>
    /// At 0.1 per second, one unit of charge refills in 10 seconds.
    /// </summary>
    private float sonarRegenSpeed = 0.1f;

    // Use this for initialization
    void Start () {
        rb = this.gameObject.GetComponent<Rigidbody>();
        audioSource = transform.GetComponent<AudioSource>();
        // Settings outlives scene loads, so the score is reset at the start of each run.
        Settings.settings.currentScore = 0f;
    }

    void FixedUpdate()
    {

    }

    // Update is called once per frame
    void Update () {
        // Time.deltaTime is 0 while timeScale is 0, so a paused game adds no score.
        if (submarineAlive)
            Settings.settings.currentScore+=Time.deltaTime;
        
        movement();
        healthRegenaration();
        oxygenConsumption();
        sonarRegenaration();
        updateGameUI();

        // Input still updates at timeScale 0, so Escape can also unpause.
        if (Input.GetKeyDown(KeyCode.Escape)){
            pausePlay();
        }
    }

    public void pausePlay() {
        if (gamePaused)
        {
            Time.timeScale = 1;
            pauseMenu.SetActive(false);
        }
        else {
            Time.timeScale = 0;
            pauseMenu.SetActive(true);
        }
        gamePaused = !gamePaused;
    }

    private void movement() {
        
        submarineLeveledRotation = new Vector3(transform.rotation.eulerAngles.y, 0, 0);

        
        // pause can scrip, or menu wont work
        if (gamePaused)
            return;

        if (Input.GetKey(KeyCode.LeftArrow))
        {
           transform.Rotate(new Vector3(-1*rotationSpeed, 0f, 0f));
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
          transform.Rotate(new Vector3(1*rotationSpeed,0f, 0f));
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {//velocity depends on subarines direction
           // Sets velocity directly along the negative local up axis, so thrust reaches full speed
           // at once instead of building up through forces.
           rb.velocity = transform.up*(-1)*(speed);
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            // Every branch breaks, so at most one pickup or hit is handled per collision event.
            if (contact.otherCollider.gameObject.tag.Equals("oxygenTank")) {
                oxygenLevel = Mathf.Clamp(oxygenLevel + oxygenPickup, 0f, 100f);
                DestroyObject(contact.otherCollider.gameObject);
                clip = Resources.Load("audio/Steam", typeof(AudioClip)) as AudioClip;
                audioSource.PlayOneShot(clip);
                break;
            }
 
          
            if (contact.otherCollider.gameObject.tag.Equals("mine")) {
                decreaseHealth(mineDamage);
                DestroyObject(contact.otherCollider.gameObject);
                clip = Resources.Load("audio/Mine", typeof(AudioClip)) as AudioClip;
                audioSource.PlayOneShot(clip);
                break;
            }

            
            // While hitDamageEnabled is false, terrain contacts do nothing; reactivateTerrainHit
            // restores it 2 seconds later, so scraping costs at most 10 health per 2 seconds.
            if (contact.otherCollider.gameObject.tag.Equals("Terrain") && hitDamageEnabled) {
                decreaseHealth(hitDamage);
                hitDamageEnabled = false;
                Invoke("reactivateTerrainHit", 2f);
                clip = Resources.Load("audio/carpma_metal_2", typeof(AudioClip)) as AudioClip;
                audioSource.PlayOneShot(clip);
                break;
                //When a damaging collission on terrain occurs, no other collission should be handled
            }
         
        }
    }

    private void decreaseHealth(float damage)
    {
        submarineHealth -= damage;

        // Health at or below 0 ends the game.
        if (submarineHealth <= 0) {
            // Clamps to zero so the HUD and fill circle never show negative health.
            submarineHealth = 0f;
            submarineAlive = false;
            clip = Resources.Load("audio/Defeat", typeof(AudioClip)) as AudioClip;
            audioSource.PlayOneShot(clip);
            // Zeroing speed keeps the up arrow from moving the submarine during the 1.39 second
            // wait before GameOver loads.
            speed = 0f;
            Invoke("LoadGameOver", 1.39f);
        }
        else if (submarineHealth < 30 && damage >= 10) {
            // Below 30 health, hits of 10 or more (terrain, mines) play metal cracking, e.g. a
            // 30-point mine hit taking health from 50 to 20.
            transform.GetComponent<SubmarineAudio>().playMetalCracking();
        }
        else if (submarineHealth < 30 && damage < 10 && canPlayDrowningSound)
        {
            // Small hits below 30 health, such as suffocation ticks, play the drowning sound at
            // most once every 4 seconds.
            clip = Resources.Load("audio/Drowning_sound_effect", typeof(AudioClip)) as AudioClip;
            audioSource.PlayOneShot(clip);
            canPlayDrowningSound = false;
            Invoke("enablePlayDrowningSound", 4f);
        }       
        
    }

    private void LoadGameOver() {
        SceneManager.LoadScene("GameOver");
    }

    private void healthRegenaration()
    {
        if (submarineAlive && submarineHealth > 0 && submarineHealth < fullHealth)
        { //Submarine is allive and regenerates health
            submarineHealth += healthRegenSpeed * Time.deltaTime;
        }
    }

    //enables hit damage
    private void reactivateTerrainHit() {
        hitDamageEnabled = true;
    }

    //oxygen mechanics
    private void oxygenConsumption() 
    {
        if (submarineAlive && oxygenLevel > 0)
        {
            // The clamp makes the level land exactly on 0, which the equality test in the next
            // branch needs before suffocation starts.
            oxygenLevel = Mathf.Clamp(oxygenLevel - oxygenConsumptionLevel * Time.deltaTime, 0f, 100f);
        }
        else if (submarineAlive && oxygenLevel == 0) {
            // Costs 3 health per second, scaled by frame time; these small amounts select the
            // drowning sound in decreaseHealth.
            decreaseHealth(suffocationDamage*Time.deltaTime);
        }
    }
    private void enablePlayDrowningSound()
    {
        canPlayDrowningSound = true;
    }

    //sonar mechanics
    public float SonarCharge {
        get { return sonarCharge; }
        // Public so other components can read and spend charge; sonarRegenaration clamps the total
        // to 0..3 when it adds.
        set { sonarCharge = value; }
    }

    private void sonarRegenaration() 
    {
        if (submarineAlive && submarineHealth > 0 && sonarCharge < 3)
        { //Submarine is allive and regenerates sonar charge
            sonarCharge = Mathf.Clamp(sonarCharge + sonarRegenSpeed * Time.deltaTime, 0f, 3f);
        }
    }

    private void updateGameUI() 
    {
        lblHealthValue.text = submarineHealth.ToString("F0");
        lblOxygenValue.text = oxygenLevel.ToString("F0");
        lblSonarValue.text = SonarCharge.ToString("F2");

        imgHealthCircle.fillAmount = submarineHealth / fullHealth;
        imgOxygenCircle.fillAmount = oxygenLevel / 100;

        // The fraction drives the circle, and an exact whole number shows a full circle: 2.4 gives
        // fill 0.4 with label 2, and 2.0 gives a full circle with label 2.
        float temp = SonarCharge % 1;
        if (temp == 0f)
        {
            temp = 1f;
        }
        imgSonarCircle.fillAmount = temp;
        lblCircleSonarValue.text = Mathf.Floor(SonarCharge).ToString();

    }
}
