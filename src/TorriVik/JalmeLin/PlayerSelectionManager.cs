/*
 * Runs a three-card carousel. The arrow methods, or horizontal touch swipes detected in Update,
 * step currentIndex around 0 to 2 and call Dotween. Dotween tweens the three buttons to rotated
 * positions, sizes, colours and sibling order. The card that lands on position[1] is enlarged,
 * white and the only interactable one. The intractable flag blocks further steps until a separate
 * tween of timeDuration completes, which also shows the arrow buttons again; swipes are read only
 * while the main menu is active and UIController.Swipe() returns false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace TorriVik.JalmeLin
{
    public class PlayerSelectionManager : UIHandler
    {
        [SerializeField] RectTransform[] buttons;
        [SerializeField] RectTransform[] position;
        [SerializeField] Ease refEase;
        Button[] gameButtons;
        [SerializeField] Color disabledColor;
        Image[] gameImages;

        public float timeDuration = 1f;
        [SerializeField] GameObject leftRightbutton;
        public float SWIPE_THRESHOLD = 20f;
        bool fingerDown;

        public int pixelDistToDetect;
        Vector2 fingerDownPos;
        Vector2 fingerUpPos;
        float duration = 1f;
        /// <summary>
        /// Starts at 1, the layout in which each button sits at its own position index.
        /// </summary>
        int currentIndex = 1;
        Vector2 startPos;
        public bool detectSwipeAfterRelease;

        bool intractable = true;
        bool isLeftClicked;

        public override void HideMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
            this.gameObject.SetActive(false);
        }

        public override void OnBack()
        {
            HideMe();
        }

        public override void ShowMe()
        {
            SingletonMonoBehaviour<UIController>.Instance.AddToOpenPages(this);
            this.gameObject.SetActive(true);
        }


        void Start()
        {
            // The cache arrays have exactly three entries, so buttons must hold at most three
            // elements; Dotween also indexes buttons and position as three each.
            gameButtons = new Button[3];
            gameImages = new Image[3];
            for (int i = 0; i < buttons.Length; i++)
            {
                gameButtons[i] = buttons[i].gameObject.GetComponent<Button>();
                gameImages[i] = buttons[i].gameObject.GetComponent<Image>();
            }

        }

        public void OnclickLeftArrow()
        {
            if (!intractable)
            {
                return;
            }

            // Example: from 0 the left arrow goes to -1, which wraps to 2; the right arrow wraps 2
            // back to 0.
            currentIndex--;
            intractable = false;
            isLeftClicked = true;
            if (currentIndex < 0)
                currentIndex = 2;
            Dotween();
            
        }

        public void OnclickRightArrow()
        {
            if (!intractable)
            {

                return;
            }
            currentIndex++;
            isLeftClicked = false;
            intractable = false;
            if (currentIndex > 2)
                currentIndex = 0;
            Dotween();
                
        }

        void Update()
        {
            if (!SingletonMonoBehaviour<UIController>.Instance.Swipe() && SingletonMonoBehaviour<UIController>.Instance.mainmenu.isActiveAndEnabled)
            {

                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        // Began records the start point in both fields; fingerUpPos serves as the
                        // reference and fingerDownPos as the current point.
                        fingerUpPos = touch.position;
                        fingerDownPos = touch.position;
                    }

                    // With detectSwipeAfterRelease false a swipe can fire mid-drag; otherwise it
                    // is checked only on release.
                    if (touch.phase == TouchPhase.Moved && !detectSwipeAfterRelease)
                    {
                        fingerDownPos = touch.position;
                        DetectSwipe();
                    }
                    if (touch.phase == TouchPhase.Ended)
                    {
                        fingerDownPos = touch.position;
                        DetectSwipe();
                    }
                }
            }
        }

        void DetectSwipe()
        {


            // Example with SWIPE_THRESHOLD 20: a move from x 100 to x 130 with 5 vertical counts
            // as a rightward swipe, since 30 exceeds both 20 and 5.
            if (HorizontalMoveValue() > SWIPE_THRESHOLD && HorizontalMoveValue() > VerticalMoveValue())
            {

                if (fingerDownPos.x - fingerUpPos.x > 0)
                {
                    OnclickRightArrow();
                }
                else if (fingerDownPos.x - fingerUpPos.x < 0)
                {
                    OnclickLeftArrow();
                }

                // Moving the reference to the current point lets a long drag trigger another step
                // once it covers the threshold again.
                fingerUpPos = fingerDownPos;
            }
        }

        float VerticalMoveValue()
        {
            return Mathf.Abs(fingerDownPos.y - fingerUpPos.y);
        }

        float HorizontalMoveValue()
        {
            return Mathf.Abs(fingerDownPos.x - fingerUpPos.x);
        }



        public void Dotween()
        {
            leftRightbutton.gameObject.SetActive(false);
            RectTransform[] newPos = new RectTransform[3];
            // Every card starts at 380 by 488; the active one is scaled by 1.5 to 570 by 732.
            Vector2[] newSizes = new Vector2[] { new Vector2(380, 488), new Vector2(380, 488), new Vector2(380, 488) };
            Ease[] newEase = new Ease[] { Ease.Linear, Ease.Linear, Ease.Linear };
            int[] sortValue = new int[] { 0, 1, 2 };
            bool[] intractableValues = new bool[3];
            Color[] color = new Color[] { disabledColor, disabledColor, disabledColor };
            if (currentIndex == 0)
            {
                newPos[0] = position[2];
                newPos[1] = position[0];
                newPos[2] = position[1];
                newSizes[2] *= 1.5f;//Vector2
                // Sibling order depends on swipe direction; a higher sibling index draws in front.
                sortValue = new int[] { 2, 0, 1 };
                if (isLeftClicked)
                    sortValue = new int[] { 0, 2, 1 };

                // refEase goes to button 2 here, to button 0 when the index is 1 and to button 1
                // when it is 2; the other buttons tween linearly.
                newEase[2] = refEase;//Ease
                intractableValues[2] = true;
                color[2] = Color.white;
            }
            else if (currentIndex == 1)
            {
                newPos[0] = position[0];
                newPos[1] = position[1];
                newPos[2] = position[2];
                newSizes[1] = newSizes[1] * 1.5f;
                sortValue = new int[] { 0, 1, 2 };
                if (isLeftClicked)
                    sortValue = new int[] { 2, 1, 0 };
                newEase[0] = refEase;
                intractableValues[1] = true;
                color[1] = Color.white;
            }
            else
            {
                newPos[0] = position[1];
                newPos[1] = position[2];
                newPos[2] = position[0];
                newSizes[0] = newSizes[0] * 1.5f;
                sortValue = new int[] { 1, 2, 0 };
                if (isLeftClicked)
                    sortValue = new int[] { 1, 0, 2 };
                newEase[1] = refEase;
                intractableValues[0] = true;
                color[0] = Color.white;
            }
            for (int i = 0; i < 3; i++)
            {
                buttons[i].transform.SetSiblingIndex(sortValue[i]);
                buttons[i].DOSizeDelta(newSizes[i], timeDuration).SetEase(newEase[i]);
                buttons[i].transform.DOMove(newPos[i].position, timeDuration);
                gameButtons[i].interactable = intractableValues[i];
                gameImages[i].DOColor(color[i], timeDuration);
            }

            // The tweened value is never read; the tween only times the point at which input and
            // the arrow buttons come back after timeDuration.
            float myFloat = 0f;
            DOTween.To(() => myFloat, x => myFloat = x, 52, timeDuration)
                .OnComplete(() =>
                {
                    intractable = true;
                    leftRightbutton.gameObject.SetActive(true);
                });
        }




    }
}
