/*
 * Carousel that steps one index through a row of amount labels or through a set of panels,
 * tweening a shared parent sideways with DOTween. Both pairs of step methods edit the same index.
 * They keep the left button disabled at 0 and the right button disabled at the last item.
 * SetIndexAmount enlarges the chosen label, shrinks its neighbours, shifts the parent 250 units
 * per step and reports the index through OnValueChange. ChangePanel shifts the same parent 1390
 * units per step.
 */
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine;


namespace TorriVik.JalmeLin
{
    public class GameModeControllerRMP9 : MonoBehaviour
    {
        public float time = 1;
        public Transform parent;
        public Transform[] amount;
        public Transform[] panels;
        public Button rightBtn;
        public Button leftBtn;

        /// <summary>
        /// Shared by the amount-stepping and panel-stepping methods; OnEnable resets it to 0.
        /// </summary>
        [SerializeField] private int index;
        public OnValueChangeEvent OnValueChange;

        private void Start()
        {
            SetIndexAmount();
            ChangePanel();
        }

        /// <summary>
        /// Resets to the first item with left disabled, so re-enabling starts from the beginning.
        /// </summary>
        private void OnEnable()
        {
            index = 0;
            leftBtn.interactable = false;
            rightBtn.interactable = true;

            SetIndexAmount();
            ChangePanel();

        }

        void SetIndexAmount()
        {

            // With no amount labels nothing moves and OnValueChange is not raised.
            if (amount.Length != 0)
            {
                // Only the direct neighbours are tweened to half scale and alpha; labels further
                // away keep whatever earlier tweens left them at.
                if (index - 1 >= 0)
                {
                    amount[index - 1].transform.DOScale(0.5f, time);
                    amount[index - 1].GetComponent<TextMeshProUGUI>().DOFade(0.5f, time);
                }

                if (index + 1 < amount.Length)
                {
                    amount[index + 1].transform.DOScale(0.5f, time);
                    amount[index + 1].GetComponent<TextMeshProUGUI>().DOFade(0.5f, time);
                }

                amount[index].transform.DOScale(1, time);
                amount[index].GetComponent<TextMeshProUGUI>().DOFade(1, time);

                // Example: index 2 moves the parent to local x -500 over time seconds.
                parent.transform.DOLocalMoveX(
                index * -250, time);

                OnValueChange?.Invoke(index);
            }
        }

        void ChangePanel()
        {
            // Example: index 1 moves the parent to local x -1390 in 0.25 seconds.
            parent.transform.DOLocalMoveX(
            index * -1390, 0.25f);
        }

        [ContextMenu("Plus")]
        public void OnRightBtnPressed()
        {

            // Bounds here come from amount.Length, while the arrow methods below use
            // panels.Length.
            if (index == amount.Length - 1) return;
            index++;
            leftBtn.interactable = true;
            if (index == amount.Length - 1)
            {
                rightBtn.interactable = false;
            }


            SetIndexAmount();
        }

        [ContextMenu("Minus")]
        public void OnLeftBtnPressed()
        {

            if (index == 0) return;
            rightBtn.interactable = true;
            index--;
            if (index == 0)
            {
                leftBtn.interactable = false;
            }
            SetIndexAmount();
        }

        /// <summary>
        /// Panel version of the right button: same index and button rules, but it moves through
        /// ChangePanel and does not raise OnValueChange.
        /// </summary>
        public void OnRightArrow()
        {
            if (index == panels.Length - 1) return;
            index++;
            leftBtn.interactable = true;
            if (index == panels.Length - 1)
            {
                rightBtn.interactable = false;
            }
            ChangePanel();
        }



        public void OnLeftArrow()
        {

            if (index == 0) return;
            rightBtn.interactable = true;
            index--;
            if (index == 0)
            {
                leftBtn.interactable = false;
            }
            ChangePanel();
        }
    }
}
