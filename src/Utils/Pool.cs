/*
 * Creates a fixed number of inactive copies of a prefab up front and hands one out by activating
 * it. An object counts as free whenever it is inactive, so callers give it back by deactivating
 * it. The pool never grows: when every object is active, both Get methods return null. Clear
 * deactivates all objects at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public class Pool
    {
        private List<GameObject> _list;

        public Pool(Object prefab, int capacity, GameObject parent = null)
        {
            Create(prefab, capacity, parent);
        }

        private void Create(Object prefab, int capacity, GameObject parent)
        {
            _list = new List<GameObject>();
            for (int i = 0; i < capacity; ++i)
            {
                // The cast needs prefab to be a GameObject; any other Object type throws
                // InvalidCastException.
                GameObject obj = (GameObject)GameObject.Instantiate(prefab);
                obj.SetActive(false);
                _list.Add(obj);
                if (null != parent)
                {
                    // Each copy is reparented with its local position, rotation and scale reset.
                    Tools.AddChild(parent, obj, true);
                }
            }
        }

        /// <summary>
        /// Returns the first inactive object that has a _Ty component and activates it. Inactive
        /// objects without the component are skipped and stay inactive.
        /// </summary>
        public _Ty Get<_Ty>() where _Ty : Component
        {
            GameObject o = null;

            for (int i = 0; i < _list.Count; ++i)
            {
                o = _list[i];
                if (!o.activeSelf)
                {
                    _Ty r = o.GetComponent<_Ty>();
                    if (null != r)
                    {
                        o.SetActive(true);
                        return r;
                    }
                }
            }

            return null;
        }

        public GameObject Get()
        {
            GameObject o = null;

            for (int i = 0; i < _list.Count; ++i)
            {
                o = _list[i];
                if (!o.activeSelf)
                {
                    o.SetActive(true);
                    return o;
                }
            }

            return null;
        }

        public void Clear()
        {
            for (int i = 0; i < _list.Count; ++i)
            {
                _list[i].SetActive(false);
            }
        }
    }

}
