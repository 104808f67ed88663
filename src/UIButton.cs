/*
 * Click forwards to the protected OnClick action, which subclasses can assign.
 */
using System;
using UnityEngine;

public class UIButton : MonoBehaviour {

    protected Action OnClick;

    public void Click()
    {
        OnClick.DoIfNotNull();
    }
}
