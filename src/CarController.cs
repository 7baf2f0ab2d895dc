/*
 * Plain data: a point number and a position, with no logic of its own.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
	public int botPoint;
	public Vector3 botPT;
}
