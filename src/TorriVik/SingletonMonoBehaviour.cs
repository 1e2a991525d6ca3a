/*
 * Lets a MonoBehaviour subclass reach one live instance through the static Instance property,
 * which Awake fills in.
 */
using UnityEngine;

namespace TorriVik
{
    /// <summary>
    /// Unityのモノビヘイビア派生クラスがシングルトンパターンとして利用するためのベース。
    /// </summary>
    /// <typeparam name="Type">自身のクラス名</typeparam>
    [DisallowMultipleComponent]
    public abstract class SingletonMonoBehaviour<Type> : MonoBehaviour where Type : SingletonMonoBehaviour<Type>
    {
        /// <summary>
        /// When true, the first instance survives scene loads and later ones destroy their own
        /// GameObject; when false, each Awake overwrites the instance.
        /// </summary>
        public bool IsPersistence;
        /// <summary>
        /// 自身のインスタンスを保持するインスタンス変数。
        /// </summary>
        protected static Type m_Instance;

        /// <summary>
        /// プロパティ経由の読み取りしか分からないので、Getプロパティを実装してインスタンスを取得できるようにする。
        /// </summary>
        public static Type Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// Subclasses that override Awake must call base.Awake, or Instance is never set by them.
        /// </summary>
        protected virtual void Awake()
        {
            LoggerUtils.Log(this.gameObject.name + "instance", LogLevel.Verbose);
            if (IsPersistence)
            {
                if (m_Instance == null)
                {
                    m_Instance = this as Type;
                    DontDestroyOnLoad(this.gameObject);
                }
                else
                {
                    // 既に同クラスのインスタンスがある場合、自信を突破壊する
                    if (m_Instance != this as Type)
                    {
                        Destroy(this.gameObject);
                    }
                }
            }
            else
            {
                // For non-persistent objects, the last one to wake becomes Instance, with no
                // duplicate check.
                m_Instance = this as Type;
            }
        }

        /// <summary>
        /// Only logs; m_Instance is not cleared here, so Instance keeps referring to the destroyed
        /// object, which Unity's null comparison then reports as null.
        /// </summary>
        protected virtual void OnDestroy()
        {
            LoggerUtils.Log(this.gameObject.name + "destroy", LogLevel.Verbose);
        }
    }
}
