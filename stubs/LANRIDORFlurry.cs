// Stand-in for the analytics service that the game calls: it sends nothing, it prints the event.
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
    public void pSetEventStr(string eventName) => Debug.Log("analytics event: " + eventName);
}
