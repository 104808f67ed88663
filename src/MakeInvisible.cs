/*
 * Hides the object's SpriteRenderer as soon as it wakes.
 */
using UnityEngine;

public class MakeInvisible : MonoBehaviour
{
	void Awake()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}
}
