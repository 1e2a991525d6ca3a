/*
 * Holds references for a spin button: a timer label, interactable and non-interactable objects,
 * and a "next spin" prefix string. Start caches the Button, and Update does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace TorriVik.JalmeLin
{
    public class SpinButton : MonoBehaviour
    {
        public TMP_Text spinTimer;
        Button button;
        public GameObject IntractableObject;
        public GameObject nonIntractableObject;
        public string additionalTextToShow = "Next Spin Available in ";

        void Start()
        {
            // Fetched from the same GameObject, and null if none is attached.
            button = GetComponent<Button>();
        }

        void Update()
        {
        }
    }
}
