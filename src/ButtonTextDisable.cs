/*
 * Copies the sibling Button's interactable state onto its child TMP text each time the object is
 * enabled. When the button is interactable the text gets full alpha and the onValueChangedButton
 * event fires; otherwise the text gets half alpha. CheckForTextAlpha is public so it can be run
 * again after the button state changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonTextDisable : MonoBehaviour
{
    [SerializeField] private UnityEvent onValueChangedButton;
    
    
    void Awake()
    {
     
    }

    private void OnEnable()
    {
        CheckForTextAlpha();
    }
    
    public void CheckForTextAlpha()
    {
        if (gameObject.GetComponent<Button>().interactable)
        {
            gameObject.GetComponentInChildren<TMPro.TMP_Text>().alpha = 1;

            onValueChangedButton?.Invoke();
        }
        else
        {
            gameObject.GetComponentInChildren<TMPro.TMP_Text>().alpha = 0.5f;
        }
    }
}
