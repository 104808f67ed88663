/*
 * Attaches as a component, but its Awake and FixedUpdate bodies are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopDownController : MonoBehaviour {

	void Awake () {
		
	}

	void FixedUpdate () {
	}
}
