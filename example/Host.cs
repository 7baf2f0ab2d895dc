// The host's part that the Unity engine plays for the game's scripts: it builds the scene in code,
// fills the fields that the inspector sets, runs Awake and Start, then frames, the joystick, button
// presses and triggers, as typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene, the joystick axes and PlayerPrefs are static, so only one Host works at a time.
/// Building a Host wipes the scene and the axes but keeps PlayerPrefs.
/// </summary>
public class Host
{
    /// <summary>
    /// Both scripts sit on the object named GameManager, so "call GameManager X" reaches both. "set
    /// GameManager f v" takes GameManager's field f if it has one, otherwise PlayerController's.
    /// </summary>
    public readonly PlayerController player;
    public readonly GameManager gameManager;

    public Host()
    {
        // Destroying an earlier Host's objects makes Find, tag searches and the managers' lazily
        // found Instance see only this scene. Clearing the axes stops an old joystick position
        // from steering the new player.
        SceneManager.UnloadScene();
        Input.axes.Clear();
        // Every frame lasts 1/60 s.
        Time.deltaTime = 1f / 60;
        var manager = Make("GameManager");
        gameManager = manager.AddComponent<GameManager>();
        player = manager.AddComponent<PlayerController>();
        // Build runs before Awake, so every field and named object exists when the scripts first
        // run. Every object gets Awake before any object gets Start.
        Build(player);
        SendToAll("Awake");
        SendToAll("Start");
    }

