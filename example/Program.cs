/*
 * Runs the game's behaviours without Unity: Start gives each of three scene names a builder that
 * creates, by name, the objects scene files would hold, and loads the first. Main then passes each
 * input line to Do, which turns it into frames, key presses, collisions, trigger entries or menu
 * changes and ends with Status. A command works only in the scene that built the objects it looks
 * up with GameObject.Find; elsewhere it is reported as not understood.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's host part: builds the objects that the game's scenes would hold, then runs one
/// command a line from standard input at 50 frames a second, feeding keys and the collisions that
/// a physics engine would report, and prints the state after each.
/// </summary>
public static class Host
{
    /// <summary>
    /// One frame lasts 0.02 s, so 50 frames make a second of game time; Frames uses the same length
    /// to turn seconds into frames.
    /// </summary>
    const float FrameLength = 0.02f;

    static void Main()
    {
        Start();
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Do(line));
    }

    public static void Start()
    {
        // With the invariant culture, float.Parse reads command numbers with a dot and Status
        // prints them the same way on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The mixer is assigned after AddComponent, which in this engine has already run the
        // Settings Awake, so the mixer is only there from Start on.
        SceneManager.scenes["Start"] = () => new GameObject("Settings").AddComponent<Settings>().masterMixer = new AudioMixer();
        SceneManager.scenes["MainMenu"] = BuildMenu;
        SceneManager.scenes["Game"] = BuildGame;
        Load("Start");
    }

    static void BuildMenu()
    {
        Ui<Slider>("music").gameObject.AddComponent<SetSliderMusicVol>();
        Ui<Slider>("sfx").gameObject.AddComponent<SetSliderSFXVol>();
        Ui<Toggle>("extraLight").gameObject.AddComponent<SetToggleFOV>();
        Ui<UiFunctionCall>("UiFunctionCall");
    }

    static void BuildGame()
    {
        var pool = new GameObject("MapPool");
        for (int i = 1; i <= 3; i++)
        {
            // Each map set starts inactive with a collider child tagged enterTrigger, the tag that
            // EnterTrigger looks for.
            var mapSet = Child("MapSet" + i, pool, "mapSet");
            Child("EnterTrigger", mapSet, "enterTrigger").AddComponent<Collider>();
            mapSet.SetActive(false);
        }
        Child("Scenery", pool, "scenery");
        new GameObject("ActiveMapsContainer");

        var submarine = new GameObject("Submarine");
        submarine.transform.rotation = Quaternion.Euler(0, 0, 90);
        submarine.AddComponent<Rigidbody>();
        submarine.AddComponent<AudioSource>();
        var game = submarine.AddComponent<Submarine>();
        // AddComponent already ran the Submarine's Awake, so these labels, images and the pause
        // menu are set only in time for its Start in the frame after the build.
        game.lblHealthValue = Ui<Text>("HealthValue");
        game.lblOxygenValue = Ui<Text>("OxygenValue");
        game.lblSonarValue = Ui<Text>("SonarValue");
        game.lblCircleSonarValue = Ui<Text>("CircleSonarValue");
        game.imgHealthCircle = Ui<Image>("HealthCircle");
        game.imgOxygenCircle = Ui<Image>("OxygenCircle");
        game.imgSonarCircle = Ui<Image>("SonarCircle");
        game.pauseMenu = new GameObject("PauseMenu");
        game.pauseMenu.SetActive(false);
        submarine.AddComponent<SubmarineAudio>();
        submarine.AddComponent<MapController>();
    }

    /// <summary>
    /// Each UI element is a root object of its own, found later by name and destroyed with the rest
    /// of the scene on the next load.
    /// </summary>
    static T Ui<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static GameObject Child(string name, GameObject parent, string tag)
    {
        var child = new GameObject(name) { tag = tag };
        child.transform.parent = parent.transform;
        return child;
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // This one frame runs Start and the first Update of the new behaviours before the next
        // status line.
        Run(1);
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(FrameLength);
    }

    /// <summary>
    /// Seconds become whole frames, rounded: "0.5" gives 25 and "2" gives 100; a bad number throws
    /// and is reported as not understood.
    /// </summary>
    static int Frames(string seconds) => (int)Math.Round(float.Parse(seconds) / FrameLength);

    /// <summary>Runs one command and returns the state line.</summary>
    public static string Do(string line)
    {
        // An empty line leaves no words, so words[0] throws and the line is reported as not
        // understood, as are an unknown command and a missing argument.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            var submarine = GameObject.Find("Submarine");
            switch (words[0])
            {
                case "wait":
                    Run(Frames(words[1]));
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(words[1]);
                    Input.Hold(key);
                    // GetKeyDown holds for the first frame and GetKey until Release; at least one
                    // frame runs even when the time rounds to zero, as in "key UpArrow 0".
                    Run(Math.Max(1, Frames(words[2])));
                    Input.Release(key);
                    break;
                case "hit":
                    // The other object is a new root named and tagged after the word and stays
                    // until the next scene load; without a Submarine the send throws.
                    var other = new GameObject(words[1]) { tag = words[1] }.AddComponent<Collider>();
                    submarine.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { otherCollider = other } } });
                    break;
                case "enter":
                    submarine.SendMessage("OnTriggerEnter", EnterTrigger());
                    break;
                case "music":
                case "sfx":
                    float volume = float.Parse(words[1]);
                    GameObject.Find(words[0]).GetComponent<Slider>().value = volume;
                    GameObject.Find("UiFunctionCall").SendMessage(words[0] == "music" ? "SetMusicLevel" : "SetSfxLevel", volume);
                    break;
                case "play":
                    Load("Game");
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException))
        {
            // The reflective calls into behaviours wrap their errors as TargetInvocationException,
            // so the filter lets those end the program rather than pass as bad input.
            return "not understood: " + line;
        }
        return Status();
    }

    static Collider EnterTrigger()
    {
        // Searches two levels, the maps and their direct children, and returns the first collider
        // tagged enterTrigger in child order, active or not; null reaches OnTriggerEnter when none
        // exists.
        var maps = GameObject.Find("ActiveMapsContainer").transform;
        for (int i = 0; i < maps.childCount; i++)
            for (int j = 0; j < maps.GetChild(i).childCount; j++)
                if (maps.GetChild(i).GetChild(j).gameObject.tag == "enterTrigger")
                    return maps.GetChild(i).GetChild(j).GetComponent<Collider>();
        return null;
    }

    static string Status()
    {
        // The objects found choose the format: the HUD when a Submarine exists, else the menu
        // controls, else the scene name alone.
        var game = GameObject.Find("Submarine")?.GetComponent<Submarine>();
        if (game != null)
            return $"{SceneManager.activeScene}: health {game.lblHealthValue.text}, oxygen {game.lblOxygenValue.text}, sonar {game.lblSonarValue.text}, count {game.lblCircleSonarValue.text}, at {game.transform.position}, paused {game.gamePaused}";
        var music = GameObject.Find("music")?.GetComponent<Slider>();
        if (music != null)
            return $"{SceneManager.activeScene}: music {music.value}, sfx {GameObject.Find("sfx").GetComponent<Slider>().value}, extraLight {GameObject.Find("extraLight").GetComponent<Toggle>().isOn}";
        return SceneManager.activeScene;
    }
}
