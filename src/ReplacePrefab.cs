/*
 * Stores a prefab reference and a go flag, and runs in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class ReplacePrefab : MonoBehaviour {
    public GameObject newprefab;
    public bool go;

}
