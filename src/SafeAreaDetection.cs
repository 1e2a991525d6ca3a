/*
 * Polls Screen.safeArea every frame and raises the static OnSafeAreaChanged event only when the
 * area differs from the last stored value. The value read in Awake is never reported.
 */
using UnityEngine;

public class SafeAreaDetection : MonoBehaviour
{
    public delegate void SafeAreaChanged(Rect safearea);
    public static event SafeAreaChanged OnSafeAreaChanged;

    private Rect _safearea;

    private void Awake()
    {
        _safearea = Screen.safeArea;
    }

    private void Update()
    {
        if (_safearea != Screen.safeArea)
        {
            _safearea = Screen.safeArea;

            if (OnSafeAreaChanged != null)
                OnSafeAreaChanged(_safearea);
        }
    }
}
