/*
 * Renders one playing card as a UI object and animates it between back and front. SetCardModel
 * stores the CardData, takes sprites, colors and rank text from CommonFunctions' current card set,
 * and then either shows the face at once or runs a flip tween. ShowCutJoker reads GameManager's
 * game state to mark cards matching the joker card's rank. The object is reused through
 * PoolObjects, so OnEnable and DisableThisCard clear rotation and flip state between uses.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TorriVik.JalmeLin;

namespace TorriVik
{
    public class CardDesign : MonoBehaviour
    {
        [SerializeField] private Image mCardFront;
        [SerializeField] private Image mCardBack;
        [SerializeField] private Image mCardHighlight;
        [SerializeField] private Image mCardShadow;
        [SerializeField] private Image mCardCutShadow;

        [SerializeField] private GameObject mCardCutJokerGo;
        [SerializeField] private GameObject mCardDefaultGo;
        [SerializeField] private Image mCardJokerImg;
        [SerializeField] private Image mCardRankSuitImg;
        [SerializeField] private Image mCardBigSuitImg;
        [SerializeField] private Image mCardSmallSuitImg;
        [SerializeField] private Image mCardCutJokerImg;
        [SerializeField] private TextMeshProUGUI mCardRankTxt;
        /// <summary>
        /// Seconds taken by each half of a flip.
        /// </summary>
        public float mFlipTime = 0.2f;

        /// <summary>
        /// Set while a flip runs so another flip request is ignored until the current one finishes.
        /// </summary>
        private bool isFlipActive = false;

        [SerializeField] private CardData cardData = null;

        private PoolObjects poolObject;


        private void Awake()
        {
            poolObject = GetComponent<PoolObjects>();
        }

        /// <summary>
        /// Clears flip state and face rotations on every enable, so a pooled card that was disabled
        /// mid-flip starts face-on.
        /// </summary>
        private void OnEnable()
        {
            ResetCard();
        }


        [ContextMenu("get y pos")]
        public void CardFrontYPos()
        {
            Debug.Log(mCardFront.transform.localPosition.y);
        }

        /// <summary>
        /// Returns the local Y position of the card front.
        /// </summary>
        public float GetCardFrontYPos()
        {
            return mCardFront.transform.localPosition.y;
        }

        /// <summary>
        /// Sizes both the LayoutElement, used by layout groups, and the RectTransform; a missing
        /// component is skipped.
        /// </summary>
        public void SetCardSize(int width, int height)
        {
            LayoutElement layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null) { layoutElement.preferredWidth = width; layoutElement.preferredHeight = height; }
            RectTransform rect = GetComponent<RectTransform>();
            if (rect != null) rect.sizeDelta = new Vector2(width, height);
        }

        public void ResetCard()
        {
            isFlipActive = false;
            mCardFront.transform.localEulerAngles = Vector3.zero;
            mCardBack.transform.localEulerAngles = Vector3.zero;
        }

        public RectTransform GetFrontCardRect()
        {
            return mCardFront.GetComponent<RectTransform>();
        }

        public CardData GetCardData()
        {
            return cardData;
        }

        /// <summary>
        /// Fuction to set card back image on card game object
        /// </summary>   
        public void ShowBackImage()//Back image
        {
            mCardBack.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.cardBackImage;

            mCardBack.gameObject.SetActive(true);

            mCardFront.gameObject.SetActive(false);
        }

        /// <summary>
        /// A rankCard of 0 means a face-down card: only the back is shown, and the method returns
        /// before face sprites or flip settings are touched.
        /// </summary>
        public void SetCardModel(CardData pCardModel, bool canFlipAnimate = false, bool canShowCutJokerAtFlip = false, bool canHighlightCutJoker = false)
        {
            cardData = pCardModel;


            if (pCardModel.rankCard == 0)
            {
                ShowBackImage();
            }

            // Hidden before the early return so a face-down card never keeps the cut-joker marker
            // from a previous model.
            mCardCutJokerGo.SetActive(false);

            if (pCardModel.rankCard == 0)
                return;

            mCardBack.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.cardBackImage;
            mCardFront.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.cardEmptyImage;

            // Joker-suit cards use one joker image and hide the default rank/suit layout; other
            // suits fill the rank, suit and text elements below.
            if (cardData.suitCard == CardSuit.Joker)
            {
                mCardJokerImg.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.cardJokerImage;
                mCardJokerImg.gameObject.SetActive(true);
                mCardDefaultGo.SetActive(false);
            }
            else
            {
                mCardBigSuitImg.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardSuitSplitDesign(cardData.suitCard);
                mCardSmallSuitImg.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardSuitSplitDesign(cardData.suitCard);
                mCardRankSuitImg.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardRankSplitDesign(cardData.rankCard);

                if (cardData.rankCard <= 10 && cardData.rankCard == CardRank.JOKERS)
                {
                    mCardRankSuitImg.gameObject.SetActive(false);
                }
                else
                {
                    mCardRankSuitImg.gameObject.SetActive(true);
                }

                mCardCutJokerImg.sprite = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardSuitSplitDesign(CardSuit.Joker);
                mCardRankTxt.text = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardRankCustomText(cardData.rankCard);

                mCardBigSuitImg.color = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardSuitColor(cardData.suitCard);
                mCardSmallSuitImg.color = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardSuitColor(cardData.suitCard);
                mCardRankTxt.color = SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardRankColor(cardData.suitCard);

                // Overrides the earlier toggle: the rank image shows only when the card set has a
                // rank sprite for this rank.
                mCardRankSuitImg.gameObject.SetActive(SingletonMonoBehaviour<CommonFunctions>.Instance.currentPlayingCards.GetCardRankSplitDesign(cardData.rankCard) != null);
                mCardBigSuitImg.gameObject.SetActive(true);

                mCardJokerImg.gameObject.SetActive(false);
                mCardDefaultGo.SetActive(true);

                mCardCutJokerGo.SetActive(false);
            }




            // The front starts rotated 90 degrees on Y, edge-on, with the back flat; ToFront turns
            // the back edge-on and then the front flat, a two-step reveal of 2 × mFlipTime (0.4 s
            // by default).
            if (canFlipAnimate)
            {


                if (canShowCutJokerAtFlip)
                {
                    ShowCutJoker();
                }

                mCardFront.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                mCardBack.transform.localEulerAngles = Vector3.zero;

                mCardBack.gameObject.SetActive(true);
                mCardFront.gameObject.SetActive(true);

                gameObject.SetActive(true);

                ToFront();

            }
            else
            {
                mCardFront.transform.localEulerAngles = Vector3.zero;
                mCardBack.transform.localEulerAngles = Vector3.zero;

                mCardBack.gameObject.SetActive(false);
                mCardFront.gameObject.SetActive(true);

                // Without animation the face shows at once and the marker is set now; the flip
                // path sets it before the tween only when canShowCutJokerAtFlip is true.
                ShowCutJoker(canHighlightCutJoker);
            }

        }

        /// <summary>
        /// To show or hide shadow
        /// </summary>
        public void SetCardShadow(bool toShow)
        {
            if (mCardShadow != null)
                mCardShadow.gameObject.SetActive(toShow);

            if (mCardCutShadow != null)
                mCardCutShadow.gameObject.SetActive(toShow);
        }

        /// <summary>
        /// The marker appears on a non-Joker-suit card whose rank equals the game state's
        /// jockerCard rank, or on a rank 1 card when that jockerCard has rank JOKERS; with
        /// jockerCard a 5, every non-Joker 5 is marked.
        /// </summary>
        public void ShowCutJoker(bool canHighlightCutJoker = true)
        {
            mCardCutJokerGo.SetActive(cardData.suitCard != CardSuit.Joker && (cardData.rankCard == GameManager.instance.gameState.jockerCard.rankCard || ((cardData.rankCard == 1) && GameManager.instance.gameState.jockerCard.rankCard == CardRank.JOKERS)));

            mCardBigSuitImg.gameObject.SetActive(!cardData.IsJokerCard());

            // Highlighting needs both a joker card and canHighlightCutJoker; the default true
            // makes the flip path highlight jokers.
            if (cardData.IsJokerCard() & canHighlightCutJoker == true)
            {
                SetAsHighlighCard();
            }
        }

        /// <summary>
        /// Shows the highlight image, tweens its color to yellow over 2 seconds, and hides it once
        /// the tween completes.
        /// </summary>
        public void SetAsHighlighCard()
        {
            mCardHighlight.gameObject.SetActive(true);

            mCardHighlight.DOColor(Color.yellow, 2f).OnComplete(() =>
            {
                mCardHighlight.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Turns the front edge-on, waits mFlipTime by counting down Time.deltaTime per frame, then
        /// rotates the back flat; the flag clears when the second tween starts, not when it ends.
        /// </summary>
        IEnumerator ToBack()
        {
            if (isFlipActive == false)
            {
                isFlipActive = true;
                mCardFront.transform.DOLocalRotate(new Vector3(0f, 90f, 0f), mFlipTime);
                for (float q = mFlipTime; q >= 0; q -= Time.deltaTime)
                {
                    yield return 0;
                }
                mCardBack.transform.DORotate(new Vector3(0f, 0f, 0f), mFlipTime);
                isFlipActive = false;
            }
        }

        /// <summary>
        /// OnComplete chains the halves so the front turns only after the back is edge-on; the flag
        /// clears after the front tween ends.
        /// </summary>
        private void ToFront()
        {
            if (isFlipActive == false)
            {
                isFlipActive = true;
                mCardBack.transform.DORotate(new Vector3(0f, 90f, 0f), mFlipTime).OnComplete(() =>
                {
                    mCardFront.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), mFlipTime).OnComplete(() =>
                    {
                        isFlipActive = false;
                    });
                });
            }
        }

        /// <summary>
        /// Clears rotations, swaps in a new CardData without animation, then returns the object to
        /// its pool if Awake found a PoolObjects component.
        /// </summary>
        public void DisableThisCard()
        {
            ResetCard();
            SetCardModel(new CardData(), false, false, false);
            poolObject?.DisablePoolObject();
        }

        /// <summary>
        /// Fuction to set card parent.
        /// </summary>
        /// <param name="parent">Parent.</param>
        public void UpdateParentHolder(Transform parent)
        {
            this.transform.SetParent(parent, false);
            this.transform.localScale = Vector3.one;
            this.transform.localPosition = new Vector2(this.transform.localPosition.x, this.transform.localPosition.y);
        }
    }
}
