/*
 * Start lists the active objects tagged Heli. Instance, found again lazily once destroyed, lets a
 * helicopter leave the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemiesManager : MonoBehaviour
{
	private static EnemiesManager _instance;
	public List<GameObject> HelicopterBots = new List<GameObject>();

	public static EnemiesManager Instance
	{
		get
		{
			if (_instance == null)
			{ _instance = FindObjectOfType<EnemiesManager>(); }
			return _instance;
		}
	}

	void Start()
	{
		HelicopterBots.AddRange(GameObject.FindGameObjectsWithTag("Heli"));
	}
}
