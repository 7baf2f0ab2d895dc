/*
 * Counts colliders inside its trigger: each enter adds one, each exit subtracts one.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
	public int count;

	void OnTriggerEnter(Collider other)
	{
		count++;
	}

	void OnTriggerExit(Collider other)
	{
		count--;
	}
}
