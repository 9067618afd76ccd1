/*
 * Gives a MonoBehaviour subclass a lazily found static instance. The first read looks for an
 * existing component of that type in the scene. If none is found, it creates a new GameObject
 * named after the type's full name and adds the component. DestroyInstance only clears the
 * reference and leaves the GameObject in place, so the next read may find that same object again.
 */
using UnityEngine;

namespace Utils
{
    public abstract class SingletonObject<_Ty> : UnityEngine.MonoBehaviour where _Ty : SingletonObject<_Ty>
    {
        private static _Ty _instance;

        protected SingletonObject()
        {
        }

        public static _Ty instance
        {
            get
            {
                if (null == _instance)
                {
                    string objname = typeof(_Ty).ToString();
                    _instance = UnityEngine.GameObject.FindObjectOfType<_Ty>();
                    if (null == _instance)
                    {
                        GameObject go = new GameObject(objname);
                        _instance = go.AddComponent<_Ty>();
                    }
                }
                return _instance;
            }
        }

        public static _Ty Get()
        {
            return instance;
        }

        public static void DestroyInstance()
        {
            _instance = null;
        }
    }
}
