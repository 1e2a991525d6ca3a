/*
 * Base contract for screens that can be shown, hidden and respond to a back action.
 */
using UnityEngine;

public abstract class UIHandler : MonoBehaviour
{
    public abstract void ShowMe();
    public abstract void HideMe();
    public abstract void OnBack();
   
}
