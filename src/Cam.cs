/*
 * Exposes the scene camera and its transform through static fields set in Awake.
 */
using UnityEngine;

public class Cam : MonoBehaviour
{
    public static Transform t;
    public static Camera c;


    private void Awake()
    {
        c = GetComponent<Camera>();
        t = transform;
    }

}
