/*
 * Keeps the UI camera's orthographic size matched to the screen and tells listeners about it. Init
 * must run first: it recursively collects every descendant of _ListenersRoot that carries an
 * IFUICameraListener component, skipping duplicates, and then applies the resize. Every such
 * component on each collected object gets OnResize with this camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class FUICamera : MonoBehaviour 
{
    public bool _SnapToWidth;
    public float _Width;
    public Transform _ListenersRoot;
    public List<GameObject> _Listeners;

    public void Init()
    {
        FindListeners(_ListenersRoot);
        OnResize();
    }
	
    void OnResize()
    {
        if (_SnapToWidth)
        {
            float aspectRatio = (float)Screen.width / Screen.height;
            // Makes the visible world width equal _Width: with _Width 10 on 1920x1080 the size is
            // 2.8125, and 2 * 2.8125 * 16/9 = 10.
            GetComponent<Camera>().orthographicSize = _Width * 0.5f / aspectRatio;
        }

        // notify all of the listeners
        foreach (GameObject go in _Listeners)
        {
            var cs = go.GetComponents(typeof(IFUICameraListener));
            foreach (IFUICameraListener cl in cs)
                cl.OnResize(GetComponent<Camera>());
        }
    }

    void FindListeners(Transform parent)
    {
        if (parent == null)
            return;

        for (int i=0; i<parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            var cs = child.GetComponents(typeof(IFUICameraListener));
            if (cs.Length > 0 && !_Listeners.Contains(child.gameObject))
                _Listeners.Add(child.gameObject);
            FindListeners(child);
        }
    }
}
