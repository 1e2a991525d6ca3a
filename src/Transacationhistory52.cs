/*
 * Animates a panel between a collapsed height of 200 and an expanded height of 500, moving a
 * second rect along with it. When the tween ends it rotates the button and label and swaps the
 * label text.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Transacationhistory52 : MonoBehaviour
{
    public Button expandButton;
    public RectTransform expand;

    private RectTransform rect;
    
    public Vector3 endpoint;
    public Vector3 startpoint;
    private Vector3 target;

    public TextMeshProUGUI Dropdowntext;

    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Snaps the height first, then works out the tween from the snapped value. Example: at height
    /// 500, which is above 300, the panel snaps to 500 and tweens to 200 with angle 0 and the text
    /// "More", moving expand to startpoint. At height 200 it tweens to 500 with angle 180 and
    /// "Less", moving expand to endpoint. The width is forced to 2250 during the tween.
    /// </summary>
    public void OnClickExpandBtn()
    {
        if (rect.sizeDelta.y > 300)
        {

            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 500f);
            target = startpoint; 
        }
        else
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 200f);
            target = endpoint; 
        }
        float targetValue = rect.sizeDelta.y == 200 ? 500 : 200;
        float angle = rect.sizeDelta.y == 200 ? 180 : 0;
        string texttoshow = rect.sizeDelta.y == 200 ? "Less" : "More";
        expand.DOAnchorPos(target,0.5f);
        // The button stays disabled for the 0.5 s tween so a second click cannot start a competing
        // one. The completion callback re-enables it and sets the final height exactly.
        expandButton.interactable = false;
        rect.DOSizeDelta(new Vector2(2250f,targetValue),0.5f).OnComplete(() =>
        {
            expandButton.transform.eulerAngles = new Vector3(0,0,angle);
            Dropdowntext.transform.localEulerAngles = new Vector3(0, 0, angle);
            Dropdowntext.text = texttoshow;
            expandButton.interactable = true;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, targetValue);
        });
    }

}
