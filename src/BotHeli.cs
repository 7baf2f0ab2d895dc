/*
 * Damageable helicopter: at zero health it leaves the enemy list and the scene.
 */
using UnityEngine;

public class BotHeli : MonoBehaviour
{
	public float health = 100;

	public void Damage(float damage)
	{
		health -= damage;
		if (health <= 0)
		{
			EnemiesManager.Instance.HelicopterBots.Remove(gameObject);
			Destroy(gameObject);
		}
	}
}
