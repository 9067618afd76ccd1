/*
 * Gives a MonoBehaviour subclass a static instance that is registered in Awake rather than created
 * on demand. Until a component of that type has run Awake, instance is null. A later component
 * logs a warning and replaces the earlier one. Subclasses that override Awake must call base.Awake
 * to be registered.
 */
using UnityEngine;

namespace Utils
{
    public abstract class SingletonComponent<_Ty> : UnityEngine.MonoBehaviour where _Ty : SingletonComponent<_Ty>
    {
        private static _Ty _instance;

        protected SingletonComponent()
        {

        }

        public static _Ty instance
        {
            get
            {
                return _instance;
            }
        }

        public static _Ty Get()
        {
            return instance;
        }

        protected virtual void Awake()
        {
            if (_instance != null)
            {
                UnityEngine.Debug.LogWarning("Object Already instantited, check if you have duplicated objects in the scene.");
            }
            _instance = (_Ty)this;
        }
    }
}
