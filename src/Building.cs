/*
 * Damageable building, destroyed once its health of 100 reaches zero.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
	public float health = 100;

	public void Damage(float damage)
	{
		health -= damage;
		if (health <= 0)
		{
			Destroy(gameObject);
		}
	}
}
