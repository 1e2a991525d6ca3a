/*
 * Drives the info strip that sits beside one card group in a rummy hand: a coloured background
 * with the group's combination text, an "add here" button, and left/right buttons that reorder the
 * group. What each piece may show is gated by the grpInfoShowOption read from the HandCardManager
 * singleton. The owning HandCardManager is looked up in the parent chain, calls ToggleInfoOption
 * and UpdateMoveOptions to refresh this strip, and receives add requests and reorder notifications
 * back from it. A move sets this strip and its linked RummyGroupLayout to the same sibling index,
 * so both hierarchies must keep strips and groups in matching order.
 */
using System;
using TorriVik.JalmeLin;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorriVik
{
    public class RummyGroupInfoLayout : MonoBehaviour
    {
        [Header("Rummy Blue Variables")]
        public TMP_Text GrpInfoTxt;
        /// <summary>
        /// The group this strip sits beside; its RectTransform size is copied onto this strip and
        /// its sibling index is moved along with this one.
        /// </summary>
        [SerializeField] internal RummyGroupLayout rummyGroupLayout;
        [SerializeField] private Image grpInfoBGImg;
        [SerializeField] private Image validGrpInfoImg;
        [SerializeField] private Text validGrpInfoText;
        [SerializeField] private Button leftMoveBtn;
        [SerializeField] private Button rightMoveBtn;
        [SerializeField] private Button addHereBtn;
        [SerializeField] private GameObject infoOptionGO;
        [SerializeField] private GameObject addHereBtnGO;
        [SerializeField] private Sprite bgSprite;
        [SerializeField] private Color validColor;
        [SerializeField] private Color inValidColor;
        [SerializeField] private Color secondLifeNeededColor;
        private HandCardManager parentMainLayout;
        [Header("Rummy Blue Region End")] [Space]
        [SerializeField] private int m_IndexNumber;

        /// <summary>
        /// Both rects are fetched on first use and cached, so the group link must be set before the
        /// first resize.
        /// </summary>
        private RectTransform myRect;
        private RectTransform followRect;

        private void Awake()
        {
            // The nearest HandCardManager up the hierarchy; add-here and move requests go to this
            // instance, while visibility settings come from the singleton.
            parentMainLayout = transform.GetComponentInParent<HandCardManager>();
            if (bgSprite)
            {
                grpInfoBGImg.sprite = bgSprite;
            }
        }

        private void Start()
        {
            leftMoveBtn.onClick.AddListener(OnMoveLeftBtnClicked);
            rightMoveBtn.onClick.AddListener(OnMoveRightBtnClicked);
            addHereBtn.onClick.AddListener(OnAddHereBtnClicked);
            // Initial visibility only; UpdateMoveOptions later narrows this to the directions that
            // make sense for the strip's position.
            leftMoveBtn.gameObject.SetActive(IsMoveEnabled());
            rightMoveBtn.gameObject.SetActive(IsMoveEnabled());
        }


        /// <summary>
        /// Each of these three checks reads the singleton's current option on every call, so
        /// changing the option takes effect on the next toggle without any reset.
        /// </summary>
        private bool IsInfoEnabled()
        {
            return (SingletonMonoBehaviour<HandCardManager>.Instance.grpInfoShowOption ==
                    GrpInfoShowEnum.SHOW_ADD_HERE_N_INFO || SingletonMonoBehaviour<HandCardManager>.Instance
                        .grpInfoShowOption == GrpInfoShowEnum.SHOW_ALL || SingletonMonoBehaviour<HandCardManager>
                        .Instance.grpInfoShowOption == GrpInfoShowEnum.SHOW_INFO_N_MOVE_OPTION ||
                    SingletonMonoBehaviour<HandCardManager>.Instance.grpInfoShowOption ==
                    GrpInfoShowEnum.SHOW_INFO_ONLY);
        }

        private bool IsAddHereEnabled()
        {
            return (SingletonMonoBehaviour<HandCardManager>.Instance.grpInfoShowOption == GrpInfoShowEnum.SHOW_ALL ||
                    SingletonMonoBehaviour<HandCardManager>.Instance.grpInfoShowOption ==
                    GrpInfoShowEnum.SHOW_ADD_HERE_N_INFO || SingletonMonoBehaviour<HandCardManager>.Instance
                        .grpInfoShowOption == GrpInfoShowEnum.SHOW_ADD_HERE_ONLY);
        }

        private bool IsMoveEnabled()
        {
            return (SingletonMonoBehaviour<HandCardManager>.Instance.grpInfoShowOption == GrpInfoShowEnum.SHOW_ALL ||
                    SingletonMonoBehaviour<HandCardManager>.Instance.grpInfoShowOption ==
                    GrpInfoShowEnum.SHOW_INFO_N_MOVE_OPTION);
        }

        private void OnEnable()
        {
            // Strips enabled before a group is linked skip resizing, since the follow rect comes
            // from the group.
            if (rummyGroupLayout != null)
            {
                UpdateInfoLayoutPosition();
            }
        }

        public void OnMoveLeftBtnClicked()
        {
            // Index 0 is the leftmost slot, so there is nothing further left to move to.
            if (m_IndexNumber >= 1)
            {
                --m_IndexNumber;
                DoMoveGroup();
            }
        }

        public void OnMoveRightBtnClicked()
        {
            // Allows one step past the current sibling index; for example, with index 2 and
            // sibling index 2 the index becomes 3 and the group moves one slot right.
            if (m_IndexNumber <= transform.GetSiblingIndex())
            {
                ++m_IndexNumber;
                DoMoveGroup();
            }
        }

        public void OnAddHereBtnClicked()
        {
            // The selected cards move into this group.
            parentMainLayout.AddSelectedItemToGrp(rummyGroupLayout);
        }

        /// <summary>
        /// True when the info text is allowed by the current option, or when no group is linked
        /// yet.
        /// </summary>
        public bool CanUpdateHandler()
        {
            return IsInfoEnabled() || rummyGroupLayout == null;
        }

        internal void SetInfoText(CardsCombination val)
        {
            // Starts from the valid colour and overrides it for the invalid and life-required
            // cases, so any other combination keeps the valid colour.
            grpInfoBGImg.color = validColor;
            if (val == CardsCombination.INVALID)
            {
                grpInfoBGImg.color = inValidColor;
            }
            else if (val == CardsCombination.FIRST_LIFE_REQUIRED || val == CardsCombination.SECOND_LIFE_REQUIRED)
            {
                grpInfoBGImg.color = secondLifeNeededColor;
            } 

            // The label is the enum name with underscores turned into spaces, e.g.
            // FIRST_LIFE_REQUIRED shows as "FIRST LIFE REQUIRED".
            validGrpInfoText.text = val.ToString().Replace("_", " ");
        }

        private void UpdateInfoLayoutPosition()
        {
            if (myRect == null)
            {
                myRect = GetComponent<RectTransform>();
            }

            if (followRect == null)
            {
                followRect = rummyGroupLayout.gameObject.GetComponent<RectTransform>();
            }

            // Only the size is matched to the group; the anchored position is left to the parent's
            // layout.
            myRect.sizeDelta = followRect.sizeDelta;
        }

        internal void UpdateMoveOptions()
        {
            var total = (this.gameObject.transform.parent).GetComponentsInChildren<RummyGroupInfoLayout>();
            if (total.Length <= -1)
            {
                return;
            }

            // A lone strip has no neighbour to swap with, so both move buttons are hidden.
            if (total.Length < 2)
            {
                if (total[0] == this)
                {
                    m_IndexNumber = 0;
                    total[m_IndexNumber].ToggleMoveOption(GrpMoveOptionEnum.HIDE_ALL);
                }
            }
            else
            {
                // The array follows hierarchy order, so the loop index of this strip is its slot;
                // with three strips, slot 0 shows right only, slot 2 shows left only, and slot 1
                // shows both.
                for (var i = 0; i < total.Length; i++)
                {
                    if (total[i] != this)
                        continue;

                    m_IndexNumber = i;
                    if (m_IndexNumber == 0)
                    {
                        total[m_IndexNumber].ToggleMoveOption(GrpMoveOptionEnum.SHOW_RIGHT);
                    }
                    else if ((m_IndexNumber + 1) == total.Length)
                    {
                        total[m_IndexNumber].ToggleMoveOption(GrpMoveOptionEnum.SHOW_LEFT);
                    }
                    else
                    {
                        total[m_IndexNumber].ToggleMoveOption(GrpMoveOptionEnum.SHOW_BOTH);
                    }
                }
            }
        }

        internal void ToggleMoveOption(GrpMoveOptionEnum options)
        {
            // The global option wins over the requested direction; when moving is disabled both
            // buttons stay hidden whatever the caller asked.
            if (!IsMoveEnabled())
            {
                options = GrpMoveOptionEnum.HIDE_ALL;
            }

            switch (options)
            {
                case GrpMoveOptionEnum.SHOW_BOTH:
                    leftMoveBtn.gameObject.SetActive(true);
                    rightMoveBtn.gameObject.SetActive(true);
                    break;
                case GrpMoveOptionEnum.SHOW_LEFT:
                    leftMoveBtn.gameObject.SetActive(true);
                    rightMoveBtn.gameObject.SetActive(false);
                    break;
                case GrpMoveOptionEnum.SHOW_RIGHT:
                    leftMoveBtn.gameObject.SetActive(false);
                    rightMoveBtn.gameObject.SetActive(true);
                    break;
                case GrpMoveOptionEnum.HIDE_ALL:
                    leftMoveBtn.gameObject.SetActive(false);
                    rightMoveBtn.gameObject.SetActive(false);
                    break;
            }
        }

        internal void ToggleInfoOption(GrpInfoOptionEnum options)
        {
            if (SingletonMonoBehaviour<HandCardManager>.Instance.grpInfoShowOption == GrpInfoShowEnum.HIDE_ALL)
            {
                options = GrpInfoOptionEnum.HIDE_ALL;
            }

            switch (options)
            {
                case GrpInfoOptionEnum.SHOW_INFO_OPTION:
                    // Resized before showing so the background matches the group's current width.
                    UpdateInfoLayoutPosition();
                    if (IsInfoEnabled())
                    {
                        grpInfoBGImg.gameObject.SetActive(true);
                        infoOptionGO.SetActive(true);
                        addHereBtnGO.SetActive(false);
                    }
                    else
                    {
                        // The add-here object is left as it was in this branch; likewise the info
                        // object is untouched when add-here is refused below.
                        grpInfoBGImg.gameObject.SetActive(false);
                        infoOptionGO.SetActive(false);
                    }

                    break;
                case GrpInfoOptionEnum.SHOW_ADD_HERE:
                    UpdateInfoLayoutPosition();
                    if (IsAddHereEnabled())
                    {
                        grpInfoBGImg.gameObject.SetActive(true);
                        infoOptionGO.SetActive(false);
                        addHereBtnGO.SetActive(true);
                    }
                    else
                    {
                        grpInfoBGImg.gameObject.SetActive(false);
                        addHereBtnGO.SetActive(false);
                    }

                    break;
                case GrpInfoOptionEnum.HIDE_ALL:
                    infoOptionGO.SetActive(false);
                    addHereBtnGO.SetActive(false);
                    grpInfoBGImg.gameObject.SetActive(false);
                    break;
            }
        }

        private void DoMoveGroup()
        {
            // Both the strip and its group take the same index so the two rows stay aligned; the
            // manager then recomputes the buttons for every strip, since the ends of the row may
            // have changed.
            transform.SetSiblingIndex(m_IndexNumber);
            rummyGroupLayout.transform.SetSiblingIndex(m_IndexNumber);
            parentMainLayout.UpdateGrpsMoveOption();
        }
    }
}
