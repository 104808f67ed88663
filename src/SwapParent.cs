/*
 * In edit mode, when go is set, gizmo drawing reparents the object under newParent and then
 * removes this component.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SwapParent : MonoBehaviour {
    public Transform newParent;
    public bool go;

    private void OnDrawGizmos()
    {
        if (go)
        {
            transform.parent = newParent;
            DestroyImmediate(this);
            
        }
    }
}