    // Sends the message to each active object, skipping those that an earlier script destroyed or hid.
    static void SendToAll(string message)
    {
        // The array is one snapshot in creation order. The GameManager object, and on it
        // GameManager before PlayerController, is called first, and objects made during a pass
        // wait for the next call.
        foreach (var gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (gameObject != null && gameObject.activeInHierarchy)
                gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The offset is added to the parent's world position without being turned by the parent's
    /// rotation. SetParent comes first so the position setter stores it relative to the parent:
    /// Laser0 at (-2, 0, 1) under the body at (0, 50, 0) lands at (-2, 50, 1).
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.SetParent(parent);
        gameObject.transform.position = (parent == null ? Vector3.zero : parent.position) + new Vector3(x, y, z);
        // Activity is set last, so an inactive object is still named, tagged and placed. Find and
        // FindObjectsOfType skip it until it is switched on.
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// A plain Collider goes on first, so an "enter" or "exit" command can name this object as the
    /// other collider.
    /// </summary>
    static T Make<T>(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged") where T : Component, new()
    {
        var gameObject = Make(name, x, y, z, tag: tag);
        gameObject.AddComponent<Collider>();
        return gameObject.AddComponent<T>();
    }

    static void Build(PlayerController pc)
    {
        pc.animalType = PlayerController.AnimalType.BIRD;
        // The body starts 50 up, matching HeightOverTheEarth. Its CapsuleCollider is what
        // GetComponent<Collider> returns for "enter ground Player".
        pc.player = Make("Player", 0, 50, 0, tag: "Player");
        pc.player.AddComponent<Rigidbody>();
        pc.player.AddComponent<CapsuleCollider>();
        var body = pc.player.transform;
        // Four inactive models, each holding one clip per AnimType name, so clip lookups by enum
        // name find a state.
        pc.playerMeshs = Enumerable.Range(0, 4).Select(i =>
        {
            var model = Make("Model" + i, parent: body, active: false);
            var animation = model.AddComponent<Animation>();
            foreach (var clip in Enum.GetNames(typeof(PlayerController.AnimType))) animation.AddClip(clip);
            return model;
        }).ToArray();
        pc.AvailableLasers = Enumerable.Range(0, 8).Select(i => Make("AvailableLaser" + i, parent: body, active: false)).ToArray();
        pc.Laser = new[] { Make("Laser0", -2, 0, 1, body, active: false), Make("Laser1", 2, 0, 1, body, active: false) };
        // trForward, 3 units ahead, carries the trigger script that "enter trForward X" feeds to
        // put X in front of the player.
        pc.trForward = Make("trForward", 0, 0, 3, body).transform;
        pc.trForward.gameObject.AddComponent<PlayerTriggerCollider>();
        pc.trForward.gameObject.AddComponent<Collider>();
        pc.trCenter = Make("trCenter", parent: body).transform;
        pc.dv = Make("dv", 0, 0, 2, body).transform;
        pc.AimingDummy = Make("AimingDummy", 0, 0, 100, body).transform;
        pc.BeamSource = Make("BeamSource", 0, -1, 0, body).transform;
        pc.KidnappBeam = Make("KidnappBeam", 0, -10, 0, body, active: false);
        pc.CameraPositions = new[] { Make("CameraPosition0", 0, 5, -15, body).transform, Make("CameraPosition1", 0, 20, -5, body).transform };
        Make("DragonTr", parent: body);
        // The camera is not a child of the body. It starts at (0, 55, -15), which is
        // CameraPosition0's world position with the body at (0, 50, 0).
        pc.CameraTransf = Make("Camera", 0, 55, -15).transform;
        pc.HeightOverTheEarth = 50;

        pc.barHealth = Make("BarHealth").AddComponent<Bar>();
        pc.barEnergy = Make("BarEnergy").AddComponent<Bar>();
        pc.barFood = Make("BarFood").AddComponent<Bar>();
        pc.barOO = Make("BarOO").AddComponent<Bar>();
        pc.counterXP = Make("counterXP").AddComponent<Text>();
        pc.counterXP1 = Make("counterXP1").AddComponent<Text>();
        pc.counterLEVEL = Make("counterLEVEL").AddComponent<Text>();
        pc.winXP = Make("winXP").AddComponent<Text>();
        pc.evolveXP = Make("evolveXP").AddComponent<Text>();
        Make("TextHealthPercent").AddComponent<Text>();
        Make("TextEnergyPercent").AddComponent<Text>();
        pc.swimBtn = Make("swimBtn");
        pc.jumpBtn = Make("jumpBtn");
        pc.flyBtn = Make("flyBtn");
        pc.eatBtn = Make("eatBtn");
        pc.btnUp = Make("btnUp");
        pc.AtakaGRND = Make("AtakaGRND");
        pc.AtakaFire = Make("AtakaFire");
        pc.ShootButton = Make("ShootButton").AddComponent<Button>();
        pc.FadeRed = Make("FadeRed");
        pc.FadeRedOO = Make("FadeRedOO");
        // Each fader gets the FadeRed script and the GUITexture whose alpha that script lowers
        // every Update.
        foreach (var fader in new[] { pc.FadeRed, pc.FadeRedOO })
        {
            fader.AddComponent<FadeRed>();
            fader.AddComponent<GUITexture>();
        }
        pc.ground = Make<Ground>("ground");
        pc.FireBall = Make("FireBall", active: false);
        Make("Cap").AddComponent<EnemyTrig>();
        Make("SingleJoyBack").AddComponent<GUITexture>();
        Make("TUTOR1");
        Make("GameMenu");
        Make("LANRIDORFlurry").AddComponent<LANRIDORFlurry>();
        // AudioSource.Play prints "sound: " and the object name, which is how a played sound shows
        // in the output.
        foreach (var sound in new[] { "soundPlayerDamage", "soundWin", "soundPlayerAttack", "soundPunch", "soundEat" })
            Make(sound).AddComponent<AudioSource>();

        // The first helicopter is ahead but out of range; the second is ahead within range, and the
        // first car within range on the right.
        Make("EnemiesManager").AddComponent<EnemiesManager>();
        Make<BotHeli>("BotHeli1", 0, 55, 300, "Heli");
        Make<BotHeli>("BotHeli2", 0, 55, 60, "Heli");
        Make("Traffic").AddComponent<Traffic>();
        Make<BotCar>("BotCar1", 60, 40, 0, "Car");
        Make<BotCar>("BotCar2", -300, 40, 0, "Car");
        Make<Building>("Building", -40, 20, 40, "Building");
        // The food sits one unit beyond trForward and has a Collider, so it can be entered into
        // that trigger.
        Make("BotFish", 0, 50, 4, tag: "food").AddComponent<Collider>();
        Make("car1").AddComponent<CarController>();
        // Route points gPoint1 to gPoint3 sit at x = 100, 200 and 300, each with its id. Points p1
        // to p3 sit 10 units further along z.
        for (int id = 1; id <= 3; id++)
        {
            Make<gPoint>("gPoint" + id, 100 * id, 0, 0).id = id;
            Make("p" + id, 100 * id, 0, 10);
        }
        Make("ADSManager").AddComponent<ADSManager>();
    }

    /// <summary>
    /// One frame is Update to every active object, then LateUpdate to every one. No physics step
    /// runs.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            SendToAll("Update");
            SendToAll("LateUpdate");
        }
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so commands cannot reach them. Command prints the
    /// thrown ArgumentException.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object " + name);

    public void Command(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "axis" when w.Length == 3:
                    // Invariant culture makes "0.5" parse the same in every locale. The axes keep
                    // these values until the next axis command.
                    Input.axes["Horizontal"] = float.Parse(w[1], CultureInfo.InvariantCulture);
                    Input.axes["Vertical"] = float.Parse(w[2], CultureInfo.InvariantCulture);
                    break;
                case "frames" when w.Length == 2:
                    Frames(int.Parse(w[1]));
                    break;
                case "call" when w.Length >= 3:
                    // A fourth word of true or false becomes a bool, any other word stays a
                    // string, and no fourth word gives null. So "PlayerSetFly true" passes true,
                    // while "5" passes the string "5".
                    object arg = w.Length < 4 ? null : bool.TryParse(w[3], out var flag) ? flag : w[3];
                    Find(w[1]).SendMessage(w[2], arg);
                    break;
                case "enter" when w.Length == 3:
                case "exit" when w.Length == 3:
                    // "enter trForward BotFish" sends OnTriggerEnter to trForward's scripts with
                    // BotFish's collider, as if BotFish had moved into that trigger.
                    var collider = Find(w[2]).GetComponent<Collider>() ?? throw new ArgumentException(w[2] + " has no collider");
                    Find(w[1]).SendMessage(w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", collider);
                    break;
                case "set" when w.Length == 4:
                    // Only public fields are searched, not properties. Enums parse by member name,
                    // as in "animalType FISH"; other types go through Convert, so "healthCurrent
                    // 30" stores the int 30.
                    var target = Find(w[1]).GetComponents<Component>().FirstOrDefault(c => c.GetType().GetField(w[2]) != null)
                        ?? throw new ArgumentException(w[1] + " has no field " + w[2]);
                    var field = target.GetType().GetField(w[2]);
                    field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, w[3])
                        : Convert.ChangeType(w[3], field.FieldType, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }

    void Show()
    {
        var body = player.player.transform;
        var info = gameManager.playerInfo;
        Console.WriteLine($"position {body.position} rotation {body.rotation.eulerAngles} velocity {player.player.GetComponent<Rigidbody>().velocity}");
        Console.WriteLine($"health {player.healthCurrent}/{player.healthMax} energy {player.energyCurrent}/{player.energyMax} food {player.foodCurrent}/{player.foodMax} air {player.airCurrent}/100");
        Console.WriteLine($"XP {info.XP} PLEVEL {info.PLEVEL} LevelCurrent {info.LevelCurrent} gameState {gameManager.gameState}");
        for (int i = 0; i < 2; i++)
        {
            var laser = player.Laser[i];
            Console.WriteLine($"laser {i} {(laser.activeSelf ? "on" : "off")} at {laser.transform.position} facing {laser.transform.forward}");
        }
        Console.WriteLine($"beam {(player.KidnappBeam.activeSelf ? "on" : "off")} camera {player.CameraTransf.position}");
        var car = GameObject.Find("car1").GetComponent<CarController>();
        Console.WriteLine($"car1 botPoint {car.botPoint} botPT {car.botPT}");
    }
}
