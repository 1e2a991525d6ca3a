/*
 * Fills one player's row on the round-result screen. It sets the name, points, amount, currency
 * icon and background. It shows a winner, dropped, wrong-declare or lost state from a numeric
 * status. It then lays out the player's declared card groups from pooled objects. A coroutine
 * keeps the card holder's x position pinned at 0 while the row builds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TorriVik
{
    public class PlayerScore : MonoBehaviour
    {

        [SerializeField] private Sprite winnerBG;
        [SerializeField] private Sprite normalBG;
        [SerializeField] private Sprite winnerBG4split;
        [SerializeField] private Sprite normalBG4split;
        [SerializeField] private Image normalBg;
        [SerializeField] private GameObject winnerBannerGo;
        [SerializeField] private GameObject lostTxtGo;

        [SerializeField] private GameObject pointTotal;
        [SerializeField] private GameObject pointTotalSplit;

        public TextMeshProUGUI playername, playerPoint, playerAmountLost, playerStatusTxt;
        public TextMeshProUGUI totalPoint;
        public Image profile;

        public GameObject cardHolder;

        /// <summary>
        /// When true, the win/lose look comes from swapping background sprites; when false, it
        /// comes from tinting the background colour.
        /// </summary>
        public bool isChangeImage;


        [SerializeField] private RectTransform cardHolders;

        public Image chipIcon;

        private Image _bg;

        public Color32 WinnerColor = new Color32(65, 65, 65, 255);
        public Color OtherColor = Color.white;

        public Color winnerColor;
        public Color looserColor;
        [Header("Rummy Blue Variable")]
        public GameObject PointDivider;
        public List<TMP_Text> ScoreCardTxts;

        /// <summary>
        /// The row's own Image is cached once.
        /// </summary>
        private void Awake()
        {
            if (_bg == null)
            {
                _bg = GetComponent<Image>();
            }
        }

        /// <summary>
        /// Resets the card holder's x to 0 ten times at 0.2 s intervals, about 2 s in all. y and z
        /// are kept.
        /// </summary>
        IEnumerator CheckPosition()
        {
            for (int i = 0; i < 10; i++)
            {
                cardHolder.transform.localPosition = new Vector3(0, cardHolder.transform.localPosition.y, cardHolder.transform.localPosition.z);
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Status 4 marks the winner, 8 and 9 mean dropped, 10 means wrong declare, and any other
        /// value means lost. Each call adds new pooled groups under cardHolder.
        /// </summary>
        public void SetPlayerScoreAs(string playerName, int avatarIndex, string profilePicURL, string point, double amountVal, GroupCardData[] declaredDeck, int status,
            int total, bool isPointrummy, bool showOnlyBackImage = false)
        {

            StartCoroutine(CheckPosition());
            // The name is cut to 10 characters for display.
            playername.text = CommonFunctions.Instance.GetTruncatedPlayerName(playerName, 10);
            playerPoint.text = point;
            playerAmountLost.text = CommonFunctions.Instance.GetAmountAbreviation(amountVal);

            LoggerUtils.Log(status + "__" + playerName, LogLevel.Verbose);

            if (chipIcon != null)
            {
                // Uses the chip sprite when the current currency is SILVER and the cash sprite
                // otherwise.
                chipIcon.sprite = JalmeLin.GameController.Instance.CurrentAmountType == CashType.SILVER ? JalmeLin.GameHUD.instance.chip : JalmeLin.GameHUD.instance.cash;
            }

            // The total-points block is shown only for non-point rummy.
            if (!isPointrummy)
            {
                pointTotal.SetActive(true);
                totalPoint.text = total.ToString();

                if (pointTotalSplit != null)
                {
                    pointTotalSplit.SetActive(true);
                }
            }
            else
            {
                pointTotal.SetActive(false);

                if (pointTotalSplit != null)
                {
                    pointTotalSplit.SetActive(false);
                }
            }

            if (profile != null)
            {
                profile.sprite = CommonFunctions.Instance.GetProfilePicture(avatarIndex, profilePicURL);
            }





            // The loser look is applied first and is overwritten below only for the winner.
            if (!isChangeImage)
            {
                normalBg.color = looserColor;
            }
            else
            {
                normalBg.sprite = normalBG;

            }

            if (status == 4)
            {

                if (!isChangeImage)
                {
                    normalBg.color = winnerColor;
                }
                else
                {
                    normalBg.sprite = winnerBG;

                }

                // The card row is offset to x 99 in point rummy and x 5 otherwise. The lost branch
                // leaves the card row where it is.
                cardHolders.anchoredPosition = isPointrummy ? new Vector2(99f, -3.5f) : new Vector2(5f, -3.5f);
                winnerBannerGo.SetActive(true);
                lostTxtGo.SetActive(false);

            }
            else if (status == 8 || status == 9 || status == 10)
            {
                // Statuses 8 and 9 both read "Dropped"; status 10 overwrites that with "Wrong
                // Declare".
                playerStatusTxt.text = "Dropped";

                if (status == 10)
                {
                    playerStatusTxt.text = "Wrong Declare";
                }

                cardHolders.anchoredPosition = isPointrummy ? new Vector2(99f, -3.5f) : new Vector2(5f, -3.5f);
                winnerBannerGo.SetActive(false);
                lostTxtGo.SetActive(true);
            }
            else
            {

                playerStatusTxt.text = "Lost";
                winnerBannerGo.SetActive(false);
                lostTxtGo.SetActive(true);


            }

            // Counts non-joker cards across all groups, and only the first 13 are drawn. For
            // example, groups of 4, 4, 3 and 3 make 14 cards, so the last one is left out.
            int count = 0;
            showOnlyBackImage = false;
            if (!showOnlyBackImage)
            {
                for (int j = 0; j < declaredDeck.Length; j++)
                {
                    GroupCardData groupCardData = declaredDeck[j];

                    // Null or empty groups get no layout object at all.
                    if (groupCardData.cardDataArray != null && groupCardData.cardDataArray.Length > 0)
                    {

                        GameObject x = PoolManager.Instance.GetNewFromPool("GrpLayout");
                        x.transform.SetParent(cardHolder.transform);
                        // Cards are 80 by 112 with -40 spacing, so each card overlaps the one
                        // before it.
                        x.GetComponent<RummyGroupLayout>().SetCardSize(80, 112, -40f);

                        for (int i = 0; i < groupCardData.cardDataArray.Length; i++)
                        {
                            CardData card = groupCardData.cardDataArray[i];
                            // Cards of rank JOKERS are never drawn and do not count toward the 13.
                            if (card.rankCard != CardRank.JOKERS)
                            {
                                count++;
                                if (count <= 13)
                                {
                                    GameObject x1 = PoolManager.Instance.GetNewFromPool("CardDesign");
                                    if (showOnlyBackImage)
                                    {
                                        LoggerUtils.Log("SetCardModel 9");
                                        x1.GetComponent<CardDesign>().SetCardModel(new CardData(), false, false);
                                    }
                                    else
                                    {
                                        LoggerUtils.Log("SetCardModel 10" + card.rankCard + " / " + card.suitCard);
                                        x1.GetComponent<CardDesign>().SetCardModel(card, false, false);
                                    }
                                    x1.GetComponent<CardDesign>().SetCardShadow(false);
                                    x1.GetComponent<CardDesign>().SetCardSize(80, 112);
                                    x1.transform.SetParent(x.transform);

                                }

                            }
                        }
                        // A group left with no children is hidden, for example a group holding
                        // only jokers or one past the 13-card limit.
                        if (x.transform.childCount == 0)
                        {
                            x.gameObject.SetActive(false);
                        }
                    }
                }
                // Re-centres the holder's x now; the coroutine repeats this while the layout
                // settles.
                cardHolder.transform.localPosition = new Vector3(0, cardHolder.transform.localPosition.y, cardHolder.transform.localPosition.z);
            }



        }

        /// <summary>
        /// Makes the horizontal layout stretch the card groups to fill the holder's width.
        /// </summary>
        private void CardGroupAlignmentChange()
        {
            cardHolder.GetComponent<HorizontalLayoutGroup>().childForceExpandWidth = true;
        }


    }

}
