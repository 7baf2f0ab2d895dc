/*
 * Waypoint trigger: when the Player enters, it hands car1's bot this point's cached position as
 * its next target, in order.
 */
using UnityEngine;

public class gPoint : MonoBehaviour {

public int id;
public bool on;
public Vector3 _pv = Vector3.zero;

	void Start () {
		if (GameObject.Find("p"+id) != null){
						// Cached once at start; stays zero if no object named "p"+id exists.
						_pv = GameObject.Find("p"+id).transform.position;
		}
	}

	void OnTriggerEnter(Collider coll) {
		if ((coll.tag == "Player")&& (GameObject.Find("p" +id) !=null)){
			on = true;
			Debug.Log("направление на точку ");Debug.Log(id);
			GameObject car = GameObject.Find("car1");
				// Advances only in sequence: id 3 updates the car only when botPoint is 2.
				if ((car !=null)&&(car.GetComponent<CarController>().botPoint == id-1)){
					car.GetComponent<CarController>().botPoint = id;
					car.GetComponent<CarController>().botPT = _pv;
				} 
		}
	}
	
	void Update () {
		
	}
}
