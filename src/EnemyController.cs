/*
 * Has no members; LevelManager finds enemies by it to hide and reveal them.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
	
}
