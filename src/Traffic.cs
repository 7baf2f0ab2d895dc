/*
 * Start lists the active objects tagged Car. Instance, found again lazily once destroyed, lets a
 * dying car leave the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Traffic : MonoBehaviour
{
	private static Traffic _instance;
	public List<GameObject> Cars = new List<GameObject>();

	public static Traffic Instance
	{
		get
		{
			if (_instance == null)
			{ _instance = FindObjectOfType<Traffic>(); }
			return _instance;
		}
	}

	void Start()
	{
		Cars.AddRange(GameObject.FindGameObjectsWithTag("Car"));
	}
}
