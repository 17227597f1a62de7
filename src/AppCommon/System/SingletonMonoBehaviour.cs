/*
 * Gives a MonoBehaviour type one instance that survives scene loads: Instance finds an existing
 * object on first use, while Awake registers the first object, keeps it across loads and destroys
 * later duplicates before their Init runs.
 */
using System;
using UnityEngine;

namespace Seldalia.AppCommon.System
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    //インスタンス取得
                    Type type = typeof(T);
                    // The search runs only while nothing is cached; when no object is found, an
                    // error is logged and null is returned.
                    instance = (T)FindObjectOfType(type);

                    if (instance == null)
                    {
                        Debug.LogError(type + "をアタッチしているGameObjectがありませんでした。", null);
                    }
                }

                return instance;
            }
        }

        void Awake()
        {
            // An object that Instance already found before this Awake is kept the same way.
            if (instance == null || instance == this)
            {
                //Awake元をインスタンスに登録
                instance = this as T;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                if (instance != this)
                {
                    Destroy(gameObject);
                    return;
                }
            }

            Init();
        }

        protected virtual void Init() { }
    }
}
