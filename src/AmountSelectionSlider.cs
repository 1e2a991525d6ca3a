/*
 * Runs a horizontal picker that slides one parent transform so the chosen child is in view. One
 * shared index serves two lists: amount items, stepped by the plus and minus buttons, and panels,
 * stepped by the arrow methods. Each step moves the index, makes the button at either end
 * non-interactable, then starts DOTween tweens. SetText highlights the chosen amount and raises
 * OnvalueChnage with the index, and SwitchPanel slides by a whole panel width. Both tween the same
 * parent's X position, with different step sizes.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AmountSelectionSlider : MonoBehaviour
{
    public Transform parent;
    public Transform[] amount;
    public Transform[] panels;
    public Button plusButton;
    public Button minusButton;
    private int index;
    /// <summary>
    /// A UnityEvent&lt;float&gt; raised from SetText, so the int index arrives as a float; index 2
    /// is passed as 2f.
    /// </summary>
    public OnValueChangeEvent OnvalueChnage;
    /// <summary>
    /// Set in Awake, so it refers to the last instance that woke.
    /// </summary>
    public static AmountSelectionSlider Instance;
    public float time = 1f;

    void Start()
    {
        SetText();
        SwitchPanel();
    }

    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so on that pass the reset and both
        // tweens run twice.
        index = 0;
        minusButton.interactable = false;
        plusButton.interactable = true;
        parent.transform.localPosition = new Vector3(0, 0, 0);
        SetText();
        SwitchPanel();
    }

    /// <summary>
    /// Only the chosen item and its two neighbours are tweened. At index 2 of five items, items 1
    /// and 3 go to half scale and half alpha, item 2 goes to full, and the parent moves to x -500
    /// (2 × -250). Items further away keep whatever state they last had. An empty amount array
    /// skips everything, including the event.
    /// </summary>
    void SetText()
    {
        if (amount.Length > 0)
        {
            if (index - 1 >= 0)
            {
                amount[index - 1].transform.DOScale(0.5f, time);
                amount[index - 1].GetComponent<TextMeshProUGUI>().DOFade(0.5f,time);
            }

            if (index + 1 < amount.Length)
            {
                amount[index + 1].transform.DOScale(0.5f, time);
                amount[index + 1].GetComponent<TextMeshProUGUI>().DOFade(0.5f, time);
            }

            amount[index].transform.DOScale(1f, time);
            amount[index].GetComponent<TextMeshProUGUI>().DOFade(1f, time);

            parent.transform.DOLocalMoveX(index * -250, time);

            OnvalueChnage?.Invoke(index);
        }
    }

    public void ResetValue()
    {
        index = 0;
        plusButton.interactable = true;
        minusButton.interactable = false;
        SetText();
    }
    
    [ContextMenu("Plus")]
    public void OnPlusButtonPressed()
    {
        // Stops at the last amount. With a single amount, index 0 is already the last, so a press
        // changes nothing.
        if (index == amount.Length - 1)
        {
            return;
        }

        index++;
        minusButton.interactable = true;
        if (index == amount.Length - 1)
        {
            plusButton.interactable = false;
        }

        SetText();
    }
    [ContextMenu("Minus")]
    public void OnMinusButtonPressed()
    {
        // The index never drops below 0. Plus is made interactable before the step because moving
        // away from the top end always makes plus usable again.
        if (index == 0)
        {
            return;
        }

        plusButton.interactable = true;
        index--;
        if (index == 0)
        {
            minusButton.interactable = false;
        }

        SetText();
    }
#region Insert amount
    private void SwitchPanel()
    {
        // Moves 1390 units per index over 0.25 s, against 250 units per index in SetText, on the
        // same parent.
        parent.transform.DOLocalMoveX(index * -1390, 0.25f);
    }

    public void OnRightArrow()
    {
        // Bounded by panels rather than amount, although the index and both buttons are shared
        // with the plus and minus path.
        if (index == panels.Length - 1)
        {
            return;
        }
        
        index++;
        minusButton.interactable = true;
        if (index == panels.Length - 1)
        {
            plusButton.interactable = false;
        }

        SwitchPanel();
    }

    public void OnLeftArrow()
    {
        if (index == 0)
        {
            return;
        }

        plusButton.interactable = true;
        index--;
        if (index == 0)
        {
            minusButton.interactable = false;
        }

        SwitchPanel();
    }

    #endregion
}

/// <summary>
/// Serializable so the event can be wired in the inspector.
/// </summary>
[Serializable]
public class OnValueChangeEvent : UnityEvent<float>
{
    
}
