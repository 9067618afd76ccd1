/*
 * Two lazily created static singletons for plain classes. The first read of instance builds one
 * object with new(), and every later read returns that same object. After DestroyInstance drops
 * the reference, the next read builds a fresh one. Each closed generic type has its own static
 * field.
 */
using System;
using UnityEngine;

namespace Utils
{
    public abstract class Singleton<_Ty> where _Ty : Singleton<_Ty>, new()
    {
        private static _Ty _instance;

        protected Singleton()
        {
        }

        public static _Ty instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new _Ty();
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

    /// <summary>
    /// Unlike Singleton, this holds any _Ty rather than a subclass of itself, so a type can expose
    /// an instance of another class. MailManager does this with MailAndroid.
    /// </summary>
    public abstract class SingletonInstance<_Ty> where _Ty : new()
    {
        private static _Ty _instance = default(_Ty);

        protected SingletonInstance()
        {
        }

        public static _Ty instance
        {
            get
            {
                if (_instance == null)
                {
                    // Only a class type is created here; otherwise InvalidCastException is thrown.
                    if (typeof(_Ty).IsClass)
                    {
                        _instance = new _Ty();
                    }
                    else
                    {
                        throw new InvalidCastException(typeof(_Ty).Name + " must be a class.");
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
            _instance = default(_Ty);
        }
    }
}
