/*
 * Provides two singleton bases. Singleton<T> creates its instance eagerly through Activator when
 * its statics are first used and calls the virtual Init from the base constructor.
 * SingletonMonoBehaviour<T> finds its instance lazily in the loaded scenes, keeps the first one
 * across scene loads and destroys the GameObjects of later duplicates in Awake.
 */
using System;
using UnityEngine;

namespace Seldalia.AppCommon.System
{
    public class Singleton<T>
        where T : new()
    {
        public static T Instance { get; private set; } = Activator.CreateInstance<T>();

        protected Singleton()
        {
            this.Init();
        }

        protected virtual void Init()
        {
        }
    }

    public class SingletonMonoBehaviour<T> : MonoBehaviour
        where T : MonoBehaviour
    {

        // インスタンス
        private static T instance;

        // インスタンスへのアクセサを提供する
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    Type targetType = typeof(T);
                    instance = (T)FindObjectOfType(targetType);

                    // GameObjectが見つからなかったらエラーログを出す
                    if (instance == null)
                    {
                        Debug.LogError(targetType.ToString() + "をアタッチしているGameObjectがありませんでした。");
                    }
                }
                // Returns null after logging the error when no loaded object has the component.
                return instance;
            }
        }

        private void Awake()
        {
            // もし、インスタンスが既に存在していて、このクラスのインスタンスではなかったら
            if(instance != null)
            {
                if (instance != this)
                {
                    // Destroys the whole GameObject, so any other components on a duplicate go
                    // too, and Init never runs for it.
                    Destroy(gameObject);
                    return;
                }
            }
            else
            {
                // インスタンスが初めて生成された際に登録する
                instance = this as T;
            }
            // Instanceの参照でAwake前に登録された場合もシーンをまたいで残す
            DontDestroyOnLoad(gameObject);

            // 初期化
            Init();
        }

        protected virtual void Init()
        {

        }
    }
}
