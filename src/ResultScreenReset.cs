/*
 * Scrolls the assigned ScrollRect back to the top each time the object is enabled, since a value
 * of 1 is the top end.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultScreenReset : MonoBehaviour
{
    public ScrollRect scroll;

    private void OnEnable()
    {
        scroll.verticalNormalizedPosition = 1;
    }
}
