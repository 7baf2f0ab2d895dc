/*
 * Drives the game through Host in the same way as the example's command loop. Each test starts a
 * fresh scene on its own temporary PlayerPrefs file, feeds typed commands, and then checks script
 * fields, which objects are active, and printed output. Run captures what the commands print, so
 * tests can count sounds, ads, analytics events and errors. Frame counts read as game time: 60
 * frames is one second.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene and PlayerPrefs are static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // A new scene on its own PlayerPrefs file, with these KEY=VALUE pairs saved before it loads.
    static Host Start(params string[] prefs)
    {
        // A fresh file name per test keeps values saved by other tests or earlier runs out of this
        // one. The pairs are written before the Host is built, so the scripts' Awake and Start can
        // read them.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        foreach (var pair in prefs.Select(p => p.Split('=')))
            PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
        return new Host();
    }

    static string Run(Host host, params string[] commands)
    {
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { foreach (var command in commands) host.Command(command); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }

    /// <summary>
    /// Only active objects are found, so a missing or hidden one makes this throw a
    /// NullReferenceException.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void StartSwitchesOnTheSelectedModelAndLoadsUpgradesAndSavedData()
    {
        var host = Start("selectedhelicopter=2", "upgrade_2_0=3", "upgrade_2_2=4", "upgrade_2_3=4", "XP=700", "PFOOD=60");
        var pc = host.player;
        Assert.Equal(new[] { false, false, true, false }, pc.playerMeshs.Select(m => m.activeSelf));
        Assert.Equal(new[] { 2, 6 }, Enumerable.Range(0, 8).Where(i => pc.AvailableLasers[i].activeSelf));
        Assert.Equal((80, 80, 90, 90, 2), (pc.healthMax, pc.healthCurrent, pc.energyMax, pc.energyCurrent, pc.Regeneration));
        Assert.Equal((700, 60), (host.gameManager.playerInfo.XP, pc.foodCurrent));
        Assert.NotNull(GameObject.Find("TUTOR1"));
        // Unloading the scene touches neither PlayerPrefs nor static fields, so the second start
        // is expected to hide TUTOR1 because of what the first one left.
        new Host();
        Assert.Null(GameObject.Find("TUTOR1"));
    }

    [Fact]
    public void JoystickTurnsTiltsClimbsAndDescendsAndFlightGoesForward()
    {
        var host = Start();
        var body = host.player.player.transform;
        // Half a second of full right stick. The 60 to 70 degree window fits 2.2 degrees a frame
        // (30 × 2.2 = 66), the rate the kidnapping test pins. The checks also expect a negative
        // roll, between 300 and 360.
        Run(host, "axis 1 0", "frames 30");
        Assert.InRange(body.rotation.eulerAngles.y, 60, 70);
        Assert.InRange(body.rotation.eulerAngles.z, 300, 359.9f);
        Assert.InRange(GameObject.Find("DragonTr").transform.rotation.eulerAngles.z, 300, 359.9f);
        Run(host, "axis 0 1", "frames 60");
        Assert.True(body.position.y > 55);
        // Ten seconds of down stick must end at MinFlightHeight to three decimals, so the descent
        // stops there.
        Run(host, "axis 0 -1", "frames 600", "axis 0 0", "frames 1");
        Assert.Equal(host.player.MinFlightHeight, body.position.y, 3);
        host.Command("call GameManager PlayerSetFly true");
        var before = body.position;
        host.Command("frames 60");
        // In one second of flight the body must move more than one unit along its own forward
        // while keeping its height.
        Assert.True(Vector3.Dot(body.position - before, body.forward) > 1);
        Assert.Equal(before.y, body.position.y, 3);
        host.Command("frames 600");
        var camera = host.player.CameraTransf.position;
        // The camera must then sit at HeightOverTheEarth (50) and, since sqrMagnitude > 1, more
        // than one unit from CameraPosition0.
        Assert.Equal(host.player.HeightOverTheEarth, camera.y, 1);
        Assert.True((camera - host.player.CameraPositions[0].position).sqrMagnitude > 1);
    }

    [Fact]
    public void StatsRegenerateDrainAndShowOnBarsAndCounters()
    {
        var host = Start("XP=30");
        var pc = host.player;
        // Starting from 30 health and 20 energy, 121 frames (just over two seconds) must add 1
        // health and 3 energy. The same time in flight adds only 1 energy.
        Run(host, "set GameManager healthCurrent 30", "set GameManager energyCurrent 20", "frames 121");
        Assert.Equal((31, 23), (pc.healthCurrent, pc.energyCurrent));
        Run(host, "call GameManager PlayerSetFly true", "frames 121");
        Assert.Equal(24, pc.energyCurrent);
        Assert.Equal((32, 24, 100), (pc.barHealth.pcur, pc.barEnergy.pcur, pc.barOO.pcur));
        // Bar scales x by pcur / pmax, so 24 / 50 = 0.48 shows the energy bar's maximum was set to
        // 50.
        Assert.Equal(24f / 50, pc.barEnergy.transform.localScale.x, 3);
        Assert.Equal(("30", "1"), (pc.counterXP.text, pc.counterLEVEL.text));
        Assert.Equal(0, Get<GUITexture>("SingleJoyBack").color.a);
        // Pushing the stick must show SingleJoyBack at alpha 0.1. Then 37 frames of forward flight
        // take energy from 24 to 22.
        Run(host, "axis 0 1", "frames 37");
        Assert.Equal(22, pc.energyCurrent);
        Assert.Equal(0.1f, Get<GUITexture>("SingleJoyBack").color.a);
    }

    [Fact]
    public void EnergyIsHeldToItsMaximumAtRestAndAGroundAnimalGainsIt()
    {
        var host = Start();
        // Energy above the maximum of 50 must be back at 50 within ten frames. A ground animal
        // gains 2 energy in the same time.
        Run(host, "set GameManager energyCurrent 70", "frames 10");
        Assert.Equal(50, host.player.energyCurrent);
        Run(host, "set GameManager animalType GROUNDANIMAL", "set GameManager energyCurrent 20", "frames 10");
        Assert.Equal(22, host.player.energyCurrent);
    }

    [Fact]
    public void WinningSavesTheBarsAndTheNextLevel()
    {
        var host = Start("XP=40");
        host.Command("set GameManager healthCurrent 45");
        // The extra frame after the win checks that the win is handled once, since soundWin must
        // print exactly once.
        var printed = Run(host, "frames 1", "set GameManager counterZebra 1", "frames 1", "frames 1");
        var info = host.gameManager.playerInfo;
        Assert.Equal(1, printed.Split("sound: soundWin").Length - 1);
        Assert.Null(GameObject.Find("GameMenu"));
        Assert.Equal(("40", "40"), (host.player.winXP.text, host.player.evolveXP.text));
        // GameManager.Win raises LevelCurrent from 1 to 2, and SavePlayerData writes it together
        // with PHEALTH, which holds the 45 health.
        Assert.Equal((GameManager.GameState.WIN, 45, 2), (host.gameManager.gameState, info.PHEALTH, info.LevelCurrent));
        Assert.Equal((2, 45), (PlayerPrefs.GetInt("LevelCurrent"), PlayerPrefs.GetInt("PHEALTH")));
    }

    [Fact]
    public void OnlyTheCurrentLevelsThresholdWins()
    {
        var host = Start("LevelCurrent=3");
        // At LevelCurrent 3, a count of 3 keeps PLAY and a count of 4 wins.
        Run(host, "set GameManager counterZebra 3", "frames 1");
        Assert.Equal(GameManager.GameState.PLAY, host.gameManager.gameState);
        Run(host, "set GameManager counterZebra 4", "frames 1");
        Assert.Equal(GameManager.GameState.WIN, host.gameManager.gameState);
    }

    [Fact]
    public void LosingResetsTheStatsAndReportsTheLoss()
    {
        var host = Start();
        var pc = host.player;
        // Zero health must report the loss and reset health, energy and food to 25. It must also
        // save 25, not 0, as PHEALTH.
        var printed = Run(host, "set GameManager healthCurrent 0", "frames 1");
        Assert.Contains("analytics event: User Lose", printed);
        Assert.Equal((25, 25, 25), (pc.healthCurrent, pc.energyCurrent, pc.foodCurrent));
        Assert.Equal(GameManager.GameState.LOSE, host.gameManager.gameState);
        Assert.Equal(25, PlayerPrefs.GetInt("PHEALTH"));
    }

    /// <summary>
    /// A dot product above 0.999 between unit vectors keeps each laser within about 2.6 degrees of
    /// the line from its own position to the target.
    /// </summary>
    static void AssertLasersFace(Host host, Transform target)
    {
        foreach (var laser in host.player.Laser)
        {
            Assert.True(laser.activeSelf);
            var toTarget = (target.position - laser.transform.position).normalized;
            Assert.True(Vector3.Dot(laser.transform.forward, toTarget) > 0.999f);
        }
    }

    [Fact]
    public void LasersFaceTheFirstHelicopterElseCarInRangeAndInViewElseTheDummy()
    {
        var host = Start();
        // BotHeli1 is 300 ahead and BotHeli2 60 ahead, and the lasers must pick the second. One
        // second of firing is expected to cost about 10 energy (50 down to 40 or 41).
        Run(host, "call GameManager BTN_Attack_Down", "frames 60");
        AssertLasersFace(host, GameObject.Find("BotHeli2").transform);
        Assert.InRange(host.player.energyCurrent, 40, 41);
        host.Command("call GameManager BTN_Attack_Up");
        Assert.All(host.player.Laser, laser => Assert.False(laser.activeSelf));

        // Damage(100) brings health to exactly 0. That destroys the helicopter and removes it from
        // HelicopterBots, leaving only the dummy to aim at.
        GameObject.Find("BotHeli2").GetComponent<BotHeli>().Damage(100);
        Run(host, "call GameManager BTN_Attack_Down", "frames 1");
        AssertLasersFace(host, host.player.AimingDummy);
        // 41 frames at 2.2 degrees turn the body about 90 degrees, to face +x, where BotCar1
        // stands at x = 60.
        Run(host, "call GameManager BTN_Attack_Up", "axis 1 0", "frames 41", "axis 0 0", "frames 300");
        Run(host, "call GameManager BTN_Attack_Down", "frames 1");
        AssertLasersFace(host, GameObject.Find("BotCar1").transform);

        // One energy is too little to keep firing. The kidnapping beam keeps the lasers off even
        // with 30 energy.
        Run(host, "set GameManager energyCurrent 1", "frames 1");
        Assert.All(host.player.Laser, laser => Assert.False(laser.activeSelf));
        Run(host, "set GameManager energyCurrent 30", "call GameManager BTN_StartKidnapping", "frames 1");
        Assert.All(host.player.Laser, laser => Assert.False(laser.activeSelf));
    }

    [Fact]
    public void MeleeAttackDestroysWhatIsInFront()
    {
        var host = Start();
        // With BotHeli2 in the trigger, one punch costs 4 energy (50 to 46). It deals at least 100
        // damage, since the helicopter is destroyed and only BotHeli1 stays listed.
        var printed = Run(host, "enter trForward BotHeli2", "call GameManager PlayerAttack");
        Assert.Equal(46, host.player.energyCurrent);
        Assert.Contains("sound: soundPunch", printed);
        Assert.Null(GameObject.Find("BotHeli2"));
        Assert.Single(EnemiesManager.Instance.HelicopterBots);
        // An immediate second punch leaves BotCar1 standing. After just over two seconds the next
        // punch destroys it, and Traffic keeps only BotCar2.
        Run(host, "enter trForward BotCar1", "call GameManager PlayerAttack");
        Assert.NotNull(GameObject.Find("BotCar1"));
        Run(host, "frames 121", "call GameManager PlayerAttack");
        Assert.Null(GameObject.Find("BotCar1"));
        Assert.Single(Traffic.Instance.Cars);
        // A punch needs more than 15 energy: with 15 the building stands, with 16 it is destroyed.
        Run(host, "frames 121", "enter trForward Building", "set GameManager energyCurrent 15", "call GameManager PlayerAttack");
        Assert.NotNull(GameObject.Find("Building"));
        Run(host, "set GameManager energyCurrent 16", "call GameManager PlayerAttack");
        Assert.Null(GameObject.Find("Building"));
    }

    [Fact]
    public void KidnappingBeamMovesTheCameraDisablesShootingAndSlowsTheSaucer()
    {
        var host = Start();
        var pc = host.player;
        host.Command("call GameManager BTN_StartKidnapping");
        Assert.True(pc.KidnappBeam.activeSelf);
        Assert.Same(pc.CameraPositions[1], pc.CurrentCameraPosition);
        Assert.False(pc.ShootButton.interactable);
        Run(host, "axis 1 0", "frames 10");
        // While the beam is on, turning runs at a fifth of the rate, so 10 frames give 2.2 × 10 /
        // 5 = 4.4 degrees. After the beam ends, 10 more frames add 22.
        Assert.Equal(2.2f * 10 / 5, pc.player.transform.rotation.eulerAngles.y, 1);
        host.Command("call GameManager BTN_FinishKidnapping");
        Assert.False(pc.KidnappBeam.activeSelf);
        Assert.Same(pc.CameraPositions[0], pc.CurrentCameraPosition);
        Assert.True(pc.ShootButton.interactable);
        host.Command("frames 10");
        Assert.Equal(2.2f * 10 / 5 + 2.2f * 10, pc.player.transform.rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void UpgradesAreBoughtWithXP()
    {
        var host = Start("XP=850");
        var pc = host.player;
        // 850 XP buys health for 500, leaving 350, and sets the maximum to 55, both saved and
        // shown as "55%". A second health buy with 350 XP changes nothing. Energy then costs 300,
        // leaving 50.
        host.Command("call GameManager BuyXP health");
        Assert.Equal((55, 55, 350), (pc.healthMax, pc.healthCurrent, host.gameManager.playerInfo.XP));
        Assert.Equal((55, "55%"), (PlayerPrefs.GetInt("healthMax"), Get<UnityEngine.UI.Text>("TextHealthPercent").text));
        host.Command("call GameManager BuyXP health");
        Assert.Equal(55, pc.healthMax);
        host.Command("call GameManager BuyXP energy");
        Assert.Equal((55, 50, "55%"), (pc.energyMax, host.gameManager.playerInfo.XP, Get<UnityEngine.UI.Text>("TextEnergyPercent").text));
        Assert.Equal("50", pc.evolveXP.text);
    }

    [Fact]
    public void UpgradesPast500CostMore()
    {
        // With both saved maxima at 505, energy costs 750 (1700 to 950) and health cannot be
        // bought with 950. Once the saved healthMax is set to 400, health costs 500, so the price
        // follows the saved value at the moment of purchase.
        var host = Start("XP=1700", "healthMax=505", "energyMax=505");
        host.Command("call GameManager BuyXP energy");
        Assert.Equal((55, 950), (host.player.energyMax, host.gameManager.playerInfo.XP));
        host.Command("call GameManager BuyXP health");
        Assert.Equal(950, host.gameManager.playerInfo.XP);
        PlayerPrefs.SetInt("healthMax", 400);
        host.Command("call GameManager BuyXP health");
        Assert.Equal(450, host.gameManager.playerInfo.XP);
    }

    [Fact]
    public void FoodInFrontIsEaten()
    {
        var host = Start();
        var pc = host.player;
        // Entering and then leaving the same object clears PlayerTriggerCollider, so nothing is in
        // front and the eat button stays off.
        Run(host, "enter trForward BotFish", "exit trForward BotFish", "call GameManager AnimalEvents");
        Assert.False(pc.eatBtn.activeSelf);
        Run(host, "enter trForward BotFish", "call GameManager AnimalEvents");
        Assert.True(pc.eatBtn.activeSelf);
        // Eating must give +8 energy, +10 food and 20 XP. The fish is destroyed at once, so the
        // trigger's remembered object compares equal to null and the button goes off although no
        // exit was sent.
        var printed = Run(host, "call GameManager PlayerFood", "call GameManager AnimalEvents");
        Assert.Equal((58, 110, 20, 1), (pc.energyCurrent, pc.foodCurrent, host.gameManager.playerInfo.XP, pc.counterFish));
        Assert.Contains("sound: soundEat", printed);
        Assert.Null(GameObject.Find("BotFish"));
        Assert.False(pc.eatBtn.activeSelf);
    }

    [Fact]
    public void AnimationFollowsTheAnimalAndTheAnimationType()
    {
        var host = Start();
        var anim = host.player.playerMesh.GetComponent<Animation>();
        host.Command("call GameManager AnimUpd");
        Assert.True(anim.IsPlaying("FLY"));
        Assert.Equal(1, anim["FLY"].speed);
        Run(host, "call GameManager PlayerAttack", "call GameManager AnimUpd");
        Assert.Equal(3, anim["FLY"].speed);
        Run(host, "frames 121", "set GameManager animalType FISH", "call GameManager AnimUpd");
        Assert.True(anim.IsPlaying("SWIM"));
        Run(host, "set GameManager animalType GROUNDANIMAL", "call GameManager AnimUpd");
        Assert.True(anim.IsPlaying("IDLE"));
        // A ground animal must switch from IDLE to SWIM while the ground trigger holds the player,
        // or when waterHeight 100 lies above the body at 50.
        Run(host, "enter ground Player", "call GameManager AnimUpd");
        Assert.True(anim.IsPlaying("SWIM"));
        Run(host, "exit ground Player", "call GameManager AnimUpd");
        Assert.True(anim.IsPlaying("IDLE"));
        Run(host, "set GameManager waterHeight 100", "call GameManager AnimUpd");
        Assert.True(anim.IsPlaying("SWIM"));
    }

    [Fact]
    public void UnderWaterAirRunsOutAndComesBackAtTheSurface()
    {
        var host = Start();
        var pc = host.player;
        // Under water, air falls by 2 every 46 frames: one step gives 98, and 41 steps give 100 −
        // 82 = 18.
        Run(host, "set GameManager animalType FISH", "set GameManager waterHeight 100", "frames 46");
        Assert.Equal(98, pc.airCurrent);
        host.Command("frames " + 46 * 40);
        Assert.Equal(18, pc.airCurrent);
        Assert.True(Get<GUITexture>("FadeRed").color.a > 0.5f);
        Assert.True(Get<GUITexture>("FadeRedOO").color.a > 0.5f);
        // Ten more steps must end the air at 0, not −2, while health falls from 40 to 38.
        Run(host, "set GameManager healthCurrent 40", "frames " + 46 * 10);
        Assert.Equal((0, 38), (pc.airCurrent, pc.healthCurrent));
        var body = pc.player.transform;
        var before = body.position;
        Run(host, "call GameManager PlayerSetSwim true", "frames 60");
        Assert.True(body.position.z - before.z > 3);
        // At the surface, air must recover to 10 within 46 frames, and the swim button and air bar
        // must be hidden.
        Run(host, "set GameManager waterHeight 0", "frames 46");
        Assert.Equal(10, pc.airCurrent);
        Assert.False(pc.swimBtn.activeSelf);
        Assert.False(pc.barOO.gameObject.activeSelf);
    }

    [Fact]
    public void UpPushesTheBodyUp()
    {
        var host = Start();
        host.Command("call GameManager Up");
        Assert.True(host.player.player.GetComponent<Rigidbody>().velocity.y > 0);
    }

    [Fact]
    public void RoutePointsMoveTheBotCarOnlyInOrder()
    {
        var host = Start();
        var car = Get<CarController>("car1");
        // Entering gPoint2 first leaves botPoint at 0. Entered in order, each point moves car1 on
        // and copies its p position, such as (100, 0, 10) for p1.
        host.Command("enter gPoint2 Player");
        Assert.Equal(0, car.botPoint);
        host.Command("enter gPoint1 Player");
        Assert.Equal((1, GameObject.Find("p1").transform.position), (car.botPoint, car.botPT));
        host.Command("enter gPoint2 Player");
        Assert.Equal((2, GameObject.Find("p2").transform.position), (car.botPoint, car.botPT));
    }

    [Fact]
    public void AdsShowEveryCooldownButWaitForQuietAfterDamage()
    {
        var host = Start();
        // No ad appears in the first 179 seconds. A Damage message at that point holds the ad back
        // for the next 5 seconds, and it must show within 6 more. The next ad waits at least 178
        // seconds and comes within 3 more.
        Assert.Equal("", Run(host, "frames " + 179 * 60));
        Assert.Equal("", Run(host, "call ADSManager Damage", "frames " + 5 * 60));
        Assert.Equal("ad shown\n", Run(host, "frames " + 6 * 60));
        Assert.Equal("", Run(host, "frames " + 178 * 60));
        Assert.Equal("ad shown\n", Run(host, "frames " + 3 * 60));
    }

    [Fact]
    public void UnknownCommandsObjectsAndMethodsAreReported()
    {
        var host = Start();
        // Each failure prints one line and the loop goes on: an unknown command, an object Find
        // cannot see, and a method that neither script on GameManager has.
        Assert.Equal("unknown command: fly\nArgumentException: no object Nowhere\nSendMessage Fly has no receiver!\n",
            Run(host, "fly", "call Nowhere Up", "call GameManager Fly"));
    }
}
