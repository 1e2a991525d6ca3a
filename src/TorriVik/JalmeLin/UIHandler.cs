/*
 * Contract every screen implements: show itself, hide itself and react to back.
 */
using UnityEngine;



namespace TorriVik.JalmeLin
{
    
    public abstract class UIHandler : MonoBehaviour
    {
        public abstract void ShowMe();

        public abstract void HideMe();

        public abstract void OnBack();
    }
}
