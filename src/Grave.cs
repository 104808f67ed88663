/*
 * Gives a gravestone a random sprite and grows it into place with a damped spring on its scale,
 * started from Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grave : MonoBehaviour
{
    void Awake()
    {
        StartCoroutine(PopIntoExistence());
        // sprites must hold at least one sprite, because index 0 is picked even from an empty
        // range.
        GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
    } 
    public Sprite[] sprites;
	
	IEnumerator PopIntoExistence()
	{
		Vector3 finalSize = Vector3.one * transform.localScale.z * Random.Range(0.9f, 1.1f);
		// Starts squashed at (0.3, 0, 0) while scaleVel begins at (1, 15, 0), so height shoots up
		// first and overshoots.
		transform.localScale = new Vector3(0.3f, 0f, 0f);

		bool flipped = Random.Range(0, 2) == 0;
		
		Vector3 scaleVel = new Vector3(1f, 15f, 0f);
		
		while (true)
		{
			yield return new WaitForFixedUpdate();
			
			//proper interpolation as if it was framerate nonreliant
			scaleVel+= (finalSize - transform.localScale) * 0.2f / Time.fixedDeltaTime;
			// With finalSize 1 and z starting at 0, the first step gives scaleVel.z = 0.2/dt ×
			// 0.75 and z = 0.15.
			scaleVel *= 0.75f;
			
			transform.localScale += Time.fixedDeltaTime * scaleVel;
			
			// Only the z axis decides when the spring has settled; x and y are snapped along with
			// it.
			if (Mathf.Abs(scaleVel.z) < 0.01f)
			{
				if (Mathf.Abs(finalSize.z - transform.localScale.z) < 0.01f)
				{
					transform.localScale = finalSize;
					break;
				}
			}
		}
	}
}
