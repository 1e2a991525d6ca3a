/*
 * Drives three kinds of snapping scroll bars, chosen by Type. Selection scrolls game-mode cards,
 * Value scrolls a list of numeric values, and Option scrolls the value lists. In each kind the
 * item nearest the bar is enlarged and the others shrink to 0.9. When the user lets go, a DOTween
 * moves the bar onto that item's entry in SnapPoints. Choosing a card type through OptionsManager
 * shows one value list, points ValueScroll at it and resets that list's own ScrollSnapping. The
 * per-frame snapping coroutines read the left mouse button to decide whether a drag has ended.
 * SnapPoints, SelectionCardsData and Values are matched by index.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

public class ScrollSnapping : MonoBehaviour
{

    public enum ScrollType
    {
        Selection, Value, Option
    };
    /// <summary>
    /// Decides which bar, index field and item list every other method uses.
    /// </summary>
    public ScrollType Type;

    [Space]
    [TextArea(3, 10)]
    public string Info = "Snap Points and Card Data should be in the same order";

    public Scrollbar SelectionScrollBar;
    public Scrollbar ValueScrollBar;
    /// <summary>
    /// One bar value per item. For example, three items might use 0, 0.5 and 1.
    /// </summary>
    public List<float> SnapPoints;
    public List<SelectionModeData> SelectionCardsData;
    public List<Transform> Values;
    public GameObject PracticeOptions;
    public RectTransform PoolOptions;
    public RectTransform OtherOptions;
    public GameObject PointValues;
    public GameObject PoolValues;
    public GameObject DealValues;
    public ScrollRect ValueScroll;

    /// <summary>
    /// Index of the enlarged card in the Selection kind. ValueIndex and OptionIndex play the same
    /// role for the Value and Option kinds.
    /// </summary>
    private int NearestIndex;
    private float CurrentDistance;
    private bool IsSnapping;
    /// <summary>
    /// Set while a TapScroll tween runs, so that ScaleUpdate does not start the release-snap
    /// coroutine.
    /// </summary>
    private bool IsTapping;
    /// <summary>
    /// Tween that slides OtherOptions. It is kept so that a new card choice can stop the previous
    /// slide first.
    /// </summary>
    private Tween OptionTween;

    public int ValueIndex;
    private float ValueDistance;
    private bool IsValueSnapping;

    private int OptionIndex;
    private float OptionDistance;
    private bool IsOptionSnapping;

    /// <summary>
    /// PointValue shows the centred value's text, and PointPrice shows that value multiplied by 80.
    /// </summary>
    public TMP_Text PointValue, PointPrice;

    // Value Slider
    ScrollSnapping pointSnapping;
    ScrollSnapping poolSnapping;
    ScrollSnapping dealSnapping;
    public GameObject Value;
    public Transform Obj;
    int valueSlider;

    /// <summary>
    /// Only the Selection and Option kinds look up the ScrollSnapping on the three value lists. The
    /// Value kind leaves them null, so code that uses them either checks for null first or runs
    /// only for the Option kind.
    /// </summary>
    private void Awake()
    {
        if (Type == ScrollType.Option || Type == ScrollType.Selection)
        {
            pointSnapping = PointValues.GetComponent<ScrollSnapping>();
            poolSnapping = PoolValues.GetComponent<ScrollSnapping>();
            dealSnapping = DealValues.GetComponent<ScrollSnapping>();
        }
    }

    private void OnEnable()
    {
        // Each enable starts again from the first item.
        ResetData();
    }

    /// <summary>
    /// Moves the bar for the current Type to its first snap point and restyles the items. After 0.1
    /// s it sets whichever bars are assigned back to 0, even if SnapPoints[0] is not 0.
    /// </summary>
    public async void ResetData()
    {
        switch (Type)
        {
            case ScrollType.Selection:
                SelectionScrollBar.value = 0;
                // Fields are passed by ref, so SnapStart resets the index field that matches this
                // Type.
                SnapStart(ref SelectionScrollBar, ref NearestIndex);
                break;
            case ScrollType.Value:
                ValueScrollBar.value = 0;
                SnapStart(ref ValueScrollBar, ref ValueIndex);
                break;
            case ScrollType.Option:
                ValueScrollBar.value = 0;
                SnapStart(ref ValueScrollBar, ref OptionIndex);
                break;
        }

        await Task.Delay(TimeSpan.FromSeconds(.1f));

        if (SelectionScrollBar != null)
            SelectionScrollBar.value = 0;

        if (ValueScrollBar != null)
            ValueScrollBar.value = 0;
    }

    /// <summary>
    /// Sets the index to 0, places the bar on the first snap point, and styles item 0 as current
    /// and every other item as inactive. SnapPoints must hold at least one entry, and the matching
    /// item list needs at least as many entries as SnapPoints.
    /// </summary>
    void SnapStart(ref Scrollbar bar, ref int index)
    {
        index = 0;
        if (bar != null)
            bar.value = SnapPoints[index];

        for (int i = 0; i < SnapPoints.Count; i++)
        {
            if (i == index)
            {
                switch (Type)
                {
                    case ScrollType.Option: break;
                    case ScrollType.Selection:
                        SelectionCardsData[i].Card.localScale = Vector2.one;
                        // The first card's type also decides which options and value list are
                        // shown.
                        OptionsManager(SelectionCardsData[i].Type);
                        break;
                    case ScrollType.Value:
                        Values[i].localScale = Vector2.one;
                        Values[i].GetComponent<TMP_Text>().color = Color.white;

                        Value.SetActive(true);
                        PointValue.text = (Values[i].GetComponent<TMP_Text>().text);
                        // The text must parse as a whole number, or Convert.ToInt32 throws a
                        // FormatException. For example, "5" gives "400".
                        if (PointPrice != null) { PointPrice.text = ((Convert.ToInt32(Values[i].GetComponent<TMP_Text>().text)) * 80).ToString(); }

                        break;
                }
            }
            else
            {
                switch (Type)
                {
                    case ScrollType.Option: break;
                    case ScrollType.Selection:
                        SelectionCardsData[i].Card.localScale = Vector2.one * 0.9f;
                        break;
                    case ScrollType.Value:
                        Values[i].localScale = Vector2.one * 0.9f;
                        Values[i].GetComponent<TMP_Text>().color = Color.gray;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Called as the selection bar moves. It picks the card nearest the bar, restyles the cards
    /// and, when no snap or tap is in progress, starts the release-snap coroutine.
    /// </summary>
    public void ScaleUpdate()
    {
        // Distance to the current card is the bar to beat. A later index replaces it only if that
        // index is strictly closer and still shrunk.
        CurrentDistance = Mathf.Abs(SnapPoints[NearestIndex] - SelectionScrollBar.value);

        for (int i = 0; i < SnapPoints.Count; i++)
        {
            // Example: snap points 0, 0.5 and 1, bar at 0.6, nearest 0. The start distance is 0.6.
            // Index 1 at 0.1 wins and the distance becomes 0.1. Index 2 at 0.4 does not win and
            // shrinks if it was enlarged.
            if (Mathf.Abs(SnapPoints[i] - SelectionScrollBar.value) < CurrentDistance && NearestIndex != i && SelectionCardsData[i].Card.localScale.x < 1)
            {
                SelectionCardsData[i].Card.DOScale(Vector2.one, .1f);

                NearestIndex = i;
                // Changing the centred card also switches the options and value list to that
                // card's type.
                OptionsManager(SelectionCardsData[i].Type);

                // The distance is recomputed so that the remaining indices must beat the new
                // winner.
                CurrentDistance = Mathf.Abs(SnapPoints[NearestIndex] - SelectionScrollBar.value);
            }
            else if (NearestIndex != i && SelectionCardsData[i].Card.localScale.x > 0.9f)
            {
                SelectionCardsData[i].Card.DOScale(Vector2.one * 0.9f, .1f);
            }
        }

        // The IsSnapping flag keeps a single snap coroutine running at a time; none starts while a tap tween runs.
        if (!IsSnapping && !IsTapping)
        {
            StartCoroutine(Snapping());

        }
        // Index 0 and indices above 3 leave the heading text unchanged.
        switch (NearestIndex)
        {
            case 1:
                GameTypeSelectionClubRummy.Instance.pointValue.text = "Select Point Value";
                break;
            case 2:
                GameTypeSelectionClubRummy.Instance.pointValue.text = "Select Your Buy in Amount";
                break;
            case 3:
                GameTypeSelectionClubRummy.Instance.pointValue.text = "Select Your Buy in Amount";
                break;


        }
    }

    /// <summary>
    /// Tweens the selection bar to one card's snap point over 0.1 s, restyling the cards on every
    /// step. IsTapping stays set until the tween completes, so the release snap waits until then.
    /// index must be within SnapPoints.
    /// </summary>
    public void TapScroll(int index)
    {
        IsTapping = true;
        DOTween.To(() => SelectionScrollBar.value,
            x => SelectionScrollBar.value = x,
                 SnapPoints[index], .1f)
                .OnUpdate(() =>
                {
                    ScaleUpdate();
                })
                .OnComplete(() =>
                {
                    IsTapping = false;
                    // One more update after IsTapping clears, so the card at the final position is
                    // applied and the release-snap check runs.
                    ScaleUpdate();
                });
    }

    /// <summary>
    /// Waits one frame and compares the bar's value. If it moved by more than 0.1 while the button
    /// is up, it restyles and checks again on the next frame. Once it has slowed, it tweens onto
    /// the nearest snap point. If the button is still held, it does nothing.
    /// </summary>
    IEnumerator Snapping()
    {
        IsSnapping = true;
        float scrollVal = SelectionScrollBar.value;
        yield return null;

        if (Mathf.Abs(SelectionScrollBar.value - scrollVal) > 0.1f && !Input.GetMouseButton(0))
        {
            ScaleUpdate();
            // The nested coroutine runs up to its first yield immediately, so ScaleUpdate here
            // does not start a second one.
            StartCoroutine(Snapping());
        }
        else if (!Input.GetMouseButton(0))
        {
            DOTween.To(() => SelectionScrollBar.value,
                x => SelectionScrollBar.value = x,
                SnapPoints[NearestIndex], .1f);

            ScaleUpdate();
        }
        IsSnapping = false;
    }

    /// <summary>
    /// Limits val to the range 1 to 3 before casting it to CardType. For example, 0 becomes 1 and 5
    /// becomes 3.
    /// </summary>
    public void ToggleHandler(int val)
    {
        val = val < 1 ? 1 : val > 3 ? 3 : val;

        var type = (CardType)val;

        OptionsManager(type);
    }

    /// <summary>
    /// Rearranges the options area for a card type. Pool slides OtherOptions to y -425 and then
    /// shows PoolOptions. Every other type hides PoolOptions first and slides to y -185. Then it
    /// turns PracticeOptions on or off, shows the matching value list and points ValueScroll at it.
    /// </summary>
    void OptionsManager(CardType type)
    {
        if (type == CardType.Pool)
        {
            if (OptionTween != null)
                OptionTween.Kill();

            float yPos = OtherOptions.anchoredPosition.y;
            // The tween animates a captured local float. OnUpdate copies that float into the y
            // position and keeps x as it is.
            OptionTween = DOTween.To(() => yPos, x => yPos = x, -425, .25f)
                .OnUpdate(() =>
                {
                    OtherOptions.anchoredPosition = new Vector2(OtherOptions.anchoredPosition.x, yPos);
                }).OnComplete(() =>
                {
                    PoolOptions.gameObject.SetActive(true);
                    // The first toggle found under PoolOptions is turned on once the panel is
                    // visible.
                    PoolOptions.GetComponentInChildren<Toggle>().isOn = true;
                }
                );

            // The first toggle under OtherOptions is always left on, whichever type is chosen.
            if (!OtherOptions.GetComponentInChildren<Toggle>().isOn)
                OtherOptions.GetComponentInChildren<Toggle>().isOn = true;
        }
        else
        {
            if (OptionTween != null)
                OptionTween.Kill();

            PoolOptions.gameObject.SetActive(false);

            float yPos = OtherOptions.anchoredPosition.y;
            OptionTween = DOTween.To(() => yPos, x => yPos = x, -185, .25f)
                .OnUpdate(() =>
                {
                    OtherOptions.anchoredPosition = new Vector2(OtherOptions.anchoredPosition.x, yPos);
                });

            if (!OtherOptions.GetComponentInChildren<Toggle>().isOn)
                OtherOptions.GetComponentInChildren<Toggle>().isOn = true;
        }

        if (type == CardType.Practice)
        {
            if (PracticeOptions != null)
                PracticeOptions.SetActive(true);
        }
        else
        {
            if (PracticeOptions != null)
                PracticeOptions.SetActive(false);
        }

        switch (type)
        {
            case CardType.Point:
                PointValues.SetActive(true);
                PoolValues.SetActive(false);
                DealValues.SetActive(false);
                Value.SetActive(true);
                // ScrollRect drags now move this list. The value list's own ScrollSnapping is
                // reset to its first value.
                ValueScroll.content = PointValues.GetComponent<RectTransform>();

                pointSnapping?.ResetData();

                break;
            case CardType.Pool:
                PointValues.SetActive(false);
                PoolValues.SetActive(true);
                DealValues.SetActive(false);
                Value.SetActive(false);
                ValueScroll.content = PoolValues.GetComponent<RectTransform>();

                break;
            case CardType.Deal:
                PointValues.SetActive(false);
                PoolValues.SetActive(false);
                DealValues.SetActive(true);
                Value.SetActive(false);
                ValueScroll.content = DealValues.GetComponent<RectTransform>();

                break;
            // Practice reuses the point value list and also resets the show-me toggle on the club
            // rummy selection screen if that instance exists.
            case CardType.Practice:
                PointValues.SetActive(true);
                PoolValues.SetActive(false);
                DealValues.SetActive(false);
                Value.SetActive(true);
                ValueScroll.content = PointValues.GetComponent<RectTransform>();

                pointSnapping?.ResetData();
                GameTypeSelectionClubRummy.Instance?.ResetToggleShowMe();


                break;
        }
    }

    void SelectPoolOption(Vector2 vector)
    { }

    void SelectDealOption(Vector2 vector)
    { }

    public void SelectPointOption(Vector2 vector)
    {
    }


    /// <summary>
    /// Same nearest-item rule as ScaleUpdate, applied to the value list. The winner is enlarged,
    /// coloured white and written to PointValue and PointPrice. Items that are no longer current
    /// shrink and turn grey. It returns at once if this object is inactive.
    /// </summary>
    public void ValueScaleEffect()
    {
        if (!gameObject.activeSelf) return;

        ValueDistance = Mathf.Abs(SnapPoints[ValueIndex] - ValueScrollBar.value);

        for (int i = 0; i < SnapPoints.Count; i++)
        {
            if (Mathf.Abs(SnapPoints[i] - ValueScrollBar.value) < ValueDistance && ValueIndex != i && Values[i].localScale.x < 1)
            {
                Values[i].DOScale(Vector2.one, .1f);
                Values[i].GetComponent<TMP_Text>().color = Color.white;
                PointValue.text = (Values[i].GetComponent<TMP_Text>().text);
                // Example: a centred value of "10" shows a price of "800".
                if (PointPrice != null) { PointPrice.text = ((Convert.ToInt32(Values[i].GetComponent<TMP_Text>().text)) * 80).ToString(); }
                ValueIndex = i;

                ValueDistance = Mathf.Abs(SnapPoints[ValueIndex] - ValueScrollBar.value);
            }
            else if (ValueIndex != i && Values[i].localScale.x > 0.9f)
            {
                Values[i].DOScale(Vector2.one * 0.9f, .1f);
                Values[i].GetComponent<TMP_Text>().color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Tweens the value bar onto the current value's snap point over 0.2 s, restyling on each step.
    /// For the Option kind it then reconnects ValueScroll's listener.
    /// </summary>
    public void SnapValue()
    {
        if (!gameObject.activeSelf) return;

        DOTween.To(() => ValueScrollBar.value,
            x => ValueScrollBar.value = x,
            SnapPoints[ValueIndex],
            .2f).OnUpdate(() =>
            {
                ValueScaleEffect();
            }).OnComplete(() =>
            {
                if (Type == ScrollType.Option)
                {
                    if (pointSnapping.gameObject.activeSelf)
                    {
                        // RemoveAllListeners clears only listeners added from code, so exactly one
                        // of these handlers remains attached. The handler follows whichever of the
                        // point, pool or deal lists is active, checked in that order.
                        ValueScroll.onValueChanged.RemoveAllListeners();
                        ValueScroll.onValueChanged.AddListener(vector => SelectPointOption(vector));
                    }
                    else if (poolSnapping.gameObject.activeSelf)
                    {
                        ValueScroll.onValueChanged.RemoveAllListeners();
                        ValueScroll.onValueChanged.AddListener(vector => SelectPoolOption(vector));
                    }
                    else if (dealSnapping.gameObject.activeSelf)
                    {
                        ValueScroll.onValueChanged.RemoveAllListeners();
                        ValueScroll.onValueChanged.AddListener(vector => SelectDealOption(vector));
                    }
                }
            });
    }

    /// <summary>
    /// Value-list version of Snapping. When the drag slows with the button up, it tweens onto
    /// ValueIndex. IsValueSnapping is cleared only when that tween completes.
    /// </summary>
    IEnumerator ValueSnapping()
    {
        IsValueSnapping = true;
        float scrollVal = ValueScrollBar.value;
        yield return null;

        if (Mathf.Abs(ValueScrollBar.value - scrollVal) > 0.1f && !Input.GetMouseButton(0))
        {
            ValueScaleEffect();
            StartCoroutine(ValueSnapping());
        }
        else if (!Input.GetMouseButton(0))
        {
            DOTween.To(() => ValueScrollBar.value,
                x => ValueScrollBar.value = x,
                SnapPoints[ValueIndex], .1f)
                .OnUpdate(() =>
                {
                    ValueScaleEffect();
                })
                .OnComplete(() =>
                {
                    if (Type == ScrollType.Option)
                    {
                        if (pointSnapping.gameObject.activeSelf)
                        {
                            ValueScroll.onValueChanged.RemoveAllListeners();
                            ValueScroll.onValueChanged.AddListener(vector => SelectPointOption(vector));
                        }
                        else if (poolSnapping.gameObject.activeSelf)
                        {
                            ValueScroll.onValueChanged.RemoveAllListeners();
                            ValueScroll.onValueChanged.AddListener(vector => SelectPoolOption(vector));
                        }
                        else if (dealSnapping.gameObject.activeSelf)
                        {
                            ValueScroll.onValueChanged.RemoveAllListeners();
                            ValueScroll.onValueChanged.AddListener(vector => SelectDealOption(vector));
                        }
                    }

                    IsValueSnapping = false;
                });
        }
    }


    /// <summary>
    /// Steps the current value by value, which is usually plus or minus 1, then tweens the bar
    /// there over 0.1 s and restyles at once. Steps that would leave the range 0 to Values.Count-1
    /// are ignored. For example, at index 0 a step of -1 does nothing.
    /// </summary>
    public void ArrowScroll(int value)
    {
        if (!gameObject.activeSelf) return;
        if (ValueIndex + value <= Values.Count - 1 && ValueIndex + value >= 0)
        {
            ValueIndex += value;

            DOTween.To(() => ValueScrollBar.value,
                x => ValueScrollBar.value = x,
                SnapPoints[ValueIndex], .1f);

            for (int i = 0; i < SnapPoints.Count; i++)
            {
                if (i == ValueIndex)
                {
                    Values[i].DOScale(Vector2.one, .1f);
                    Values[i].GetComponent<TMP_Text>().color = Color.white;
                    PointValue.text = (Values[i].GetComponent<TMP_Text>().text);
                    if (PointPrice != null) { PointPrice.text = ((Convert.ToInt32(Values[i].GetComponent<TMP_Text>().text)) * 80).ToString(); }
                    ValueIndex = i;

                    // The tween has not moved the bar yet, so this distance is measured from the
                    // bar's position before the step.
                    ValueDistance = Mathf.Abs(SnapPoints[ValueIndex] - ValueScrollBar.value);
                }
                else if (ValueIndex != i && Values[i].localScale.x > 0.9f)
                {
                    Values[i].DOScale(Vector2.one * 0.9f, .1f);
                    Values[i].GetComponent<TMP_Text>().color = Color.gray;
                }
            }
        }
    }

    #region Option Scale Snap

    /// <summary>
    /// Records the distance to the current option and starts OptionSnapping unless it is already
    /// running.
    /// </summary>
    public void OptionScaleEffect()
    {
        OptionDistance = Mathf.Abs(SnapPoints[OptionIndex] - ValueScrollBar.value);

        for (int i = 0; i < SnapPoints.Count; i++)
        {
        }

        if (!IsOptionSnapping)
        {
            StartCoroutine(OptionSnapping());

        }
    }

    /// <summary>
    /// Option version of the release snap. When it tweens, it exits with yield break and leaves
    /// IsOptionSnapping set until the tween completes. On every other path it clears the flag
    /// straight away.
    /// </summary>
    IEnumerator OptionSnapping()
    {
        IsOptionSnapping = true;
        float scrollVal = ValueScrollBar.value;
        yield return null;

        if (Mathf.Abs(ValueScrollBar.value - scrollVal) > 0.1f && !Input.GetMouseButton(0))
        {
            OptionScaleEffect();
            StartCoroutine(OptionSnapping());
        }
        else if (!Input.GetMouseButton(0))
        {
            DOTween.To(() => ValueScrollBar.value,
                x => ValueScrollBar.value = x,
                SnapPoints[OptionIndex], .1f)
                .OnUpdate(() =>
                {
                    OptionScaleEffect();
                })
                .OnComplete(() =>
                {
                    IsOptionSnapping = false;
                });
            yield break;
        }

        IsOptionSnapping = false;
    }
    #endregion
    /// <summary>
    /// Moves the strip 250 units left per click, down to -1500.
    /// </summary>
    public void LeftArrow()
    {
        // valueSlider starts at 0, so six clicks reach -1500 and a seventh is ignored. The y
        // position is always set to -50.
        if (valueSlider > -1500)
        {
            valueSlider -= 250;
            Obj.localPosition = new Vector3(valueSlider, -50, 0);
        }
    }

    public void RightArrow()
    {
    }


}

/// <summary>
/// One selectable card: the Transform that ScrollSnapping scales, and the CardType passed to
/// OptionsManager when the card becomes centred.
/// </summary>
[Serializable]
public class SelectionModeData
{
    public Transform Card;
    public TMP_Text GameOption;
    public CardType Type;
}
