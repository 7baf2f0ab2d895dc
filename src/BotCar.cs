/*
 * Damageable car: at zero health it leaves Traffic's list and the scene.
 */
using UnityEngine;

public class BotCar : MonoBehaviour
{
	public float health = 100;

	public void Damage(float damage)
	{
		health -= damage;
		if (health <= 0)
		{
			Traffic.Instance.Cars.Remove(gameObject);
			Destroy(gameObject);
		}
	}
}
