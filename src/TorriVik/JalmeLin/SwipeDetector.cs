/*
 * Reads touch input each frame and classifies a finished touch as a vertical or horizontal swipe.
 * The start point is compared with the release point against SWIPE_THRESHOLD. A down swipe slides
 * this panel to y = 1050 and resets SoftRummyTabsHandler's bank toggles, while up only logs and
 * left and right do nothing. Public methods also slide this panel down and move the discard object
 * up or down with DOTween.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TMPro;
using TorriVik.JalmeLin;

namespace TorriVik.JalmeLin
{
    public class SwipeDetector : MonoBehaviour
    {
        /// <summary>
        /// Compared against distances between touch positions, which are in screen pixels.
        /// </summary>
        public float SWIPE_THRESHOLD = 20f;
        /// <summary>
        /// fingerUp holds the point where the touch began (or the last accepted swipe point), and
        /// fingerDown holds the newest point.
        /// </summary>
        private Vector2 fingerDown;
        private Vector2 fingerUp;
        public bool detectSwipeOnlyAfterRelease = false;
        public SettingsHandler settingsScreen;
        public GameObject discard;
        public bool iswipeOne = true;
        public GameObject BankPannel;
        public static SwipeDetector instance;
        public GameObject alert;

        void Update()
        {
            // All touches share the same two fields, so with several fingers the last one
            // processed in a frame overwrites the others.
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    fingerUp = touch.position;
                    fingerDown = touch.position;
                }

                //Detects Swipe while finger is still moving
                if (touch.phase == TouchPhase.Moved)
                {
                    // checkSwipe runs only on Ended, which sets fingerDown itself, so the swipe is
                    // always judged from start to release.
                    if (!detectSwipeOnlyAfterRelease)
                    {
                        fingerDown = touch.position;
                    }
                }

                //Detects swipe after finger is released
                if (touch.phase == TouchPhase.Ended)
                {
                    // Release point feeds checkSwipe.
                    fingerDown = touch.position;
                    checkSwipe();
                }
            }
        }

        void checkSwipe()
        {
            //Check if Vertical swipe
            if (verticalMove() > SWIPE_THRESHOLD && verticalMove() > horizontalValMove())
            {
                if (fingerDown.y - fingerUp.y > 0)//up swipe
                {
                    OnSwipeUp();
                }
                else if (fingerDown.y - fingerUp.y < 0)//Down swipe
                {
                    OnSwipeDown();
                }
                // Moves the baseline to the current point, so a later measurement starts from
                // here.
                fingerUp = fingerDown;
            }

            //Check if Horizontal swipe
            else if (horizontalValMove() > SWIPE_THRESHOLD && horizontalValMove() > verticalMove())
            {
                if (fingerDown.x - fingerUp.x > 0)//Right swipe
                {
                    OnSwipeRight();
                }
                else if (fingerDown.x - fingerUp.x < 0)//Left swipe
                {
                    OnSwipeLeft();
                }
                fingerUp = fingerDown;
            }

        }

        float verticalMove()
        {
            return Mathf.Abs(fingerDown.y - fingerUp.y);
        }

        float horizontalValMove()
        {
            return Mathf.Abs(fingerDown.x - fingerUp.x);
        }

        //////////////////////////////////CALLBACK FUNCTIONS/////////////////////////////////
        
        [ContextMenu("SwipeUp")]
        public void OnSwipeUp()
        {
            LoggerUtils.LogError("called Swipe Out ");
             // An up swipe only logs, whether or not the loading screen is active.
             if (!UIController.Instance.loading.gameObject.activeSelf)
             {
                 LoggerUtils.LogError("called Swipe In ");
             }
        }

        public void OnSwipeDownButtonClipCardSpot()
        {
            iswipeOne = true;
            if (!alert.activeSelf)
            {
                // Slides to y = -590 unless the alert object is active, then hides the transaction
                // history once the 0.3 s tween finishes.
                gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, -590, 0), 0.3f).OnComplete(() =>
                {
                    UIController.Instance.TransactionHistory.HideMe();
                }

                );
            }
        }

        [ContextMenu("SwipeDown")]
        public void OnSwipeDown()
        {
            // Down swipes are ignored while the rummy game object is active in the hierarchy or
            // the loading object is active.
            if (UIController.Instance.rummygame.gameObject.activeInHierarchy)
                return;
            if (!UIController.Instance.loading.gameObject.activeSelf)
            {
                if (discard == null)
                {
                    // The slide happens only when discard is unassigned; the toggle reset below
                    // runs either way.
                    gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 1050, 0), 0.3f).OnComplete(() =>
                    {
                    }
                    );
                }
                // Requires SoftRummyTabsHandler.Instance to have been set by that handler's Awake.
                SoftRummyTabsHandler.Instance.ResetToggle();
            }
        }

        private void OnSwipeLeft()
        {

        }

        private void OnSwipeRight()
        {

        }
        void Awake()
        {
            // Static handle; the last instance to awake wins.
            instance = this;
        }
        public void DiscardPopDown()
        {
            // Requires discard to be assigned. The object moves to y = -625 over 0.05 s and is
            // activated when the tween starts; DiscardPopUp mirrors this with y = 625.
            discard.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, -625, 0), 0.05f).OnStart(() =>
            {
                discard.SetActive(true);
            });
        }
        
        public void DiscardPopUp()
        {
            discard.gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 625, 0), 0.05f).OnStart(() =>
            {
                discard.SetActive(true);
            });
        }

    }
}
