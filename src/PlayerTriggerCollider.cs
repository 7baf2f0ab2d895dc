/*
 * Remembers the last collider to enter and its tag, clearing both only when that same object
 * exits.
 */
using UnityEngine;

public class PlayerTriggerCollider : MonoBehaviour
{
	public GameObject colobj;
	public string coltag;

	void OnTriggerEnter(Collider other)
	{
		colobj = other.gameObject;
		coltag = other.tag;
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject == colobj)
		{
			colobj = null;
			coltag = null;
		}
	}
}
