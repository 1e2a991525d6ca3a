/*
 * Handles a tap on one game-mode card in a snapping carousel. A card that is not yet centred
 * scrolls into place, and a centred card starts its mode's play action.
 */
using UnityEngine;
using TorriVik.JalmeLin;

public class GameModeControl : MonoBehaviour
{
    public GameModeSelection PracticeController;
    public PointRummySelectionHandler PointController;
    public PoolRummySelectionHandler PoolController;
    public DealRummySelectionHandler DealController;
    /// <summary>
    /// Index of this card in the parent ScrollSnapping's SnapPoints list.
    /// </summary>
    public int ButtonIndex;

    private ScrollSnapping Scroller;

    private void Start()
    {
        Scroller = GetComponentInParent<ScrollSnapping>();
    }

    public void ButtonStateCheck()
    {
        // ScrollSnapping keeps cards that are not centred at 0.9 scale, so an x scale below 1
        // means this card is not the current one.
        if (transform.localScale.x < 1)
        {
            Debug.Log("running");
            Scroller.TapScroll(ButtonIndex);
        }
        else
        {
            // Only the first assigned controller, in this order, gets the play call. If none is
            // assigned, the tap does nothing.
            if (PracticeController != null)
                PracticeController.OnPlayButtonClick();
            else if (PointController != null)
                PointController.OnClickPlayButton();
            else if (PoolController != null)
                PoolController.OnClickPlayButton();
            else if (DealController != null)
                DealController.OnClickPlayButton();
        }
    }

}
