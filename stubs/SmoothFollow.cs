// Stand-in for the engine's standard camera script: the game's scripts only name its type.
using UnityEngine;

public class SmoothFollow : MonoBehaviour { }
