/*
 * Has no members; its presence on an object is all it adds.
 */
using UnityEngine;

public class EnemyTrig : MonoBehaviour
{
}
