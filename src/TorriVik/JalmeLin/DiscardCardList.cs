/*
 * Shows the discarded cards of a chosen player, with one toggle per player, in a pool of preplaced
 * card objects. SetGameData fills the toggles and the id list. OnEnable selects the first player,
 * and onPlayerChange rebuilds the view from the game state's open cards. AddCard appends one more
 * card to the same pool. Activecount is shared by both: it is the number of cards shown and also
 * the next free slot.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class DiscardCardList : UIHandler
    {
        /// <summary>
        /// Pool of card objects reused by index; no cards are created here, so the pool must hold
        /// as many objects as can be shown at once.
        /// </summary>
        public List<GameObject> DiscardCards;
        public string playerID;
        public Toggle[] playerToggle;
        public TextMeshProUGUI[] playerName;
        public string[] playerId;
        public RectTransform cardHolder;
        public int Activecount;
        public GameObject bg;

        public float XOffPos = 2844f;

        [Header("Rummy Color Variabls")]
        public RectTransform DiscardBG;

        Tween LeftOffsetTween, RightOffsetTween;
        [Header("Rummy Color Area End")]
        [Space]
        [Header("Rummy Grass Variables")]
        public Scrollbar DiscardedCardsSB;

        void Awake()
        {

        }

        
        public override void ShowMe()
        {
            gameObject.SetActive(true);
        }

        public override void HideMe()
        {
            gameObject.SetActive(false);
            SingletonMonoBehaviour<UIController>.Instance.RemoveFromOpenPages(this);
        }


        public override void OnBack()
        {
            HideMe();
        }

        /// <summary>
        /// Each enable selects the first player's toggle and rebuilds the view for that player,
        /// then slides bg to y -382.5 over 0.4 seconds when bg is set.
        /// </summary>
        public void OnEnable()
        {
            for (int i = 0; i < playerToggle.Length; i++)
            {
                playerToggle[i].isOn = false;
                playerToggle[0].isOn = true;
                onPlayerChange(0);

            }
            if (bg != null)
                bg.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, -382.5f), 0.4f);

        }


        public void onPlayerChange(int id)
        {

            playerID = playerId[id];

            foreach (GameObject g in DiscardCards)
            {
                g.SetActive(false);

            }
            // Cards whose playerid is empty are listed for every player, along with the selected
            // player's own cards; with owners "a", "b" and empty, choosing "a" shows the first and
            // third.
            CardData[] source = GameManager.instance.gameState.opencard.FindAll(x => x.playerid == playerID || x.playerid == "").ToArray();
            Activecount = 0;
            foreach (CardData data in source)
            {
                DiscardCards[Activecount].SetActive(true);
                DiscardCards[Activecount].GetComponent<CardDesign>().SetCardModel(data);
                Activecount++;
            }
        }
        public void AddCard(CardData data)
        {

            // Writes into slot Activecount, so the card is appended after whatever onPlayerChange
            // last showed.
            DiscardCards[Activecount].SetActive(true);
            DiscardCards[Activecount].GetComponent<CardDesign>().SetCardModel(data);
            Activecount++;
        }

        public void SetGameData(string[] PlayerID, string[] PlayerName)
        {

            foreach (Toggle c in playerToggle)
            {
                c.gameObject.SetActive(false);
            }
            // The ids are kept and later indexed by toggle index; PlayerName is read with the same
            // index, so it needs at least as many entries as PlayerID.
            playerId = PlayerID;
            for (int i = 0; i < PlayerID.Length; i++)
            {

                playerName[i].text = SingletonMonoBehaviour<CommonFunctions>.Instance.GetTruncatedPlayerName(PlayerName[i], 10);
                playerToggle[i].gameObject.SetActive(true);
                playerID = playerId[0];
            }
        }



        public void DiscardPopDown()
        {
            // The object is activated when the 0.05-second move starts, then lands at y -625;
            // DiscardPopUp does the same, moving to y 625.
            gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, -625, 0), 0.05f).OnStart(() => { gameObject.SetActive(true); });
        }
        public void DiscardPopUp()
        {
            gameObject.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 625, 0), 0.05f).OnStart(() => { gameObject.SetActive(true); });
        }


    }

}
