/*
 * Drives the game through text commands sent to Host and checks the state strings it returns, the
 * objects in the scene and the console output captured in a StringWriter. Fresh sets up every
 * test. It destroys and clears the static Settings object, loads an empty scene, resets the time
 * scale, removes the prefs file unless asked to keep it, redirects the console and starts the
 * host. Sounds are checked by counting matching lines in that output, so the counts add up across
 * a whole test, across replays and across Fresh calls.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each feature through the example's scenes and commands, then the rules they rest on. The engine's
/// state is static, so they stay in this one class, which runs one test at a time.
/// </summary>
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for every test, so each test starts from Fresh with a new, empty
    /// output writer.
    /// </summary>
    public GameTests() => Fresh();

    /// <summary>A new world, as a new run of the example: nothing kept but, if asked, the prefs file.</summary>
    void Fresh(bool keepPrefs = false)
    {
        // Settings.settings survives scene loads, as StartRestoresSavedVolumes checks, so it must
        // be destroyed and cleared here or the next test would see the old values.
        if (Settings.settings != null)
            UnityEngine.Object.Destroy(Settings.settings.gameObject);
        Settings.settings = null;
        SceneManager.LoadScene("none");
        // A paused test can leave the time scale changed, so it is set back to 1.
        Time.timeScale = 1;
        if (!keepPrefs)
            File.Delete("PlayerPrefs.txt");
        Console.SetOut(output);
        Host.Start();
    }

    /// <summary>
    /// The trailing space keeps a name from also matching a longer name that starts the same way.
    /// The name is used as regex text.
    /// </summary>
    int Count(string sound) => Regex.Matches(output.ToString(), "sound " + sound + " ").Count;

    static (float, float) Mixer()
    {
        // Uses & rather than && so both GetFloat calls always run and both out values are
        // definitely assigned before the return.
        Assert.True(Settings.settings.masterMixer.GetFloat("musicVol", out float music) & Settings.settings.masterMixer.GetFloat("sfxVol", out float sfx));
        return (music, sfx);
    }

    /// <summary>
    /// Returns the state string from the last command only, or null when no commands are given.
    /// </summary>
    static string Do(params string[] commands)
    {
        string state = null;
        foreach (var command in commands)
            state = Host.Do(command);
        return state;
    }

    /// <summary>
    /// Looked up by name on every use. It throws before "play" has loaded a scene that contains the
    /// submarine.
    /// </summary>
    static Transform Submarine => GameObject.Find("Submarine").transform;

    static float Heading()
    {
        // The sub's forward is its negative up axis. Its angle in the x-z plane runs from -180 to
        // 180, so facing +x gives 0 and facing +z gives 90.
        var forward = Submarine.up * -1f;
        return (float)(Math.Atan2(forward.z, forward.x) * 180 / Math.PI);
    }

    [Fact]
    public void StartRestoresSavedVolumes()
    {
        // The prefs file was deleted, so both volumes start at 0.
        Assert.Equal("MainMenu: music 0, sfx 0, extraLight False", Do("wait 0"));
        Assert.Equal((0f, 0f), Mixer());
        Do("music -20", "sfx -5");

        // Prefs are kept, so the volumes saved above must come back in the mixer.
        Fresh(keepPrefs: true);
        Assert.Equal((-20f, -5f), Mixer());
        Assert.Equal("MainMenu: music -20, sfx -5, extraLight False", Do("wait 0"));

        var first = Settings.settings;
        SceneManager.LoadScene("Start");
        Assert.Equal("Start", Do("wait 0.02"));
        Assert.Same(first, Settings.settings);
    }

    [Fact]
    public void VolumeSlidersSetMixerAndSave()
    {
        Assert.Equal("MainMenu: music -12.5, sfx 3, extraLight False", Do("music -12.5", "sfx 3"));
        Assert.Equal((-12.5f, 3f), Mixer());
        Assert.Equal((-12.5f, 3f), (PlayerPrefs.GetFloat("volumeMusic", 0), PlayerPrefs.GetFloat("volumeSfx", 0)));

        Settings.settings.extraLight = true;
        SceneManager.LoadScene("MainMenu");
        Assert.EndsWith("extraLight True", Do("wait 0.02"));
    }

    [Fact]
    public void ArrowsDriveAndTurnUnlessPaused()
    {
        Do("play", "key UpArrow 1");
        Assert.Equal((20f, 0f), (MathF.Round(Submarine.position.x, 3), MathF.Round(Submarine.position.z, 3)));
        Do("key LeftArrow 1");
        // One second of LeftArrow turns 50 degrees. Two seconds of RightArrow then brings the
        // heading to -50, so turning is 50 degrees a second each way.
        Assert.Equal(50f, Heading(), 3);
        Do("key RightArrow 2");
        Assert.Equal(-50f, Heading(), 3);

        // Escape pauses the game, so the turn that follows has no effect.
        Do("key Escape 0", "key LeftArrow 1");
        Assert.Equal(-50f, Heading(), 3);
    }

    [Fact]
    public void PauseFreezesTheGame()
    {
        var paused = Do("play", "hit Terrain", "key Escape 0");
        Assert.EndsWith("paused True", paused);
        Assert.NotNull(GameObject.Find("PauseMenu"));
        var score = Settings.settings.currentScore;
        Assert.Equal(paused, Do("wait 5"));
        Assert.Equal(score, Settings.settings.currentScore);
        // This hit happens while paused. After resuming, health is 90, from the first hit only,
        // and its sound played once.
        Do("hit Terrain");

        Assert.Contains("health 90,", Do("key Escape 0"));
        Assert.Equal((1, 1f), (Count("carpma_metal_2"), Time.timeScale));
        Assert.Null(GameObject.Find("PauseMenu"));
    }

    [Fact]
    public void HudShowsOxygenHealthAndSonar()
    {
        Do("play");
        var score = Settings.settings.currentScore;
        // Over 10 seconds oxygen drops from 100 to 94, which is 0.6 a second. The score rises by 1
        // a second.
        Assert.Contains("health 100, oxygen 94,", Do("wait 10"));
        Assert.Equal(10f, Settings.settings.currentScore - score, 3);

        // A terrain hit costs 10. Health then regains 0.4 a second for 10 seconds: 90 + 4 = 94.
        // After 20 more seconds it would reach 102 but stays capped at 100.
        Assert.Contains("health 94,", Do("hit Terrain", "wait 10"));
        Assert.Contains("health 100,", Do("wait 20"));

        // A charge of 1.5 gives count 1 and a fill of 0.5. Ten seconds add 1.0, and the charge
        // stops at 3.00.
        Submarine.GetComponent<Submarine>().SonarCharge = 1.5f;
        Assert.Contains("sonar 1.50, count 1,", Do("wait 0.02"));
        Assert.Equal(0.5f, GameObject.Find("SonarCircle").GetComponent<Image>().fillAmount, 2);
        Assert.Contains("sonar 2.50, count 2,", Do("wait 10"));
        Assert.Contains("sonar 3.00, count 3,", Do("wait 10"));
    }

    [Fact]
    public void CollisionsDamageRefillAndSound()
    {
        // After 50 seconds oxygen is 100 - 30 = 70, and a mine takes 30 health.
        Assert.Contains("health 70, oxygen 70,", Do("play", "wait 50", "hit mine", "wait 0.02"));
        Assert.Contains("oxygen 90,", Do("hit oxygenTank", "wait 0.02"));
        Assert.Null(GameObject.Find("oxygenTank"));
        Do("hit Terrain");
        var heard = output.ToString();
        Assert.Contains("health 60,", Do("wait 0.02"));
        // A rock adds nothing to the output.
        Do("hit rock");
        Assert.Equal(heard, output.ToString());
        Do("hit mine", "hit mine");
        Assert.Equal((1, 1, 3, 1), (Count("Steam"), Count("carpma_metal_2"), Count("Mine"), Count("Metal_Cracking")));

        // Replays in the same test. Collisions with two contact points each count once, so health
        // is 70 and oxygen is 90, and only one more Mine sound plays (3 + 1).
        Do("play", "wait 50");
        foreach (var tag in new[] { "mine", "oxygenTank" })
        {
            var contact = new ContactPoint { otherCollider = new GameObject(tag) { tag = tag }.AddComponent<Collider>() };
            GameObject.Find("Submarine").SendMessage("OnCollisionEnter", new Collision { contacts = new[] { contact, contact } });
        }
        Assert.Contains("health 70, oxygen 90,", Do("wait 0.02"));
        Assert.Equal((2, 4), (Count("Steam"), Count("Mine")));
    }

    [Fact]
    public void AmbienceLoopsAndWhalesCall()
    {
        Do("play");
        Assert.Single(Regex.Matches(output.ToString(), "sound underwater_sound looped"));
        Do("wait 14.9");
        Assert.Equal(0, Count("Whale_sound"));
        Do("wait 15");
        Assert.Equal(1, Count("Whale_sound"));
        Do("wait 15");
        Assert.Equal(1, Count("Whale_sound"));
        Do("wait 44");
        // The range accepts either two or three whale calls.
        Assert.InRange(Count("Whale_sound"), 2, 3);
    }

    [Fact]
    public void EnteringASetChainsADifferentOne()
    {
        Do("play");
        var maps = GameObject.Find("ActiveMapsContainer").transform;
        Assert.Equal((1, 0f), (maps.childCount, maps.GetChild(0).position.x));
        for (int i = 1; i <= 20; i++)
        {
            Do("enter");
            var mapSet = maps.GetChild(i).gameObject;
            // Each enter adds a different MapSet clone 500 units further along x and empties the
            // set before it.
            Assert.Equal((i + 1, 500f * i, true), (maps.childCount, mapSet.transform.position.x, mapSet.activeSelf));
            Assert.Matches(@"^MapSet\d\(Clone\)$", mapSet.name);
            Assert.NotEqual(maps.GetChild(i - 1).gameObject.name, mapSet.name);
            Assert.Equal(0, maps.GetChild(i - 1).childCount);
        }
        Assert.Contains("currentMapSet: " + maps.GetChild(19).gameObject.name + " - (9500.0, 0.0, 0.0)", output.ToString());
    }

    [Fact]
    public void TerrainDamageWaitsTwoSecondsAndOxygenIsCapped()
    {
        // A second terrain hit within 1.9 seconds is ignored. One at 2.0 seconds counts.
        Do("play", "hit Terrain", "wait 1.9", "hit Terrain");
        Assert.Equal(1, Count("carpma_metal_2"));
        Do("wait 0.1", "hit Terrain");
        Assert.Equal(2, Count("carpma_metal_2"));

        // About 98.8 + 20 is capped at 100.
        Assert.Contains("oxygen 100,", Do("hit oxygenTank", "wait 0.02"));
    }

    [Fact]
    public void SuffocationDrainsHealthAndDrowningSoundWaitsFourSeconds()
    {
        // At 167 seconds oxygen would be 100 - 100.2, so it is held at 0. Health slips to about
        // 99.1 and then loses 60 to the two mines, leaving 39.
        Assert.Contains("health 39, oxygen 0,", Do("play", "wait 167", "hit mine", "hit mine", "wait 0.02"));
        // 3 a second lost, 0.4 regained
        Assert.Contains("health 34,", Do("wait 2"));

        // Steps until the first drowning sound plays. The next one must not come within 3.96
        // seconds but must come by about 4.06 seconds.
        while (Count("Drowning_sound_effect") == 0)
            Do("wait 0.02");
        Do("wait 3.96");
        Assert.Equal(1, Count("Drowning_sound_effect"));
        Do("wait 0.1");
        Assert.Equal(2, Count("Drowning_sound_effect"));
    }

    [Theory]
    [InlineData("mine")]
    [InlineData("Terrain")]
    public void DeathStopsEverythingAndLoadsGameOver(string lastHit)
    {
        // Three mines leave 10 health, so the last hit of either kind kills.
        Do("play", "hit mine", "hit mine", "hit mine", "hit " + lastHit);
        Assert.Equal(1, Count("Defeat"));
        var score = Settings.settings.currentScore;
        Assert.StartsWith("Game: health 0,", Do("key UpArrow 1"));
        Assert.Equal((0f, score), (Submarine.position.x, Settings.settings.currentScore));
        // GameOver loads between 0.38 and 0.40 seconds after death.
        Assert.StartsWith("Game:", Do("wait 0.38"));
        Assert.Equal("GameOver", Do("wait 0.02"));
    }
}
