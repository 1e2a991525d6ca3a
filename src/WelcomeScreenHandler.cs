/*
 * Deactivates its own GameObject when ButtonHide is called, such as from a button's click event.
 */
using UnityEngine;

public class WelcomeScreenHandler : MonoBehaviour
{
    public void ButtonHide()
    {
        this.gameObject.SetActive(false);
    }
}
