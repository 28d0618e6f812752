// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject; its look-ups go to the GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public void GetComponentsInChildren<T>(List<T> results) => gameObject.GetComponentsInChildren(results);
    }
}
