/*
 * Drives one player-controlled craft from LateUpdate, and only while the GameManager reports PLAY.
 * Each frame it reads the joystick, updates stats and bars, moves and rotates the player, ticks
 * the attack cooldown, checks lose and win conditions, fires the lasers while the attack button is
 * held, and eases the camera. Awake reads the chosen helicopter index and upgrade levels from
 * PlayerPrefs and activates the matching mesh and lasers before calling LoadPlayer and then
 * LoadMission, so both depend on fields Awake sets first. The methods share state through fields:
 * eatf and attackf are countdown timers that block new actions and movement-driven animation
 * changes, animType is written by several methods, and gm.JoyPos feeds rotation, movement and
 * energy.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour 
{
	/// <summary>
	/// Selects which gravity, movement, swim and animation branches apply; BIRD is the only type
	/// with flight, fireballs and timed regeneration.
	/// </summary>
	public enum AnimalType
	{ 
		GROUNDANIMAL,
		GROUNDWATERANIMAL,
		BIRD,
		FISH,
		FISHMAMMAL
	};

	/// <summary>
	/// Animation state written by the movement and action methods; AnimUpd maps it to the clip-name
	/// strings below.
	/// </summary>
	public enum AnimType
	{
		IDLE,
		WALK,
		WALKBACK,
		RUN,
		ATTACK,
		SWIM,
		FLY,
		JUMP,
		EAT
	};

	/// <summary>
	/// Cached by the Instance getter after the first scene lookup.
	/// </summary>
	private static PlayerController _instance;

	[Header("Player Type")]
	public AnimalType animalType;
	public GameObject player;
	public GameObject playerMesh;
    public GameObject[] playerMeshs;

    [Header("Transform Settings")]
	public Transform PlayerTransform;
	public Transform trForward;
	public Transform trCenter;
	public Transform trJump;
	/// <summary>
	/// A player whose y is at or below waterHeight - 0.5 counts as underwater in the rotate, move,
	/// swim and animation code.
	/// </summary>
	public float waterHeight;

	public Vector3 forst;

    public Transform AimingDummy;

    /// <summary>
    /// Health added every 2 s to a BIRD in UpdateStats; Awake derives it from upgrade slot 3.
    /// </summary>
    public int Regeneration;

    [Header("Speed Settings")]
	[Range(0.0f, 50.0f)]
	public float runSpeed = 4.0f;

	[Range(0.0f, 4.0f)]
	public float turnSpeed = 2.2f;

	[Range(0.0f, 10.0f)]
	public float attackSpeed = 7.0f;

	public int healthMax = 100;
	public int healthCurrent = 100;
	public int energyMax = 100;
	public int energyCurrent = 50;
	public int foodMax = 100;
	public int foodCurrent = 50;
	public int airCurrent = 100;

    [Header("UFO customization")]
    public GameObject[] AvailableLasers;
    public GameObject[] Laser;
    public UnityEngine.UI.Button ShootButton;
    public GameObject KidnappBeam;
    public Transform BeamSource;
    public bool GrabBeamBusy;
    public GameObject GrabbedCar;
    private int SelectedHelicopter;
    /// <summary>
    /// Energy added every 2 s to a BIRD, halved while flying; Awake derives it from upgrade slot 2.
    /// </summary>
    private int EnergyRegen;

    public Transform CameraTransf;
    public Transform[] CameraPositions;
    public Transform CurrentCameraPosition;
    private Vector3 CameraGoodPosition;
    public float HeightOverTheEarth;
    public CapsuleCollider LaserCollider;

    [Header("Cameras")]
    public SmoothFollow smoothFollow;

    [Header("Animation")]
	public AnimType animType;

	[Header("Bars")]
	public Bar barHealth;
	public Bar barEnergy;
	public Bar barFood;
	public Bar barOO;

	[Header("Faders")]
	public GameObject FadeRed;
	public GameObject FadeRedOO;
	public SmoothFollow smth;

	[Header("XP and LEVEL")]
	public UnityEngine.UI.Text counterXP;
	public UnityEngine.UI.Text counterXP1;
	public UnityEngine.UI.Text counterLEVEL;
	public UnityEngine.UI.Text winXP;
	public UnityEngine.UI.Text evolveXP;

	[Header("Buttons")]
	public GameObject swimBtn;
	public GameObject jumpBtn;
	public GameObject flyBtn;
	public GameObject eatBtn;
	public GameObject btnUp;
    public GameObject AtakaGRND;
	public GameObject AtakaFire;

	[Header("Mission Text")]
	public GameObject textMissionMain;
	public UnityEngine.UI.Text textMissionDetail;

	[Header("Counters")]
	public int counterCrocodile;
	public int counterHippo;
	public int counterRhino;
	public int counterZebra;
	public int counterFish;
	public int counterFem;
	public int counterMale; 
	public int counterHouses;
	public bool bFly;

	public GameObject[] magetokill;
    
	public GameObject FireBall;
    public GameObject FireBallGround;

	public string sAnimIdle = "IDLE";
	public string sAnimWalk = "WALK";
	public string sAnimWalkBack = "WALKBACK";
	public string sAnimRun = "RUN";
	public string sAnimAttack = "ATTACK";
	public string sAnimEat = "EAT";
	public string sAnimSwim = "SWIM";
	public string sAnimFly = "FLY";
	public string sAnimJump = "JUMP";
	
	private Animation anim;
	private GameObject goBarOO;
	private Vector3 trforlocalscale;
	private PlayerTriggerCollider PTC;
	private GameManager gm;
	private float baseSpeed;
	/// <summary>
	/// eatf and attackf count down to 0, and any nonzero value blocks new eats and attacks;
	/// eattimer (1 s) and attacktimer (2 s) are their starting values.
	/// </summary>
	private float eatf,attackf,eattimer=1,attacktimer=2;
	private float tenergy;
	private bool swimbool;
	private float t;
	private int lvl;
	private float trft,oot,tswmt;
	private Rigidbody rbpl;
	private Transform trcam;
	private Vector3 vel;
	private UnityEngine.GUITexture joyGUI;
	private EnemyTrig ET;
	/// <summary>
	/// LoadPlayer replaces these with 5 and 50 degrees per second of banking.
	/// </summary>
	private float rotdz=0.1F,rotdz2=0.2F;

	public Ground ground;

	public GameObject Town;
	public GameObject Strelka;
	public GameObject destroyd;
	public Transform dv;

    [HideInInspector]
    public GameObject[] animals;
	public UnityEngine.GameObject TargetEnem;
	public Transform targetPip;
	
	/// <summary>
	/// Lazily finds the first PlayerController in the scene and caches it; it returns null if none
	/// exists.
	/// </summary>
	public static PlayerController Instance 
	{
		get 
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<PlayerController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Runs after LoadPlayer, so gm ends up as the GameManager on this object, replacing the one
	/// LoadPlayer found by name.
	/// </summary>
	private void LoadMission()
	{
		gm = GetComponent<GameManager>(); 

		animals = GameObject.FindGameObjectsWithTag("Animal");

            // On the first run the "Tut" key is missing, so it is only written and the tutorial
            // stays; on later runs the active TUTOR1 object is hidden.
            if (PlayerPrefs.HasKey("Tut"))
            {
                GameObject.Find("TUTOR1").SetActive(false);
            }
            else
            {
                PlayerPrefs.SetInt("Tut", 1);
            }
    }



	/// <summary>
	/// Called every frame; it checks death first and then the zebra count needed to win the current
	/// level.
	/// </summary>
	private void UpdateMissionCheck()
	{
		// Resetting healthCurrent to 25 keeps this branch from firing again on the next frame; the
		// win checks below still run in the same frame.
		if (healthCurrent<=0)
		{
			gm.playerInfo.PHEALTH = 25;
			gm.playerInfo.PENERGY = 25;
			gm.playerInfo.PFOOD = 25;
			healthCurrent = 25;
			foodCurrent = 25;
			energyCurrent = 25;

			SoundPlay("soundPlayerDamage");

            GameObject.Find("LANRIDORFlurry").GetComponent<LANRIDORFlurry>().pSetEventStr("User Lose");
            gm.Lose();
		}

		
		// Zebra thresholds for levels 1 to 8 are 1, 2, 4, 7, 10, 20, 25 and 1000; for example,
		// level 3 wins once counterZebra reaches 4, and other level numbers never win here.
		if (gm.playerInfo.LevelCurrent==1 && counterZebra>=1)
		{
			Win();
		}
		else
		if (gm.playerInfo.LevelCurrent==2 && counterZebra>=2)
		{
			Win();
		}
		else
		if (gm.playerInfo.LevelCurrent==3 && counterZebra>=4)
		{
			Win();
		}
		else
		if (gm.playerInfo.LevelCurrent==4 && counterZebra>=7)
		{
			Win();
		}
		else
		if (gm.playerInfo.LevelCurrent==5 && counterZebra>=10)
		{
			Win();
		}
		else
		if (gm.playerInfo.LevelCurrent==6 && counterZebra>=20)
		{
			Win();
		}
		else
		if (gm.playerInfo.LevelCurrent==7 && counterZebra>=25)
		{
			Win();
		}
		else
		if (gm.playerInfo.LevelCurrent==8 && counterZebra>=1000)
		{
			Win();
        }
    }
	
	
	
	
	/// <summary>
	/// Saves the bar values into playerInfo, hides the menu, shows the XP total in both result
	/// texts, then hands over to gm.Win.
	/// </summary>
	public void Win()
	{
		gm.playerInfo.PHEALTH = barHealth.pcur;
		gm.playerInfo.PENERGY = barEnergy.pcur;
		gm.playerInfo.PFOOD = barFood.pcur;

		SoundPlay("soundWin");

		// GameObject.Find only returns active objects, so this needs an active object named
		// GameMenu.
		GameObject.Find("GameMenu").SetActive(false);
         
        winXP.text=""+gm.playerInfo.XP;
		evolveXP.text=""+gm.playerInfo.XP;

        gm.Win();
	}

	public void TargetUpd()
	{

	}

	/// <summary>
	/// Looks up an active scene object by name on each call and plays its AudioSource; the string
	/// must match that object's name exactly.
	/// </summary>
	public void SoundPlay (string s)
	{
		GameObject.Find(s).GetComponent<AudioSource>().Play();
	}

#region Update Player
	/// <summary>
	/// Needs SelectedHelicopter and playerMesh, which Awake sets before calling it; rottr ends up
	/// as the DragonTr transform.
	/// </summary>
	void LoadPlayer()
	{
		rotdz = 5F;
		rotdz2 = 50F;
		rottr = playerMesh.transform;
		rottr = GameObject.Find("DragonTr").transform;

		baseSpeed=runSpeed;

		trforlocalscale=trForward.localScale;

		anim = playerMesh.GetComponent<Animation>();
		rbpl = player.GetComponent<Rigidbody>();
		PTC = trForward.GetComponent<PlayerTriggerCollider>();
		ET = GameObject.Find("Cap").GetComponent<EnemyTrig>();
		
		goBarOO = barOO.gameObject;
		
		// Only these types get trcam, which TargetIsInFrontOfMe reads, and they have gravity
		// switched off.
		if (animalType==AnimalType.BIRD || animalType==AnimalType.FISH || animalType==AnimalType.FISHMAMMAL)
		{
			trcam=GameObject.Find("Camera").transform;
			rbpl.useGravity = false;
		}
		else
		{
			rbpl.useGravity = true;
		}

		// Each upgrade level adds 10 to a base of 50; upgrade level 3 gives 80, and a missing key
		// reads as 0, giving 50.
		healthMax = 50 + PlayerPrefs.GetInt("upgrade_" + SelectedHelicopter + "_0")*10;
		energyMax = 50 + PlayerPrefs.GetInt("upgrade_" + SelectedHelicopter + "_2") * 10;
		healthCurrent = healthMax;
		energyCurrent = energyMax;
		if (healthMax == 0) { healthMax = 100; } // in case an error occurred doring the upgrade save process: 100 = default value is loaded.
		if (energyMax == 0) { energyMax = 100; }
		barHealth.SetMax(healthMax);
		barEnergy.SetMax(energyMax);
		barFood.SetMax(foodMax);
		barOO.SetMax(100);
		
		// Player data is loaded before PFOOD is read into foodCurrent.
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		gm.LoadPlayerData();
		
		foodCurrent = gm.playerInfo.PFOOD;
		airCurrent = 100;

			if (gm.playerInfo.PLEVEL < 1)
			{
			gm.playerInfo.PLEVEL = 1;
			}

			// On a dead state this restores 25 to each stat and drops PLEVEL by one, never below
			// 1.
			if (healthCurrent <= 0)
			{
			gm.playerInfo.PHEALTH = 25;
			gm.playerInfo.PENERGY = 25;
			gm.playerInfo.PFOOD = 25;
			healthCurrent = gm.playerInfo.PHEALTH;
			energyCurrent = gm.playerInfo.PENERGY;
			foodCurrent = gm.playerInfo.PFOOD;
			gm.playerInfo.PLEVEL -= 1;
			if (gm.playerInfo.PLEVEL<1)
			{
				gm.playerInfo.PLEVEL=1;
			}
			
		}

			barFood.SetCurrent(foodCurrent);
			barOO.SetCurrent(airCurrent);

		joyGUI=GameObject.Find("SingleJoyBack").GetComponent<GUITexture>();
	}

	/// <summary>
	/// Rotation runs first and also clamps the height, then flying, walking or vertical motion,
	/// then swimming.
	/// </summary>
	void UpdateMovement()
	{
		PlayerRotateUpd();
		PlayerFlyUpd();
		PlayerMoveUpd();
		PlayerSwimUpd();
	}
#endregion
	
	
	/// <summary>
	/// Trades XP for 5 more maximum health or energy, saving it in PlayerPrefs and refilling the
	/// current value; any other string only refreshes the XP text.
	/// </summary>
	public void BuyXP(string s )
	{
		if (s=="health")
		{
			// Price tiers depend on the stored "healthMax": 500 XP while it is 500 or less, then
			// 1000 XP up to 1000, and nothing above that; for example, healthMax 80 with 600 XP
			// gives 85 and leaves 100 XP.
			if (PlayerPrefs.GetInt("healthMax") <= 500){

				if (gm.playerInfo.XP >= 500)
				{
					gm.playerInfo.XP -= 500;
					PlayerPrefs.SetInt("healthMax", healthMax + 5);
					healthMax = PlayerPrefs.GetInt("healthMax");
					healthCurrent = PlayerPrefs.GetInt("healthMax");
					barHealth.SetMax(healthMax);
					GameObject.Find("TextHealthPercent").GetComponent<UnityEngine.UI.Text>().text = (healthMax).ToString() + "%";

				}

			}
			else
			if (PlayerPrefs.GetInt("healthMax") <= 1000 && gm.playerInfo.XP >= 1000)
			{
				gm.playerInfo.XP -= 1000;
				PlayerPrefs.SetInt("healthMax", healthMax + 5);
				healthMax = PlayerPrefs.GetInt("healthMax");
				healthCurrent = PlayerPrefs.GetInt("healthMax");
				barHealth.SetMax(healthMax);
				GameObject.Find("TextHealthPercent").GetComponent<UnityEngine.UI.Text>().text = (healthMax).ToString() + "%";

			}
		}
		
		else
		if (s=="energy")
		{
			// Energy tiers follow the same pattern at 300 XP and then 750 XP.
			if (PlayerPrefs.GetInt("energyMax") <= 500)
			{
				if (gm.playerInfo.XP >= 300)
				{
					gm.playerInfo.XP -= 300;
					PlayerPrefs.SetInt("energyMax", energyMax + 5);
					energyMax = PlayerPrefs.GetInt("energyMax");
					energyCurrent = PlayerPrefs.GetInt("energyMax");
					barEnergy.SetMax(energyMax);
					GameObject.Find("TextEnergyPercent").GetComponent<UnityEngine.UI.Text>().text = (energyMax).ToString()+"%";

				}



			}
			else
			if (PlayerPrefs.GetInt("energyMax") <= 1000)
			{
				if (gm.playerInfo.XP >= 750)
				{
					gm.playerInfo.XP -= 750;
					
					PlayerPrefs.SetInt("energyMax", energyMax + 5);
					energyMax = PlayerPrefs.GetInt("energyMax");
					energyCurrent = PlayerPrefs.GetInt("energyMax");
					barEnergy.SetMax(energyMax);
					GameObject.Find("TextEnergyPercent").GetComponent<UnityEngine.UI.Text>().text = (energyMax).ToString() + "%";

				}
			}



		}
		
		evolveXP.text=""+gm.playerInfo.XP;
	}

	/// <summary>
	/// Needs both timers at 0 and more than 15 energy; for example, a BIRD with 16 energy pays 2
	/// (now 14), then spawns a fireball at dv for 2 more (now 12).
	/// </summary>
	public void PlayerAttack()
	{
		if (eatf==0 && attackf==0 && energyCurrent>15)
		{
            SoundPlay("soundPlayerAttack");
			energyCurrent-=2;

            if (animalType==AnimalType.BIRD && energyCurrent > 10)
			{
				Instantiate (FireBall, dv.position, dv.rotation);
				energyCurrent-=2;
            }
            else
            {
                Debug.Log("ATTACK IN GROUND");
            }

			if (energyCurrent <= 0)
			{
				energyCurrent=0;
			}

			// Starts the 2 s attack cooldown that blocks the next attack and most animation
			// changes.
			attackf=attacktimer;
			
			// Deals 100 damage to whatever the forward trigger is touching, with the component
			// chosen by the tag.
			if (PTC.colobj!=null)
			{
				if (PTC.coltag=="Car")
				{
					PTC.colobj.GetComponent<BotCar>().Damage(100F);
					SoundPlay("soundPunch");
				}
				else
					if (PTC.coltag=="Heli")
				{
                    
					PTC.colobj.GetComponent<BotHeli>().Damage(100F);
					SoundPlay("soundPunch");
				}
				else
					if (PTC.coltag=="Building")
				{
					PTC.colobj.GetComponent<Building>().Damage(100F);
					SoundPlay("soundPunch");
				}
			}
			animType=AnimType.ATTACK;

			// Pushes the player backward at attackSpeed as recoil.
			player.GetComponent<Rigidbody>().velocity=-player.transform.forward*attackSpeed;
			
		}
		
	}

    /// <summary>
    /// ButtonAttackPressed mirrors the UI button; CanShoot and SpeedMultiplier (0.2 while
    /// kidnapping, otherwise 1) are changed by the kidnapping buttons.
    /// </summary>
    private bool ButtonAttackPressed;
    private bool CanShoot = true;
    private float SpeedMultiplier = 1f;

	private Transform LastTarget;

    
    /// <summary>
    /// Called every frame while the attack button is held; it keeps LastTarget until it is the
    /// dummy or null or leaves the aiming cone, then searches again.
    /// </summary>
    public void AttackButtonPressed()
    {
        if (energyCurrent > 1 && CanShoot)
        {
            if (LastTarget == AimingDummy || LastTarget == null)
            {
                LastTarget = FindNewTarget();
            }
            else if (!TargetIsInFrontOfMe(LastTarget.transform))
            {
                LastTarget = FindNewTarget();
            }

            // Drains 10 energy per second through the fractional accumulator in ConsumeEnergy.
            ConsumeEnergy(10F * Time.deltaTime);
            FireAction(LastTarget);
        }
        else
        {
            // Without energy, or while kidnapping, the lasers are hidden even though the button is
            // still held.
            Laser[0].SetActive(false);
            Laser[1].SetActive(false);
        }
    }
    
    float EnergyConsumer;
    /// <summary>
    /// Collects fractional costs and subtracts only whole points; at 60 fps each frame adds about
    /// 0.167, so after 7 frames 1.17 removes 1 and keeps 0.17.
    /// </summary>
    private void ConsumeEnergy(float amount)
    {
        EnergyConsumer += amount;
        if (EnergyConsumer > 1)
        {
            energyCurrent -= (int)EnergyConsumer;
            EnergyConsumer -= (int)EnergyConsumer;
        }
    }
    

    public void AttackButtonReleased()
    {
        Laser[0].SetActive(false);
        Laser[1].SetActive(false);
    }

    /// <summary>
    /// Returns the first helicopter, then the first car, that is in range and inside the cone; if
    /// none qualifies it aims at AimingDummy.
    /// </summary>
    Transform FindNewTarget()
    {
        for (int i = 0; i < EnemiesManager.Instance.HelicopterBots.Count; i++)
        {
            if (CanShootInTarget(EnemiesManager.Instance.HelicopterBots[i].transform))
                return EnemiesManager.Instance.HelicopterBots[i].transform;
        }
        for (int i = 0; i < Traffic.Instance.Cars.Count; i++)
        {
            if (CanShootInTarget(Traffic.Instance.Cars[i].transform))
                return Traffic.Instance.Cars[i].transform;
        }
        return AimingDummy;
    }

    bool CanShootInTarget(Transform target)
    {
        if (TargetIsCloseToMe(target) && TargetIsInFrontOfMe(target))
            return true;
        else
            return false;
    }

    
    bool TargetIsCloseToMe(Transform target)
    {
        // Compares squared distance, so the range is 100 units from trCenter.
        if ((target.position - trCenter.position).sqrMagnitude < 10000)
            return true;
        else
            return false;
    }

    bool TargetIsInFrontOfMe(Transform target)
    {
        // A dot product above 0.95 means the target lies within about 18 degrees of the camera's
        // forward direction; this reads trcam, which LoadPlayer sets only for the flying and fish
        // types.
        if (Vector3.Dot(trcam.forward, (target.position - trcam.position).normalized) > 0.95F)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Turns both laser objects on and points them at the target each frame.
    /// </summary>
    void FireAction(Transform Target)
    {
        Laser[0].SetActive(true);
        Laser[0].transform.LookAt(Target);
        Laser[1].SetActive(true);
        Laser[1].transform.LookAt(Target);
    }

    /// <summary>
    /// Starts the 1 s eat timer only when the eat button is shown; AnimalEvents consumes the food
    /// while eatf is still above 0.2.
    /// </summary>
    public void PlayerFood()
	{
		if (eatBtn.activeSelf && eatf==0 && attackf==0)
		{
			animType=AnimType.EAT;
			eatf=eattimer;
		}
	}
	
	/// <summary>
	/// Pushes the player's rigidbody along this object's up axis with a force of 3000.
	/// </summary>
	public void Up()
	{
		rbpl.AddForce(transform.up * 3000);
	}
	
	public void PlayerSetFly(bool b)
	{
		bFly=b;
	}
	
	public void PlayerSetSwim(bool b)
	{
		swimbool=b;
	}

    /// <summary>
    /// rotz is the bank of the player and rotz2 the bank of rottr, both in degrees.
    /// </summary>
    float rotz;
    float rotz2;
    Transform rottr;
	public void PlayerRotateUpd()
	{
		// With the stick near the vertical centre and no action running, horizontal stick input
		// alone picks WALK or IDLE.
		if (eatf==0 && attackf==0 &&  Mathf.Abs(gm.JoyPos.y)<0.1f)
		{
			if (Mathf.Abs(gm.JoyPos.x)<0.2f)
			{
				animType=AnimType.IDLE;
			}
			else
			{
                animType = AnimType.WALK;
			}
		}
		if (player.transform.position.y > waterHeight-0.5f)
		{
            // Above water the yaw rate scales with frame time (turnSpeed 2.2 at full stick gives
            // 132 degrees per second); the underwater branch turns by a fixed amount per frame.
            player.transform.Rotate(new Vector3(0, gm.JoyPos.x * turnSpeed * 60f * Time.deltaTime * SpeedMultiplier, 0), Space.Self);
			if (gm.JoyPos.x!=0 && animalType==AnimalType.BIRD)
			{
				// Banking grows at rotdz degrees per second against the stick direction and stops
				// growing once past 20; at 5 per second that takes about 4 s.
				if (Mathf.Abs(rotz)<20)
				{
					rotz-=Time.deltaTime*rotdz*Mathf.Sign(gm.JoyPos.x);
                    
				}
			}
			else
			{
				// Without input the bank decays by a fixed factor per frame; at 60 fps one second
				// multiplies rotz by about 0.095.
				rotz/=1.04f;
			}
			
			if (gm.JoyPos.x!=0 && animalType==AnimalType.BIRD)
			{
				if (Mathf.Abs(rotz2)<30)
				{
					rotz2-=Time.deltaTime*rotdz2*Mathf.Sign(gm.JoyPos.x);
				}
				 
			}
			else
			{
				rotz2/=1.1f;
			}
			
			// Rebuilding the rotation keeps only the yaw and replaces the roll with rotz, dropping
			// any pitch.
			player.transform.rotation = Quaternion.Euler(0,player.transform.rotation.eulerAngles.y,rotz);
			rottr.rotation = Quaternion.Euler(0,rottr.rotation.eulerAngles.y,rotz2);
			
		}
		else
		{
            player.transform.Rotate(new Vector3(0, gm.JoyPos.x * turnSpeed * SpeedMultiplier, 0));
		}

		// Applies to every animal type, so the player never sinks below MinFlightHeight.
		if (player.transform.position.y < MinFlightHeight)
		{
			player.transform.position = new Vector3(player.transform.position.x, MinFlightHeight, player.transform.position.z);
		}
	}
    public float MinFlightHeight = 43;
	
	
	/// <summary>
	/// Moves a flying BIRD at half runSpeed, passing this component's forward vector into the
	/// player's local-space Translate.
	/// </summary>
	public void PlayerFlyUpd()
	{
		if (animalType == AnimalType.BIRD && bFly)
		{
            player.transform.Translate( transform.forward * runSpeed * Time.deltaTime * 0.5f * SpeedMultiplier );
		}
	}

	/// <summary>
	/// oot cycles every 0.75 s, and oot == 0 holds only on the frame it wraps, so air changes once
	/// per cycle.
	/// </summary>
	public void PlayerSwimUpd()
	{
		if (animalType == AnimalType.FISH || animalType == AnimalType.FISHMAMMAL || animalType == AnimalType.GROUNDWATERANIMAL)
		{
			oot+=Time.deltaTime;
			
			if (oot>0.75F)
			{
				oot=0;
			}
			
			if (player.transform.position.y <= waterHeight-0.5f)					
			{
				if (oot==0)
				{
					// Underwater air drops by 2 per cycle; from 100 it runs out after about 38 s,
					// after which health loses 2 per cycle.
					airCurrent-=2;
					
					if (airCurrent < 20)
					{
						FadeRedOO.GetComponent<FadeRed>().StartFade();
						FadeRed.GetComponent<FadeRed>().StartFade();
					}
					
					if (airCurrent<0)
					{
						airCurrent=0;
						healthCurrent-=2;
					}
				}
				
				if (swimbool && player.transform.position.y <= waterHeight-0.5f )
				{
					player.transform.Translate(transform.forward * runSpeed * Time.deltaTime);
				}
				else
				{
					swimbool=false;
				}
				
				if (eatf==0 && attackf==0)
				{
					animType=AnimType.RUN;
				}
				
				// tswmt delays showing the swim button and air bar for 1 s after the player
				// submerges.
				if (!swimBtn.activeSelf)
				{
					tswmt-=Time.deltaTime;

					if (tswmt<0)
					{
						tswmt=0;
						goBarOO.SetActive(true);
						swimBtn.SetActive(true);
					}
				}
			}
			else
			{

				if (oot==0)
				{
					// At the surface air refills by 10 per cycle up to 100, and the swim UI is
					// hidden with tswmt reset to 1.
					airCurrent+=10;

					if (airCurrent>100)
					{
						airCurrent=100;
					}
				}
				
				if (swimBtn.activeSelf)
				{
					tswmt=1;
					goBarOO.SetActive(false);
					swimBtn.SetActive(false);
				}
			}
		}
	}

	public void PlayerMoveUpd()
	{
        // runSpeed is rebuilt from baseSpeed every frame, so the halving below never compounds.
        // With baseSpeed 4 and 80 energy it gives 4 + 5 = 9.
        runSpeed = baseSpeed + energyCurrent / 16f;
        // Ground animals move at half speed, for example 9 becomes 4.5, and get the ground attack
        // and up buttons.
        if (animalType==AnimalType.GROUNDANIMAL)
		{
			runSpeed=runSpeed/2;
			btnUp.SetActive(true);
			AtakaFire.SetActive(false);
			AtakaGRND.SetActive(true);
		}
		
		if (animalType == AnimalType.BIRD)
		{
			rbpl.useGravity = false;
			
			btnUp.SetActive(false);
			AtakaFire.SetActive(true);
			AtakaGRND.SetActive(false);
			
			if (eatf==0 && attackf==0)
			{
				if (gm.JoyPos.y > 0.6f)
				{
					animType=AnimType.RUN;
				}
				else
				if (gm.JoyPos.y > 0.1f)
				{
					animType=AnimType.WALK;
				}

				// Positive stick lifts the bird; below -0.2 it descends and its vertical velocity
				// is set to -0.17 times runSpeed, which is -1.53 at speed 9.
				if (gm.JoyPos.y>0)
				{
                    player.transform.Translate(Vector3.up * runSpeed * 1f * Time.deltaTime * gm.JoyPos.y * SpeedMultiplier);
                }
				else if (gm.JoyPos.y<-0.2)
                {
					animType=AnimType.RUN;

					player.transform.Translate(Vector3.down * runSpeed * 1f * Time.deltaTime * -gm.JoyPos.y * SpeedMultiplier);
					rbpl.velocity= new Vector3(rbpl.velocity.x,runSpeed*-0.17f,rbpl.velocity.z);
					
				}
			}
		}
		else
		{
			
			if (eatf==0 && attackf==0)
			{
				vel=Vector3.zero;
				
				// Above water, forward stick moves at full speed and backward stick at half speed,
				// with gravity on.
				if (player.transform.position.y > waterHeight-0.5f)					
				{
					rbpl.useGravity = true;
					
					if (gm.JoyPos.y > 0.2f)
					{
						player.transform.Translate(transform.forward * runSpeed * Time.deltaTime*gm.JoyPos.y);
					}
					else
						if (gm.JoyPos.y < -0.2f)
					{
						animType=AnimType.WALK;

                        player.transform.Translate(transform.forward * runSpeed * Time.deltaTime*gm.JoyPos.y / 2F);
                    }

					if (gm.JoyPos.y > 0.6f)
					{
						animType=AnimType.RUN;
					}
					else
						if (gm.JoyPos.y > 0.2f || gm.JoyPos.y < -0.2f)
					{
						animType=AnimType.WALK;
					}
				}
				else
				{
					// Underwater, movement starts only after the 1 s tswmt delay; forward speed
					// uses the stick's magnitude, so pulling back also moves forward.
					if (tswmt==0)
					{
						player.transform.Translate(transform.forward * Mathf.Abs(gm.JoyPos.y) * Time.deltaTime*5);
						player.transform.Translate(Vector3.up * runSpeed * gm.JoyPos.y * Time.deltaTime*1);
						//если рыба игрока выпрыгнула - то будет падать
						player.transform.Translate(Vector3.down * Time.deltaTime*2);
					}
					
					rbpl.useGravity = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Counts attackf down by frame time, never below 0.
	/// </summary>
	public void UFOAnimUpd()
	{
		attackf-=Time.deltaTime;
		
		if (attackf<0)
		{
			attackf=0;
		}
	}

	/// <summary>
	/// Ticks both timers and forces ATTACK while attackf is running; birds and fish always play
	/// their fly or swim clip with a speed per state, and ground types pick a clip by state.
	/// </summary>
	public void AnimUpd()
	{
		if (gm.JoyPos.y==0 && gm.JoyPos.x==0 && eatf==0)
		{
			animType=AnimType.IDLE;
		}

		eatf-=Time.deltaTime;
		
		if (eatf<0)
		{
			eatf=0;
		}
		
		attackf-=Time.deltaTime;
		
		if (attackf<0)
		{
			attackf=0;
		}
		else
		{
			animType=AnimType.ATTACK;
		}
		
		if (animalType==AnimalType.BIRD)
		{
			// Speeds reset to 1 first so a faster state's speed does not carry over.
			foreach(AnimationState s in anim)
			{
				s.speed=1;
			}
			
			if (animType==AnimType.IDLE)
			{
				anim.CrossFade(sAnimFly);
			}
			else if (animType == AnimType.RUN)
			{
				anim.CrossFade(sAnimFly);
				foreach(AnimationState s in anim)
				{
					s.speed=1.3F;
				}
			}
			else if (animType == AnimType.JUMP)
			{
				anim.CrossFade(sAnimFly);
			}
			else if (animType == AnimType.EAT)
			{
				foreach(AnimationState s in anim)
				{
					s.speed=2.5F;
				}
				anim.CrossFade(sAnimFly);
			}
			else if (animType == AnimType.ATTACK)
			{
				foreach(AnimationState s in anim)
				{
					s.speed=3F;
				}
				anim.CrossFade(sAnimFly);
			}
			else if (animType == AnimType.WALKBACK)
			{
				anim.CrossFade(sAnimFly);
			}
		}
		else if (animalType==AnimalType.FISH || animalType==AnimalType.FISHMAMMAL)
		{
			foreach(AnimationState s in anim)
			{
				s.speed=1;
			}
			if (animType==AnimType.IDLE)
			{
				anim.CrossFade(sAnimSwim);
			}
			else if (animType == AnimType.RUN)
			{
				anim.CrossFade(sAnimSwim);
				foreach(AnimationState s in anim)
				{
					s.speed=1.3F;
				}
			}
			else if (animType == AnimType.JUMP)
			{
				anim.CrossFade(sAnimSwim);
			}
			else if (animType == AnimType.EAT)
			{
				foreach(AnimationState s in anim)
				{
					s.speed=2.5F;
				}
				anim.CrossFade(sAnimSwim);
			}
			else if (animType == AnimType.ATTACK)
			{
				foreach(AnimationState s in anim)
				{
					s.speed=2F;
				}
				anim.CrossFade(sAnimSwim);
			}
			else if (animType == AnimType.WALKBACK)
			{
				anim.CrossFade(sAnimSwim);
			}
		}
		else
		{
			// For ground types, being underwater overrides the state and plays the swim clip.
			if (player.transform.position.y <= waterHeight-0.5f)					
			{
				anim.CrossFade(sAnimSwim);
			}
			else
			if (animType==AnimType.IDLE)
			{
				anim.CrossFade(sAnimIdle);
			}
			else if (animType == AnimType.RUN)
			{
				anim.CrossFade(sAnimRun);
			}
			else if (animType == AnimType.JUMP)
			{
				anim.CrossFade(sAnimJump);
			}
			else if (animType == AnimType.WALK)
			{
				anim.CrossFade(sAnimWalk);
			}
			else if (animType == AnimType.EAT)
			{
				anim.CrossFade(sAnimEat);
			}
			else if (animType == AnimType.ATTACK)
			{
				anim.CrossFade(sAnimAttack);
			}
			else if (animType == AnimType.WALKBACK)
			{
				anim.CrossFade(sAnimWalkBack);
			}
		}
		
		// A positive ground.count overrides every other choice with the swim clip.
		if (ground.count>0)
		{
			anim.CrossFade(sAnimSwim);
		}
		
	}

	/// <summary>
	/// While the trigger touches an object tagged food, the eat button shows; during the first 0.8
	/// s of an eat it grants 8 energy, 10 food and 20 XP and destroys the object.
	/// </summary>
	public void AnimalEvents()
	{
		if (PTC.coltag=="food" && PTC.colobj!=null)
		{
			eatBtn.SetActive(true);
			
			if (eatf > 0.2f)
			{
				energyCurrent+=8;
				foodCurrent+=10;

				if (PTC.colobj.name=="BotFish")
				{
					counterFish++;
				}
				
				gm.playerInfo.XP+=20;
				
				Destroy(PTC.colobj);
				eatBtn.SetActive(false);
				
				SoundPlay("soundEat");
			}
		}
		else
		{
			eatBtn.SetActive(false);
		}
	}

#region Update STATS
	
	/// <summary>
	/// Runs each frame before movement, capping health, running stat timers, and pushing values to
	/// the bars and texts.
	/// </summary>
	void UpdateStats()
	{
		if (healthCurrent >= healthMax)
		{
			healthCurrent = healthMax;
							
		}

        // About once a second the trigger object's z scale drops to 0.01 for one frame, and the
        // next call restores it.
        trForward.localScale = trforlocalscale;
        trft += Time.deltaTime;
        if (trft > 1F)
        {
            trft = 0;
            trForward.localScale = new Vector3(trforlocalscale.x, trforlocalscale.y, 0.01F);
        }

        t+=Time.deltaTime;
		
		if (t>2)
		{
			t=0;
			if (animalType==AnimalType.BIRD)
			{
				healthCurrent += Regeneration;
				
				if (bFly)
				{
					// Integer division halves the regen while flying, so EnergyRegen 3 gives 1.
					energyCurrent+=EnergyRegen/2;
				}
				else
				{
					energyCurrent+=EnergyRegen;
				}
				
			}

			if (energyCurrent <= 0)
			{
				energyCurrent = 0;
			}

			if (foodCurrent <= 0)
			{
				foodCurrent = 0;
			}
		}
		
		tenergy+=Time.deltaTime;
		
		// With the stick centred, every 0.15 s ground animals gain 2 energy, and energy is capped
		// at its maximum only here.
		if (gm.JoyPos.y==0 && gm.JoyPos.x==0)
		{
			if (tenergy>0.15f)
			{
				tenergy=0;
				if (animalType==AnimalType.GROUNDANIMAL)
				{
					energyCurrent += 2;
				}

				if (animalType == AnimalType.BIRD)
				{
				}

				if (energyCurrent >= energyMax)
				{
					energyCurrent = energyMax;
				}
			}
		}
		else
			if (gm.JoyPos.y>0.5f && tenergy>0.3f)
		{
			tenergy=0;
			energyCurrent--;
			
			if (energyCurrent<=0)
			{
				energyCurrent=0;
			}
		}

		barHealth.SetCurrent(healthCurrent);
		barEnergy.SetCurrent(energyCurrent);
		barFood.SetCurrent(foodCurrent);
		barOO.SetCurrent(airCurrent);

		counterXP.text=gm.playerInfo.XP.ToString();
		counterLEVEL.text=gm.playerInfo.PLEVEL.ToString();

		// The joystick graphic is invisible when idle and shows at 0.1 alpha while in use.
		if(gm.JoyPos.x==0 && gm.JoyPos.y==0)
		{
            joyGUI.color=new Color(1,1,1,0);	
		}
		else
		{
            joyGUI.color=new Color(1,1,1,0.1F);
		}
	}

	private void UpdateDebug()
	{
	}
#endregion

#region UFO customization
    public void BTN_Attack_Down()
    {
        ButtonAttackPressed = true;
    }

    public void BTN_Attack_Up()
    {
        ButtonAttackPressed = false;
        AttackButtonReleased();
    }

    /// <summary>
    /// Repeats the held attack every frame until BTN_Attack_Up clears the flag and hides the
    /// lasers.
    /// </summary>
    void AttackStatusUpdate()
    {
        if (ButtonAttackPressed)
        {
            AttackButtonPressed();
        }
    }

    /// <summary>
    /// Moves the camera to the second position, shows the beam, blocks shooting and cuts turning
    /// and flying speed to 0.2.
    /// </summary>
    public void BTN_StartKidnapping()
    {
        CurrentCameraPosition = CameraPositions[1];
        KidnappBeam.SetActive(true);
        CanShoot = false;
        ShootButton.interactable = false;
        SpeedMultiplier = 0.2f;
    }

    /// <summary>
    /// Restores every value that BTN_StartKidnapping changed.
    /// </summary>
    public void BTN_FinishKidnapping()
    {
        CurrentCameraPosition = CameraPositions[0];
        KidnappBeam.SetActive(false);
        CanShoot = true;
        ShootButton.interactable = true;
        SpeedMultiplier = 1;
    }

    /// <summary>
    /// Each frame the camera covers a deltaTime fraction of the remaining gap, about 1/60 at 60
    /// fps, and its height never drops below HeightOverTheEarth.
    /// </summary>
    void CameraMovement()
    {
        CameraGoodPosition = new Vector3(CurrentCameraPosition.position.x, Mathf.Max(HeightOverTheEarth, CurrentCameraPosition.position.y), CurrentCameraPosition.position.z);
        CameraTransf.position = Vector3.Lerp(CameraTransf.position, CameraGoodPosition, Time.deltaTime);
        CameraTransf.rotation = Quaternion.Slerp(CameraTransf.rotation, CurrentCameraPosition.rotation, Time.deltaTime);
    }
#endregion
    
    /// <summary>
    /// Needs at least one camera position, a mesh at the chosen index, and lasers at that index and
    /// four above it.
    /// </summary>
    void Awake()
	{
        CurrentCameraPosition = CameraPositions[0];
        SelectedHelicopter = PlayerPrefs.GetInt("selectedhelicopter", 0);
        // Integer division gives (level + 1) / 2, so levels 1 and 2 both give 1 and level 3 gives
        // 2; a missing key defaults to level 1.
        Regeneration = 0 + (PlayerPrefs.GetInt("upgrade_" + SelectedHelicopter + "_3", 1) + 1) / 2;
        playerMeshs[SelectedHelicopter].SetActive(true);
        playerMesh = playerMeshs[SelectedHelicopter];
        AvailableLasers[SelectedHelicopter].SetActive(true);
        AvailableLasers[SelectedHelicopter + 4].SetActive(true);
        // Uses upgrade slot 2, the same slot LoadPlayer uses for energyMax; level 1 gives 3.
        EnergyRegen = 2 + (PlayerPrefs.GetInt("upgrade_" + SelectedHelicopter + "_2", 1) + 1) / 2;
        LoadPlayer();
		LoadMission();

    }
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
	}
	
	void LateUpdate() 
	{
		// gm.JoyUpdate runs before any method reading gm.JoyPos, and the stats update comes before
		// movement.
		if (gm.gameState == GameManager.GameState.PLAY)
		{
            
			gm.JoyUpdate();
			UpdateStats();
			UpdateMovement();
			UFOAnimUpd();
			UpdateMissionCheck();
            UpdateDebug();
            TargetUpd();
            AttackStatusUpdate();
            CameraMovement();
		}
	}
}
