/*
 * Spawns a plant that springs up from zero scale, stays 3–5 s, then shrinks away and destroys
 * itself. Its child MouseControllables are locked while it grows and unlocked once the scale
 * passes 0.8. Those still attached are locked again before it shrinks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Plant : MonoBehaviour
{
	float lifetime;
    void Awake()
    {
		transform.position += offset;
		
		lifetime = Random.Range(3f, 5f);
		
		StartCoroutine(BouncySpawn());
    }
	
	public Vector3 offset;
	
	IEnumerator BouncySpawn()
	{
		MouseControllable[] m = GetComponentsInChildren<MouseControllable>();
		if (m != null)
		{
			foreach (MouseControllable a in m)
				a.controllable = false;
		}
		
		float finalSize = transform.localScale.z * Random.Range(0.95f, 1.05f);
		
		bool invertX = UnityEngine.Random.Range(0, 2) == 0;
		
		transform.localScale = Vector3.zero;
		
		float velocity = 0;
		
		bool yieldedFruit = false;
		
		while(true)
		{
			yield return new WaitForFixedUpdate();
			
			//tought physics shit, don't judge it
			velocity += ((finalSize - transform.localScale.z) * 0.05F / Time.fixedDeltaTime);
			// Damped spring on the z scale: with finalSize 1 the first step gives velocity 0.05/dt
			// × 0.85 = 0.0425/dt, so z becomes 0.0425, and later steps overshoot and settle.
			velocity *= 0.85f;//velocity replação de atrito
			
			//apply vel()
			float z = transform.localScale.z + velocity * Time.fixedDeltaTime;
			
			// invertX mirrors the plant with a negative x scale, while z stays positive and drives
			// every check.
			transform.localScale = new Vector3(invertX ? -z : z, z, z);
			
			if (!yieldedFruit)
			{
				if (z > 0.8f)
				{
					yieldedFruit = true;
					if (m != null)
					{
						foreach (MouseControllable a in m)
						{
							a.controllable = true;
						}
					}
				}
			}
			
			// Settles only when velocity and error both fall under 0.01, then snaps to the exact
			// size.
			if (Mathf.Abs(velocity) < 0.01f)
			{
				if (Mathf.Abs(finalSize - transform.localScale.z) < 0.01f)
				{
					Vector3 a = finalSize * Vector3.one;
					if (invertX) a.x *= -1;
					transform.localScale = a;
					break;
				}
			}
		}
		
		
		yield return new WaitForSeconds(lifetime);
		
		if (m != null)
		{
			foreach (MouseControllable a in m)
			{
				if (a == null)
					continue;
				
				if (a.transform == null)
					continue;
				
				// Children already detached from the plant keep their controllable state; only
				// those still parented are locked.
				if (a.transform.parent != null)
				{
					a.controllable = false;
				}
			}
		}
		
		while (true)
		{
			yield return new WaitForFixedUpdate();
			
			
			// Shrinks 10% per fixed step; from scale 1, z falls below 0.01 after 44 steps (0.9^44
			// ≈ 0.0097), and then the object is destroyed.
			transform.localScale *= 0.9f;
			
			if (transform.localScale.z < 0.01f)
			{
				Destroy(gameObject);
			}
		}
	}
}
