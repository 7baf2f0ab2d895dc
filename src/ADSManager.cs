/*
 * Counts two timers down each frame and calls ShowNow on GBNHZshow.Instance once both are below
 * zero, then restarts only the cooldown; Damage() postpones that call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ADSManager : MonoBehaviour
{
    private static ADSManager _instance;
    private float TimerADS;
    private float TimerDamage;

    public float ShowADSCooldown = 180;
    public float ADSDamageTimer = 10;
    public static ADSManager Instance
    {
        get
        {
            if (_instance == null)
            { _instance = FindObjectOfType<ADSManager>(); }
            return _instance;
        }
    }
    void Start()
    {
        TimerADS = ShowADSCooldown;
    }
    public void Damage()
    {
        TimerDamage = ADSDamageTimer;
    }
    void Update()
    {
        TimerADS -= Time.deltaTime;
        TimerDamage -= Time.deltaTime;
        // With defaults 180 and 10, Damage() at 175s holds the call until about 185s.
        if (TimerADS < 0f && TimerDamage< 0f)
        {
            GBNHZshow.Instance.ShowNow();
            TimerADS = ShowADSCooldown;
        }
    }
}
