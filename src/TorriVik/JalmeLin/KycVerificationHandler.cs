/*
 * Runs the KYC page where a player enters an Aadhaar number and a PAN number, attaches a photo of
 * each card, and submits them. ShowMe rebuilds the page from the player's stored KYC details and
 * locks any card that no longer accepts documents. Images arrive through the native picker events
 * or OnGetBase64JS and are stored as per-card base64 strings; PanType decides which card gets each
 * one. Submitting validates the inputs, then a coroutine uploads each open card's image one at a
 * time, waiting on the isPanDone and isAadhaarDone flags that the upload callback sets to 1 or -1.
 * Only when both flags reach 1 are the details pushed to PlayFab, the player's data refetched and
 * the page closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TorriVik.JalmeLin
{
    public class KycVerificationHandler : UIHandler
    {
        [SerializeField]
        private TMP_InputField panIdTxt;

        [SerializeField]
        private TMP_InputField aadhaarCardTxt;

        [SerializeField]
        private TMP_Text _notfication;

        [SerializeField]
        private TMP_Text ProfileAmount;

        [SerializeField]
        private Button submitBtn;

        [SerializeField]
        private Button panBtn;

        [SerializeField]
        private Button aadhaarBtn;

        [SerializeField]
        private TMP_Text aadharUploadMessage;

        [SerializeField]
        private TMP_Text panUploadMessage;

        [SerializeField]
        private Sprite tick;

        [SerializeField]
        private Image panCardCam;

        [SerializeField]
        private Image aadhaarCam;

        public string ImageBase64 { get; private set; }

        /// <summary>
        /// Tells the picker callbacks which card the next image belongs to: true means PAN, false
        /// means Aadhaar.
        /// </summary>
        private bool PanType = true;

        public bool disableOnback;

        [Header("R_Pirate Variables")]
        [SerializeField]
        private Sprite TickAadhar;

        [Header("R_Pirate Variables")]
        [SerializeField]
        private Sprite TickPan;

        /// <summary>
        /// Base64 of the picked Aadhaar image; it is held here until submit sends it to the upload
        /// URL.
        /// </summary>
        private string adhaarBase64;

        private string panBase64;

        private bool Kycsubmitbuttonclick;

        [SerializeField]
        private GameObject aadharUploadBtn;

        [SerializeField]
        private GameObject panUploadBtn;

        /// <summary>
        /// Per-card state: 0 means not yet submitted, 1 means uploaded or locked by its stored
        /// status, and -1 means the last upload failed. The submit coroutine's WaitUntil polls this
        /// value.
        /// </summary>
        [SerializeField]
        private int isPanDone = 0;

        [SerializeField]
        private int isAadhaarDone = 0;

        [Header("Rummy Blue Variables")]
        public Image PlayerIcon;
        public TMP_Text PlayerName;
        public Sprite UploadSprite;

        public RectTransform PanelTransform;
        public float XOffPos = 1400;
        private Tween LeftOffsetTween;
        private Tween RightOffsetTween;

        /// <summary>
        /// Renames the object and wires the input filters and button listeners once.
        /// RemoveAllListeners comes first so that listeners set up elsewhere are not run twice.
        /// </summary>
        private void Awake()
        {
            this.gameObject.name = "KycVerification";

            // Returning '\0' makes the input field drop the typed character. The PAN field keeps
            // only ASCII letters and digits and stores letters upper-cased, so "abc1" becomes
            // "ABC1".
            panIdTxt.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                bool isDigit = addedChar >= '0' && addedChar <= '9';
                bool isLetter = (addedChar >= 'a' && addedChar <= 'z') || (addedChar >= 'A' && addedChar <= 'Z');
                return (isDigit || isLetter) ? SetToUpper(addedChar) : '\0';
            };
            // The Aadhaar field keeps digits only; SetToUpper leaves digits unchanged.
            aadhaarCardTxt.onValidateInput += delegate (string input, int charIndex, char addedChar)
            {
                return (addedChar >= '0' && addedChar <= '9') ? SetToUpper(addedChar) : '\0';
            };
            if (submitBtn)
            {
                submitBtn.onClick.RemoveAllListeners();
                submitBtn.onClick.AddListener(OnClickSubmitButton);
            }

            if (panBtn)
            {
                panBtn.onClick.RemoveAllListeners();
                panBtn.onClick.AddListener(() => UploadCameraBtnClicked(true));
            }

            if (aadhaarBtn)
            {
                aadhaarBtn.onClick.RemoveAllListeners();
                aadhaarBtn.onClick.AddListener(() => UploadCameraBtnClicked(false));
            }
        }

        public char SetToUpper(char c)
        {
            return System.Char.ToUpper(c);
        }


        /// <summary>
        /// Closing unregisters the page, clears the notification and reopens the wallet screen if
        /// one exists.
        /// </summary>
        public override void HideMe()
        {
            UIController.Instance.RemoveFromOpenPages(this);
            this.gameObject.SetActive(false);
            _notfication.text = "";
            UIController.Instance.WalletScreen?.ShowMe();
        }

        /// <summary>
        /// While disableOnback is set, the back action does nothing and the page can only be closed
        /// through its close button.
        /// </summary>
        public override void OnBack()
        {
            if (disableOnback)
                return;

            this.HideMe();
        }

        public void OncloseButton()
        {
            this.HideMe();
        }

        /// <summary>
        /// The upload labels are reset and the fields cleared first, so each opening starts from
        /// the stored details alone and not from the last session's text.
        /// </summary>
        public override void ShowMe()
        {
            aadharUploadMessage.text = "Upload AADHAAR Card";
            panUploadMessage.text = "Upload PAN Card";

            ClearInputFields();
            if (!disableOnback)
                LoggerUtils.LogError("Check KYC ");
            UIController.Instance.AddToOpenPages(this);
            this.gameObject.SetActive(true);
            if (ProfileAmount != null)
            {
                ProfileAmount.text = CommonFunctions.Instance.GetAmountAbreviation(GameController.Instance.CurrentPlayerData.GetGoldVal(), true);
            }
            // Submit is enabled only when the overall status still accepts documents: NOT_UPLOADED or
            // REUPLOAD.
            submitBtn.interactable = GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.NOT_UPLOADED || GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.REUPLOAD;

            if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.PENDING_FOR_APPROVAL)
                _notfication.text = "<color=#F7E730>Kyc pending for approval</color>";

            if (GameController.Instance.CurrentPlayerData.GetKYCStatus() == KYCStatusState.APPROVED)
                _notfication.text = "<color=#00FA04>Kyc has been approved</color>";


            // Rebuilds each card's row from the stored details. A card in any status other than
            // NOT_UPLOADED or REUPLOAD is locked and marked done, so submit skips its checks and upload.
            KYCDetailsModel[] mList = GameController.Instance.CurrentPlayerData.GetKYCDetails();
            Debug.Log(mList.Length + "TOTAL MODELS");
            foreach (var item in mList)
            {
                if (item.CardType == KYCProofType.PAN_CARD)
                {
                    panIdTxt.text = item.CardNumber;
                    if (item.CardStatus == KYCStatusState.NOT_UPLOADED || item.CardStatus == KYCStatusState.REUPLOAD)
                    {
                        panUploadBtn.SetActive(true);
                        if (panCardCam)
                            panCardCam.gameObject.SetActive(false);

                        isPanDone = 0;
                        panIdTxt.interactable = true;
                        panBase64 = string.Empty;
                    }
                    else
                    {
                        panUploadBtn.SetActive(false);
                        if (panCardCam)
                        {
                            panCardCam.gameObject.SetActive(true);
                            panCardCam.sprite = tick;
                        }
                        panUploadMessage.text = "Image Uploaded";
                        isPanDone = 1;
                        panIdTxt.interactable = false;
                    }
                }
                else if (item.CardType == KYCProofType.AADHAAR_CARD)
                {
                    aadhaarCardTxt.text = item.CardNumber;
                    if (item.CardStatus == KYCStatusState.NOT_UPLOADED || item.CardStatus == KYCStatusState.REUPLOAD)
                    {
                        aadharUploadBtn.SetActive(true);
                        if (aadhaarCam)
                            aadhaarCam.gameObject.SetActive(false);
                        isAadhaarDone = 0;
                        aadhaarCardTxt.interactable = true;
                        adhaarBase64 = string.Empty;
                    }
                    else
                    {
                        aadharUploadBtn.SetActive(false);

                        if (aadhaarCam)
                        {
                            aadhaarCam.gameObject.SetActive(true);
                            aadhaarCam.sprite = tick;
                        }
                        aadharUploadMessage.text = "Image Uploaded";
                        isAadhaarDone = 1;
                        aadhaarCardTxt.interactable = false;
                    }
                }
                // Appends each card's server message on its own line. Trim drops the leading
                // newline when the notification started empty, so "" plus "\n" plus "Blurry" gives
                // "Blurry".
                _notfication.text = (_notfication.text + "\n" + item.CardMessage).Trim();
            }
        }

        #region pickImage

        /// <summary>
        /// The handler subscribes to the static picker events only while it is enabled, and
        /// OnDisable removes the same handlers. This keeps exactly one subscription per enable and
        /// stops picks from reaching a hidden page.
        /// </summary>
        private void OnEnable()
        {
            MobileNativeManager.OnImagePicked += OnImagePicked;
            MobileNativeManager.OnImagePickedError += OnImagePickedError;
        }

        private void OnDisable()
        {
            MobileNativeManager.OnImagePicked -= OnImagePicked;
            MobileNativeManager.OnImagePickedError -= OnImagePickedError;
        }

        #endregion

        /// <summary>
        /// Records which card the next image is for and opens the phone's picker. The image itself
        /// arrives later through OnImagePicked (or OnGetBase64JS on the web build).
        /// </summary>
        public void UploadCameraBtnClicked(bool value)
        {
            PanType = value;
            MobileNativeManager.Instance.PickImage(ImagePickerType.CHOICE);
        }

        /// <summary>
        /// Takes an already encoded base64 image and stores it for the card chosen by the last
        /// UploadCameraBtnClicked call. It then swaps that card's upload button for the tick image.
        /// </summary>
        public void OnGetBase64JS(string base64)
        {
            if (PanType)
            {
                panBase64 = base64;
                panUploadBtn.SetActive(false);
                if (panCardCam)
                    panCardCam.gameObject.SetActive(true);

                if (panCardCam)
                    panCardCam.sprite = tick;
                panUploadMessage.text = "Image Uploaded";
            }
            else
            {
                adhaarBase64 = base64;
                aadharUploadBtn.SetActive(false);

                if (aadhaarCam)
                    aadhaarCam.gameObject.SetActive(true);

                if (aadhaarCam)
                    aadhaarCam.sprite = tick;
                aadharUploadMessage.text = "Image Uploaded";
            }
        }



        /// <summary>
        /// Loads the file as a texture only to confirm it is a readable image and stops if it is
        /// not. The stored base64 comes from the raw file bytes, not from the texture.
        /// </summary>
        private void OnImagePickedCameraCallback(string path)
        {
            LoggerUtils.Log("Image path: " + path, LogLevel.Verbose);
            if (path != null)
            {
                // Create a Texture2D from the captured image
                Texture2D texture = NativeCamera.LoadImageAtPath(path, -1, true, true, false);
                if (texture == null)
                {
                    LoggerUtils.Log("Couldn't load texture from " + path, LogLevel.Verbose);
                    return;
                }

                if (PanType)
                {
                    panBase64 = Convert.ToBase64String(System.IO.File.ReadAllBytes(path));
                    panUploadBtn.SetActive(false);
                    if (panCardCam)
                        panCardCam.gameObject.SetActive(true);

                    if (panCardCam)
                        panCardCam.sprite = tick;
                    panUploadMessage.text = "Image Uploaded";
                }
                else
                {
                    adhaarBase64 = Convert.ToBase64String(System.IO.File.ReadAllBytes(path));
                    aadharUploadBtn.SetActive(false);

                    if (aadhaarCam)
                        aadhaarCam.gameObject.SetActive(true);

                    if (aadhaarCam)
                        aadhaarCam.sprite = tick;
                    aadharUploadMessage.text = "Image Uploaded";
                }
            }
        }

        /// <summary>
        /// Validates the Aadhaar fields before the PAN fields and stops at the first failure; that
        /// message clears after two seconds. A card whose flag is 1 was locked by ShowMe and skips
        /// all of its checks.
        /// </summary>
        public void OnClickSubmitButton()
        {
            Kycsubmitbuttonclick = true;
            _notfication.text = "";

            LoggerUtils.Log("submit button clicked", LogLevel.Verbose);

            if (isAadhaarDone == 0 && string.IsNullOrWhiteSpace(aadhaarCardTxt.text))
            {
                _notfication.text = "<color=red>Aadhaar number cannot be empty";
                StartCoroutine(NoficationTextMadeEmpty());
                return;
            }

            // Accepts exactly 12 digits whose first digit is 2 to 9. For example, "234567890123"
            // passes, while "123456789012" and an 11-digit number fail.
            if (isAadhaarDone == 0 && !Regex.IsMatch(aadhaarCardTxt.text, "^[2-9]{1}[0-9]{3}[0-9]{4}[0-9]{4}$"))
            {
                _notfication.text = "<color=red><color=#FF0000>Enter valid aadhaar number</color>";
                StartCoroutine(NoficationTextMadeEmpty());
                return;
            }

            if (isAadhaarDone == 0 && string.IsNullOrWhiteSpace(adhaarBase64))
            {
                _notfication.text = "<color=red>Aadhaar card image cannot be empty";
                StartCoroutine(NoficationTextMadeEmpty());
                return;
            }

            if (isPanDone == 0 && string.IsNullOrWhiteSpace(panIdTxt.text))
            {
                _notfication.text = "<color=red>Pan number cannot be empty";
                StartCoroutine(NoficationTextMadeEmpty());
                return;
            }

            // The text is upper-cased before matching five letters, four digits and a final
            // letter, so "abcde1234f" passes as "ABCDE1234F".
            if (isPanDone == 0 && !Regex.IsMatch(panIdTxt.text.ToUpper(), "([A-Z]){5}([0-9]){4}([A-Z]){1}$"))
            {
                _notfication.text = "<color=red><color=#FF0000>Enter valid Pan number</color>";
                StartCoroutine(NoficationTextMadeEmpty());
                return;
            }

            if (isPanDone == 0 && string.IsNullOrWhiteSpace(panBase64))
            {
                _notfication.text = "<color=red>Pan card image cannot be empty";
                StartCoroutine(NoficationTextMadeEmpty());
                return;
            }

            // The loading overlay stays up until the coroutine or ShowErrorMessage hides it.
            UIController.Instance.ShowLoading();
            StartCoroutine(SubmittingDeatils());
        }

        /// <summary>
        /// Uploads the image of each open card in turn, then sends the whole details array to
        /// PlayFab. A failed image upload resets that card's flag to 0 and ends the run, so the
        /// player can submit again.
        /// </summary>
        IEnumerator SubmittingDeatils()
        {
            Debug.Log(GameController.Instance.CurrentPlayerData.GetNickName() + "@@&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&");
            Debug.Log(GameController.Instance.CurrentPlayerData.GetKYCDetails() + "***************************");
            // With no stored details there is nothing to upload; the overlay is hidden and the
            // coroutine ends.
            if (GameController.Instance.CurrentPlayerData.GetKYCDetails() == null)
            {
                UIController.Instance.HideLoading();
                yield return null;
            }
            else
            {
                // Only cards still marked NOT_UPLOADED or REUPLOAD, with a flag other than 1, are
                // uploaded. Other cards keep their stored data in the array.
                yield return new WaitForSeconds(1f);
                KYCDetailsModel[] models = new KYCDetailsModel[0];
                models = GameController.Instance.CurrentPlayerData.GetKYCDetails();
                Debug.Log(models.Length + "&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&&");
                for (int i = 0; i < models.Length; i++)
                {
                    LoggerUtils.Log("KYC Submitting Details", LogLevel.Verbose);
                    KYCDetailsModel kYCDetails = models[i];
                    if (kYCDetails.CardType == KYCProofType.PAN_CARD)
                    {
                        if (kYCDetails.CardStatus == KYCStatusState.NOT_UPLOADED || kYCDetails.CardStatus == KYCStatusState.REUPLOAD)
                        {
                            LoggerUtils.Log("1", LogLevel.Verbose);
                            if (isPanDone != 1)
                            {
                                LoggerUtils.Log("2", LogLevel.Verbose);
                                kYCDetails.CardNumber = panIdTxt.text.ToUpper();
                                UploadImageAndPushData(kYCDetails, panBase64);
                                // The wait ends when the flag becomes 1, or -1 on a failed
                                // upload. If the upload is skipped because the image is empty,
                                // this coroutine waits forever.
                                yield return new WaitUntil(() => isPanDone == 1 || isPanDone == -1);
                                if (isPanDone == -1)
                                {
                                    LoggerUtils.Log("error in upload pan card", LogLevel.Verbose);
                                    isPanDone = 0;
                                    yield break;
                                }
                                // Each card keeps its own place in the array.
                                models[i] = kYCDetails;
                            }
                        }
                    }
                    else if (kYCDetails.CardType == KYCProofType.AADHAAR_CARD)
                    {
                        if (kYCDetails.CardStatus == KYCStatusState.NOT_UPLOADED || kYCDetails.CardStatus == KYCStatusState.REUPLOAD)
                        {
                            if (isAadhaarDone != 1)
                            {
                                kYCDetails.CardNumber = aadhaarCardTxt.text;
                                UploadImageAndPushData(kYCDetails, adhaarBase64);
                                yield return new WaitUntil(() => isAadhaarDone == 1 || isAadhaarDone == -1);

                                if (isAadhaarDone == -1)
                                {
                                    LoggerUtils.Log("error in upload Aadhaar card", LogLevel.Verbose);
                                    isAadhaarDone = 0;
                                    yield break;
                                }
                                models[i] = kYCDetails;
                            }
                        }
                    }
                }

                // The details are sent only when both cards are done. A card locked in ShowMe
                // already has flag 1, so resubmitting a single card still reaches this point.
                if (isPanDone == 1 && isAadhaarDone == 1)
                {
                    {
                        // On success the new details are stored locally, both fields are locked,
                        // and KYCStatus and KYCDetails are fetched again so that local data
                        // follows the server. The page then closes a second later through
                        // HideLoadingpanel.
                        PlayFabManager.Instance.UploadKYCDetails(models, () =>
                        {
                            LoggerUtils.Log("Success", LogLevel.Verbose);
                            GameController.Instance.CurrentPlayerData.SetKYCDetails(models);
                            _notfication.text = "<color=#00FA04>KYC uploaded successfully</color>";
                            aadhaarCardTxt.interactable = false;
                            panIdTxt.interactable = false;
                            UIController.Instance.HideLoading();
                            PlayFabManager.Instance.FetchPlayerData(GameController.Instance.CurrentPlayerData.GetPlayfabID(), new List<string> { "KYCStatus" }, (result) =>
                            {
                                JSONNode data = GameController.Instance.CleanPlayFabFromJson(result.ToJson());
                                GameController.Instance.CurrentPlayerData.SetPlayerDetailsData(data.ToString(), () => { });
                            }, (error) => { });

                            PlayFabManager.Instance.FetchPlayerReadOnlyData(new List<string>() { "KYCDetails" }, (err) => { });


                            StartCoroutine(HideLoadingpanel());
                            if (UIController.Instance.rummyportraitmenu != null)
                            {

                                UIController.Instance.rummyportraitmenu.ResetToggele();
                            }
                        },
                        (error) =>
                        {
                            LoggerUtils.Log("Success", LogLevel.Verbose);
                            // ShowErrorMessage receives a null model here, so it shows the message
                            // and hides the overlay but leaves both card flags at 1.
                            ShowErrorMessage(null, error.errorMessage);
                        });
                    }
                }
            }
            LoggerUtils.Log(isAadhaarDone + "Run Completed" + isPanDone, LogLevel.Verbose);
        }

        /// <summary>
        /// Sends one card's image as form data to the player's file-upload URL and reports back
        /// only through the card flags. An empty image returns at once without changing any flag.
        /// </summary>
        private void UploadImageAndPushData(KYCDetailsModel kYCDetails, string base64ImageData)
        {
            LoggerUtils.Log("3", LogLevel.Verbose);
            if (string.IsNullOrWhiteSpace(base64ImageData))
            {
                return;
            }
            LoggerUtils.Log("4", LogLevel.Verbose);
            // The image travels in the "filename" field as base64 text, and "type" carries the
            // card type's enum name.
            List<KeyValuePojo> paramsPass = new List<KeyValuePojo>();
            paramsPass.Add(new KeyValuePojo("PlayfabID", GameController.Instance.CurrentPlayerData.GetPlayfabID()));
            paramsPass.Add(new KeyValuePojo("filename", base64ImageData));
            paramsPass.Add(new KeyValuePojo("type", kYCDetails.CardType.ToString()));
            paramsPass.Add(new KeyValuePojo("PlayfabID", GameController.Instance.CurrentPlayerData.GetPlayfabID()));
            Debug.LogError("URL :: " + GameController.Instance.CurrentPlayerData.GetFileUploadUrl());
            WebApiManager.Instance.GetNetWorkCall(NetworkCallType.POST_METHOD_USING_FORMDATA, GameController.Instance.CurrentPlayerData.GetFileUploadUrl(), paramsPass,
                (isSuccess, error, body) =>
                {
                    Debug.Log(body + "BODYYY");
                    if (!isSuccess)
                    {
                        LoggerUtils.LogError("failed");
                        ShowErrorMessage(kYCDetails, error);
                        return;
                    }
                    JSONNode me = SimpleJSON.JSON.Parse(body);

                    // On code 200, the "success" value becomes the card's only image URL, and
                    // setting the flag to 1 releases the coroutine's WaitUntil. Any other code
                    // shows "message" and sets the flag to -1 through ShowErrorMessage.
                    if (me["code"] == 200)
                    {
                        kYCDetails.KYCImageModels = new KYCImageModel[1];
                        LoggerUtils.Log("_____" + (string)me["success"], LogLevel.Verbose);
                        kYCDetails.KYCImageModels[0] = new KYCImageModel();
                        kYCDetails.KYCImageModels[0].PhotoPicUrl = me["success"];
                        if (kYCDetails.CardType == KYCProofType.PAN_CARD)
                            isPanDone = 1;
                        else
                            isAadhaarDone = 1;
                    }
                    else
                    {
                        ShowErrorMessage(kYCDetails, me["message"]);
                    }
                }, 90);
        }

        /// <summary>
        /// Hides the overlay and shows the message. When a model is given, it also sets that card's
        /// flag to -1 so the waiting coroutine stops.
        /// </summary>
        private void ShowErrorMessage(KYCDetailsModel kYCDetails, string errorMsg)
        {
            UIController.Instance.HideLoading();
            LoggerUtils.Log(errorMsg, LogLevel.Verbose);
            _notfication.text = "<color=red>" + errorMsg;
            if (kYCDetails != null && kYCDetails.CardType == KYCProofType.PAN_CARD) isPanDone = -1;
            else if (kYCDetails != null) isAadhaarDone = -1;
        }

        /// <summary>
        /// Clears the notification after two seconds. Several of these can run at once, and each
        /// one clears whatever text is showing when it ends.
        /// </summary>
        private IEnumerator NoficationTextMadeEmpty()
        {
            yield return new WaitForSeconds(2f);
            _notfication.text = "";
        }

        /// <summary>
        /// Waits one second after a successful upload, then fetches BankDetails, hides the overlay
        /// and closes the page.
        /// </summary>
        IEnumerator HideLoadingpanel()
        {
            yield return new WaitForSeconds(1f);
            PlayFabManager.Instance.FetchPlayerReadOnlyData(new List<string> { "BankDetails" }, (err) => { });
            UIController.Instance.HideLoading();
            HideMe();
        }

        /// <summary>
        /// Picker success handler; it base64-encodes the returned bytes for the card chosen by
        /// PanType. The width and height are not used.
        /// </summary>
        void OnImagePicked(byte[] bArray, int width, int height)
        {
            LoggerUtils.Log("OnImagePicked::success", LogLevel.Verbose);

            if (PanType)
            {
                panBase64 = Convert.ToBase64String(bArray);
                panUploadBtn.SetActive(false);
                if (panCardCam)
                    panCardCam.gameObject.SetActive(true);

                if (panCardCam)
                    panCardCam.sprite = tick;

                panUploadMessage.text = "Image Uploaded";
            }
            else
            {
                adhaarBase64 = Convert.ToBase64String(bArray);
                aadharUploadBtn.SetActive(false);

                if (aadhaarCam)
                    aadhaarCam.gameObject.SetActive(true);

                if (aadhaarCam)
                    aadhaarCam.sprite = tick;
                aadharUploadMessage.text = "Image Uploaded";
            }
        }

        void OnImagePickedError(int errorCode, string message)
        {
            // An error code of -1 is passed over without a message; any other code shows that
            // capture failed.
            if (errorCode != -1)
            {
                LoggerUtils.Log("OnImagePicked::failed::" + message, LogLevel.Verbose);
                _notfication.text = "<color=red>Image capturing failed";
            }
        }

        /// <summary>
        /// Empties both fields; ShowMe refills them from the stored card numbers afterwards.
        /// </summary>
        public void ClearInputFields()
        {
            panIdTxt.text = null;
            aadhaarCardTxt.text = null;
        }
    }
}
