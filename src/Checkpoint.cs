/*
 * Marks a checkpoint by its index; it has no behaviour of its own.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	public int checkpointIndex;
}
