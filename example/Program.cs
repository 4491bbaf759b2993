// The start: does the engine's part for the play scene. It builds the scene's objects and wires the
// scripts' public fields as the scene file would, runs frames of 1/30 s, turns typed lines into
// touches, contacts and time, and prints what the screen shows after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Run returns exactly this string for a line it does not accept, so callers can tell a
    /// rejected line by comparing with it.
    /// </summary>
    public const string Usage = "type one of: hold N | hit NAME | ball X | wait S | click NAME";
    // The fail panel's buttons; each calls logic's NAMEButton.
    public static readonly string[] Buttons = { "retry", "leader", "home", "face", "tweet" };
    /// <summary>
    /// Show lists the names here whose object is active in the hierarchy, in this order; because
    /// that follows parents, the buttons and newBestImg appear only while faildCA is shown.
    /// </summary>
    static readonly string[] Overlays = { "playCA", "startTxt", "goaltxt", "posttxt", "nettxt", "PowerBall", "indicatorball", "indicatorline", "coin", "faildCA", "newBestImg", "retry", "leader", "home", "face", "tweet" };
    // The play scene's objects by name, as last built.
    public static Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    static void Main()
    {
        Start();
        Console.WriteLine(Usage);
        Console.WriteLine(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    // Loads the play scene with nothing kept from before, and runs its first frame.
    public static void Start()
    {
        // Clearing kept too means nothing a former run kept with DontDestroyOnLoad survives, so
        // every call starts from the same empty scene.
        Engine.scene.Clear();
        Engine.kept.Clear();
        Engine.levels["play"] = Play;
        Engine.Load("play");
        Engine.Frame();
    }

    public static string Run(string line)
    {
        // At most two parts, trimmed: "wait 0.5" gives "wait" and "0.5", and a bare "hold" leaves
        // arg empty, which no case accepts.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        string arg = words.Length == 2 ? words[1] : "";
        // Invariant culture, so "0.1" parses the same under any locale.
        bool isNumber = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        // Kept to see afterwards whether this line's frames built a new play scene, which replaces
        // this entry.
        GameObject camera = objects["Main Camera"];
        switch (words.FirstOrDefault())
        {
            // N held frames then one release frame, N + 1 frames in all; "hold 0" is the release
            // alone.
            case "hold" when int.TryParse(arg, out int frames) && frames >= 0:
                Input.held = true;
                Frames(frames);
                Input.held = false;
                Input.up = true;
                Engine.Frame();
                Input.up = false;
                break;
            // A trigger reaches the ball as OnTriggerEnter with its collider, a solid one as
            // OnCollisionEnter with a Collision naming it; a hidden or destroyed target gets
            // nothing sent, but the frame still runs.
            case "hit" when objects.TryGetValue(arg, out GameObject target) && target.GetComponent<Collider>() is Collider collider:
                if (target && target.activeInHierarchy && collider.isTrigger)
                {
                    objects["ball"].SendMessage("OnTriggerEnter", collider);
                }
                else if (target && target.activeInHierarchy)
                {
                    objects["ball"].SendMessage("OnCollisionEnter", new Collision { gameObject = target });
                }
                Engine.Frame();
                break;
            // Moves only x, then one frame runs so the scripts see the new place.
            case "ball" when isNumber:
                Transform ball = objects["ball"].transform;
                ball.position = new Vector3(number, ball.position.y, ball.position.z);
                Engine.Frame();
                break;
            // Seconds become rounded frames of 1/30 s: wait 0.1 is 3 frames, wait 6 is 180, wait
            // 6.1 is 183.
            case "wait" when isNumber && number >= 0:
                Frames((int)Math.Round(number * 30));
                break;
            // A name outside Buttons becomes the GUI.tapped label for one frame, so an OnGUI
            // button with that text returns true; a fail-panel button sends NAMEButton to the
            // camera only while it is active in the hierarchy.
            case "click" when arg != "":
                if (!Buttons.Contains(arg))
                {
                    GUI.tapped = arg;
                }
                else if (objects[arg] && objects[arg].activeInHierarchy)
                {
                    objects["Main Camera"].SendMessage(arg + "Button");
                }
                Engine.Frame();
                GUI.tapped = null;
                break;
            default:
                return Usage;
        }
        // Loading a level with no builder leaves the old, destroyed camera in this entry, so no
        // extra frame runs and Show reports an empty scene.
        if (objects["Main Camera"] != camera)
        {
            // A play scene loaded by this line is first drawn after its first frame.
            Engine.Frame();
        }
        return Show();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    public static string Show()
    {
        string music = GameObject.Find("music") ? "on" : "off";
        if (!objects["Main Camera"])
        {
            return "empty scene | music " + music;
        }
        logic game = objects["Main Camera"].GetComponent<logic>();
        string failPanel = game.faildCA.activeInHierarchy ? $" | fail panel score {game.scoretxt.text} best {game.besttxt.text}" : "";
        Vector3 at = objects["ball"].transform.position;
        Vector3 speed = objects["ball"].GetComponent<Rigidbody>().velocity;
        return $"score {game.counterTxt.text} coins {game.moneyTxt.text} energy {PlayerPrefs.GetInt("energy", 0)}"
            + $" | shown: {string.Join(" ", Overlays.Where(name => objects[name].activeInHierarchy))}{failPanel}"
            + $" | ball ({Number(at.x)}, {Number(at.y)}) v ({Number(speed.x)}, {Number(speed.y)})"
            + $" | keeper {Number(game.keeper.transform.position.x)} coin y {Number(game.coin.transform.position.y)} | music {music}";
    }

    static string Number(float value)
    {
        // Up to three decimals, trailing zeros dropped, dot as separator: -1.315 prints "-1.315",
        // 2.0 prints "2".
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Any earlier entry of this name is overwritten, which is how a reloaded scene's objects
    /// replace the old ones; shown false also hides every child through activeInHierarchy.
    /// </summary>
    static GameObject Add(string name, GameObject parent = null, bool shown = true)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.SetActive(shown);
        objects[name] = g;
        return g;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Add(name, parent).AddComponent<T>();
    }

    static GameObject Contact(string name, bool trigger)
    {
        GameObject g = Add(name);
        g.AddComponent<Collider>().isTrigger = trigger;
        return g;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    // The play scene as the engine loads it.
    static void Play()
    {
        // Taken out of the scene list so Find, the frame loop and Load never see it, while the
        // object stays reachable through the MusicPlayer's field.
        GameObject musicPrefab = new GameObject("music") { tag = "MM" };
        Engine.scene.Remove(musicPrefab);

        GameObject camera = Add("Main Camera");
        logic game = camera.AddComponent<logic>();
        camera.AddComponent<energy>();
        camera.AddComponent<MusicPlayer>().musicPrefab = musicPrefab.transform;

        GameObject ball = Add("ball");
        ball.transform.position = new Vector3(-1.95f, -1.315f, 0f);
        ball.AddComponent<Rigidbody>();
        ballScript shot = ball.AddComponent<ballScript>();
        // The player's Animator starts disabled with the one event kick; once a script enables it,
        // its step goes back to 0 and the frame loop sends kick once to the player, where
        // playerAnim pushes the ball.
        shot.player = Add("player");
        Animator kick = shot.player.AddComponent<Animator>();
        kick.enabled = false;
        kick.clip.Add("kick");
        shot.player.AddComponent<playerAnim>().ball = ball;

        game.ball = ball;
        game.keeper = Add("keeper");
        keeperAnim1 poses = game.keeper.AddComponent<keeperAnim1>();
        poses.var3 = Add("var3", game.keeper);
        poses.var4 = Add("var4", game.keeper, false);
        poses.var5 = Add("var5", game.keeper, false);
        poses.var6 = Add("var6", game.keeper, false);
        // Enabled from the start, so the frame loop sends pos3, pos4, pos5 and pos6 to the keeper
        // on the first four frames, then nothing more.
        game.keeper.AddComponent<Animator>().clip.AddRange(new[] { "pos3", "pos4", "pos5", "pos6" });
        Contact("keeperfront", true);
        Contact("keeperback", true);
        Contact("floor", false);
        Contact("poll", false);
        Contact("net", true);
        game.coin = shot.coin = Contact("coin", true);
        game.coin.transform.position = new Vector3(1.5f, 0f, 0f);

        game.click = Clip("click");
        game.money = Clip("money");
        shot.bounce = Clip("bounce");
        shot.poll = Clip("poll");
        shot.success = Clip("success");

        game.playCA = Add("playCA");
        game.counterTxt = Add<Text>("counterTxt", game.playCA);
        game.moneyTxt = Add<Text>("moneyTxt", game.playCA);
        game.coinUp = Add<Image>("coinUp", game.playCA);
        shot.startTxt = Add("startTxt", game.playCA);
        shot.goaltxt = Add("goaltxt", game.playCA, false);
        shot.posttxt = Add("posttxt", game.playCA, false);
        shot.nettxt = Add("nettxt", game.playCA, false);
        shot.PowerBall = Add("PowerBall", game.playCA, false);
        shot.indicatorball = Add("indicatorball", null, false);
        shot.indicatorline = Add("indicatorline", null, false);

        // Hidden at the start; the buttons are its children, so they count as shown, and click
        // reaches them, only while it is shown.
        game.faildCA = Add("faildCA", null, false);
        game.DarkBackground = Add<Image>("DarkBackground", game.faildCA);
        game.scoretxt = Add<Text>("scoretxt", game.faildCA);
        game.besttxt = Add<Text>("besttxt", game.faildCA);
        game.newBestImg = Add("newBestImg", game.faildCA, false);
        foreach (string button in Buttons)
        {
            Add(button, game.faildCA);
        }
        game.retryBton = objects["retry"];

        // The bridge shares this object with JSUseExample, so the PlayerConnectd message it sends
        // back reaches that script.
        GameObject services = Add("PlayServices");
        services.AddComponent<JSUseExample>();
        services.AddComponent<PlayServicesBridge>();
    }
}
