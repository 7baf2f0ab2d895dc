// Stand-in for the ad service that the game calls: it shows no ad, it prints that one is shown.
using UnityEngine;

public class GBNHZshow
{
    public static GBNHZshow Instance { get; } = new GBNHZshow();

    public void ShowNow() => Debug.Log("ad shown");
}
