/*
 * Controls a three-option game type selector. Turning an option on slides a shared indicator to x
 * -300, 0 or 300 at y -72, brightens its label and changes the prompt text; an option turned off
 * fades its label to half alpha. Two other toggle groups, player count and pool mode, are reset
 * through the static Instance. Awake caches a ScrollSnapping from the same GameObject, and
 * OnEnable drives it after handling the first option.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameTypeSelectionClubRummy : MonoBehaviour
{
    public Toggle[] Options;
    public GameObject[] OptionsAmount;
    public Transform sliderPosiiton;
    public TMP_Text[] text;
    public TMP_Text pointValue;
    public Toggle[] PlayersCount;
    public ToggleGroup playerCountGroup;
    public Toggle[] PoolRummyMode;
    public ToggleGroup PoolRummyModeGroup;
    public static GameTypeSelectionClubRummy Instance;
    public ScrollRect scrollMainMenu;
    private ScrollSnapping snapping;

    private void Awake()
    {
        Instance = this;
        snapping = GetComponent<ScrollSnapping>();
    }

    public void ResetToggleHideMe()
    {
        // Lets both groups have no toggle on, then turns the first toggle of each on and the
        // second off. It goes through Instance, so it acts on whichever component woke most
        // recently.
        Instance.playerCountGroup.allowSwitchOff = true;
        Instance.PoolRummyModeGroup.allowSwitchOff = true;
        Instance.PlayersCount[0].isOn = true;
        Instance.PlayersCount[1].isOn = false;
        Instance.PoolRummyMode[0].isOn = true;
        Instance.PoolRummyMode[1].isOn = false;
    }

    public void ResetToggleShowMe()
    {
        Instance.playerCountGroup.allowSwitchOff = false;
        Instance.PoolRummyModeGroup.allowSwitchOff = false;
        Instance.RestToggle();
    }

    private void OnEnable()
    {
        // Runs only the first option's handler rather than a full reset, so the other labels keep
        // their current alpha. The value 1 is passed to ScrollSnapping unchanged.
        onClickToggle1();
        snapping.ToggleHandler(1);
    }

    public void RestToggle()
    {
        // Full reset: the first option is on and bright, the other two are off and faded, and the
        // indicator and prompt return to the first option.
        sliderPosiiton.DOLocalMove(new Vector3(-300, -72), 0.1f);
        text[0].alpha = 1;
        text[1].alpha = 0.5f;
        text[2].alpha = 0.5f;
        Options[0].isOn = true;
        Options[1].isOn = false;
        Options[2].isOn = false;
        pointValue.text = "Select Point Value";
        OptionsAmount[0].SetActive(true);
        OptionsAmount[1].SetActive(false);
        OptionsAmount[2].SetActive(false);
    }

    public void onClickToggle1()
    {
        if (Options[0].isOn)
        {
            sliderPosiiton.DOLocalMove(new Vector3(-300, -72), 0.1f);
            text[0].alpha = 1;
            pointValue.text = "Select Point Value";
        }
        else
        {
            // Each handler fades only its own label, so switching options depends on the old
            // option's toggle firing its own handler as well.
            text[0].alpha = 0.5f;
        }
    }

    public void onClickToggle2()
    {
        if (Options[1].isOn)
        {
            sliderPosiiton.DOLocalMove(new Vector3(0, -72), 0.1f);
            text[1].alpha = 1;
            pointValue.text = "Select Your Buy in Amount";
        }
        else
        {
            text[1].alpha = 0.5f;
        }
    }

    public void onClickToggle3()
    {
        if (Options[2].isOn)
        {
            sliderPosiiton.DOLocalMove(new Vector3(300, -72), 0.1f);
            text[2].alpha = 1;
            pointValue.text = "Select Your Buy in Amount";
        }
        else
        {
            text[2].alpha = 0.5f;
        }
    }
}
