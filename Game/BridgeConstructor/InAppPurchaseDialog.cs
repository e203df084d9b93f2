/*
 * Runs a modal in-app purchase dialog. Present or ShowAskForConfirmationCodeScreen disables every
 * active collider in the scene, fills the product name and price labels, and shows one of five
 * panels. The purchase button subscribes to the store's success and failure events, starts the
 * purchase and shows progress; the store callbacks unsubscribe and switch to the success, failure
 * or code-entry panel. The code-entry panel is drawn each frame with Unity's immediate-mode GUI
 * and can turn a typed confirmation code into a success. Exit restores the colliders, raises
 * Succeeded, Failed or Cancelled according to the recorded result, and destroys the dialog object.
 */
using TordeRel;
using TordeRel.InAppStore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BridgeConstructor
{
    public class InAppPurchaseDialog : ButtonHandler
    {
        /// <summary>
        /// Each value except None maps to one panel GameObject that Show activates on its own; None
        /// hides them all.
        /// </summary>
        private enum Mode { None, Confirmation, Progress, Success, Failure, FailureButCanEnterCode }
        /// <summary>
        /// The outcome read by FireResultEvent on exit. Undetermined raises no event, for example
        /// when OK is pressed before any purchase result has arrived.
        /// </summary>
        private enum Result { Undetermined, Succeeded, Failed, Cancelled }
        
        private string productId;
        private string productName;

        [SerializeField] private GameObject confirmation;
        [SerializeField] private GameObject progress;
        [SerializeField] private GameObject success;
        [SerializeField] private GameObject failure;
        [SerializeField] private GameObject failureButCanEnterCode;

        [SerializeField] private GameObject buttonGeneralTradingConditions;
        
        /// <summary>
        /// Text mesh in the success panel's "ProductName" child, looked up in AwakeEx and filled by
        /// Show when the success panel opens.
        /// </summary>
        private tk2dTextMesh success_productName;
        
        /// <summary>
        /// Every ProductLabel under this object, inactive ones included; SetProduct gives each one
        /// the current name and price.
        /// </summary>
        private ProductLabel[] productPriceLabels;

        private Mode mode;
        private Result result;

        private GUIStyle buttonStyle;
        private GUIStyle labelStyle;
        private GUIStyle textFieldStyle;
        /// <summary>
        /// Font size for all three IMGUI styles, also reused as the vertical gap in pixels between
        /// the message line and the buttons.
        /// </summary>
        private const int fontSize = 30;
            
        /// <summary>
        /// Screen-space area for the code-entry GUI, computed once in AwakeEx from the screen size
        /// at that moment.
        /// </summary>
        private Rect rectangle;
        private GUILayoutOption layoutHeight;

        /// <summary>
        /// Each collider's enabled state from before SaveColliders turned it off, keyed by the
        /// collider so RestoreColliders can put it back.
        /// </summary>
        private Dictionary<Collider, bool> colliders = new Dictionary<Collider, bool>();
        /// <summary>
        /// Set by SaveColliders and cleared by RestoreColliders; ShowAskForConfirmationCodeScreen
        /// checks it so it does not save a second time while everything is already disabled.
        /// </summary>
        private bool collidersSaved;
        
        private string enterCodeLabelText = "";
        private string enterCodeSubmitText = "";
        private string enterCodeCancelText = "";
        private string enterCodeCodeIsInvalidText = "";
        /// <summary>
        /// Shows the invalid-code message. It is set when a submitted code is rejected and cleared
        /// as soon as the typed text changes.
        /// </summary>
        private bool lastEnteredCodeIsInvalid;
        
        /// <summary>
        /// Exit raises at most one of these three, chosen by result; subscribers must attach before
        /// the dialog closes.
        /// </summary>
        internal event Action Succeeded;
        internal event Action Failed;
        internal event Action Cancelled;
        
        /// <summary>
        /// Runs the base setup first, then initializes every label so each has its text mesh before
        /// any SetProduct call writes to it.
        /// </summary>
        protected override IEnumerable AwakeEx()
        {
            yield return base.AwakeEx();
            InitializeUnityGui();
            productPriceLabels = gameObject.FindComponentsRecursive<ProductLabel>(true).ToArray();
            foreach (var t in productPriceLabels)
            {
                t.Initialize();
            }
            // Hides every panel until Present or ShowAskForConfirmationCodeScreen picks one.
            Show(Mode.None);

            enterCodeLabelText = Localizer.Text("LC_PurchaseDialog_EnterCode");
            enterCodeSubmitText = Localizer.Text("LC_PurchaseDialog_Submit");
            enterCodeCancelText = Localizer.Text("LC_Facebook_Cancel");
            enterCodeCodeIsInvalidText = Localizer.Text("LC_PurchaseDialog_CodeInvalid");
            
            success_productName = success.transform.Find("ProductName").GetComponent<tk2dTextMesh>();
        }

        /// <summary>
        /// Text bound to the IMGUI field. It persists between frames because DrawEnterCodeGui
        /// reassigns it from the field's return value.
        /// </summary>
        private string purchaseCode = "";
        /// <summary>
        /// The text from the previous frame, compared to detect edits. Resetting it to null makes
        /// the first drawn frame count as a change.
        /// </summary>
        private string lastPurchaseCode;

        /// <summary>
        /// Opens code entry directly, without a purchase attempt in this dialog.
        /// </summary>
        public void ShowAskForConfirmationCodeScreen(string productID)
        {
            // Saving again while the colliders are already disabled would record them all as
            // disabled, so states that are already saved are kept.
            if (!collidersSaved) SaveColliders();
            
            SetProduct(productID);
            
            lastEnteredCodeIsInvalid = false;
            lastPurchaseCode = null;
            Show(Mode.FailureButCanEnterCode);
        }

        private void InitializeUnityGui()
        {
            float width = 0.8f;
            float height = 0.6f;
            // The area is centred horizontally and anchored to the bottom, at 0.8 of the screen
            // width and 0.6 of its height; on 1920x1080 this gives x 192, y 432, width 1536,
            // height 648.
            rectangle = new Rect(Screen.width * (1 - width) / 2, Screen.height * (1 - height), Screen.width * width, Screen.height * height);
            layoutHeight = GUILayout.Height(50);
        }

        /// <summary>
        /// GUI.skin can only be read inside OnGUI, so OnGUI calls this the first time it runs.
        /// </summary>
        private void InitializeUnityGuiStyles()
        {
            buttonStyle = new GUIStyle(GUI.skin.button);
            buttonStyle.fontSize = fontSize;

            labelStyle = new GUIStyle(GUI.skin.label);
            labelStyle.fontSize = fontSize;

            textFieldStyle = new GUIStyle(GUI.skin.textField);
            textFieldStyle.fontSize = fontSize;
        }

        /// <summary>
        /// Stores the id, picks a localized display name by comparing the id with the store product
        /// enum names, and pushes the name and formatted price to every label.
        /// </summary>
        private void SetProduct(string productId)
        {
            this.productId = productId;
            InAppStoreProductInfo productInfo = InAppStore.GetProduct(productId).info;
            // Stays "Unknown" when the id matches none of the checks below; any check that matches
            // overwrites it.
            productName = "Unknown";
            if (productId == InAppStoreManager.Product.UnlockFreeBuildMode.ToString())
            {
                productName = Localizer.Text("LC_NoBuildLimitsUnlockName");
            }
            if (productId == InAppStoreManager.Product.Dlc1.ToString())
            {
                productName = Localizer.Text("LC_SlopeManiaName");
            }
            if (productId == InAppStoreManager.Product.Dlc2Trains.ToString())
            {
                productName = Localizer.Text("LC_Dlc2TrainsName");
            }
            if (productId == InAppStoreManager.Product.Dlc1SmallCreditsPackage.ToString())
            {
                var paketName = Localizer.Text("LC_CoinsPaketName");
                // The localized text has a {coins} placeholder, which is replaced with the number
                // of credits the store manager gives for this package; a count of 500 turns
                // "{coins}" into "500".
                productName = paketName.Replace("{coins}", SingletonMonoBehaviour<InAppStoreManager>.Instance.creditsPerDlc1SmallCreditsPackage.ToString());
            }

            if (productId == InAppStoreManager.Product.Dlc1LargeCreditsPackage.ToString())
            {
                var paketName = Localizer.Text("LC_CoinsPaketName");
                productName = paketName.Replace("{coins}", SingletonMonoBehaviour<InAppStoreManager>.Instance.creditsPerDlc1LargeCreditsPackage.ToString());
            }

            // Missing product info gives an empty price, which ProductPriceLabel uses to hide
            // itself.
            string productPrice = productInfo != null ? productInfo.formattedPrice : "";
            
            foreach (ProductLabel productPriceLabel in productPriceLabels)
            {
                productPriceLabel.SetProduct(productName, productPrice);
            }
        }

        /// <summary>
        /// The normal entry point: disables the scene's colliders, fills the labels and asks the
        /// player to confirm the purchase.
        /// </summary>
        internal void Present(string productId)
        {
            SaveColliders();
            SetProduct(productId);
            Show(Mode.Confirmation);
        }

        /// <summary>
        /// Records and disables every active collider that FindObjectsOfType returns; a collider
        /// already in the map has its entry overwritten.
        /// </summary>
        private void SaveColliders()
        {
            foreach (var collider in UnityEngine.Object.FindObjectsOfType<Collider>())
            {
                colliders[collider] = collider.enabled;
                collider.enabled = false;
            }
            collidersSaved = true;
        }

        private void RestoreColliders()
        {
            // With nothing saved there is nothing to restore, so only a warning is logged.
            if (collidersSaved)
            {
                foreach (var collider in colliders)
                {
                    // Unity's bool conversion is false for a destroyed object, so colliders
                    // destroyed while the dialog was open are skipped with a warning.
                    if (collider.Key)
                        collider.Key.enabled = collider.Value;
                    else
                        Debug.LogWarning("Can not restore destroyed collider ");
                }
                collidersSaved = false;
            }
            else 
                Debug.LogWarning("no colliders saved");
        }

        /// <summary>
        /// Subscribed only when a purchase starts. Each handler unsubscribes both, so one store
        /// result is handled once.
        /// </summary>
        private void RegisterProductPurchaseEvents()
        {
            InAppStore.OnProductPurchase_Success += OnProductPurchaseSucceeded;
            InAppStore.OnProductPurchase_Failure += OnProductPurchaseFailed;
        }

        private void DeregisterProductPurchaseEvents()
        {
            InAppStore.OnProductPurchase_Success -= OnProductPurchaseSucceeded;
            InAppStore.OnProductPurchase_Failure -= OnProductPurchaseFailed;
        }
        
        /// <summary>
        /// The outcome of the purchase started by the purchase button: records success and shows
        /// the success panel, which the OK button then closes.
        /// </summary>
        private void OnProductPurchaseSucceeded(InAppStoreProduct product, InAppStorePurchaseInfo info)
        {
            DeregisterProductPurchaseEvents();
            result = Result.Succeeded;
            Show(Mode.Success);
        }

        /// <summary>
        /// Returns the product the store wants a confirmation code for, or null when there is no
        /// store, SMS is not supported, or the store wants no code. The cast relies on the
        /// supportsSMSInterface flag being set only by implementations of the SMS interface.
        /// </summary>
        internal static InAppStoreProduct ShouldAskForConfirmationCode()
        {
            IInAppStoreImplementation inAppStore = InAppStore.GetImplementation();
            if (inAppStore != null && inAppStore.GetSupportedFeatures().supportsSMSInterface)
                return ((IInAppStoreImplementationWithSMS) inAppStore).ShouldAskForConfirmationCode();
            return null;
        }

        /// <summary>
        /// The result stays Failed on the code-entry panel as well; a code that Unlock accepts
        /// later replaces it with Succeeded.
        /// </summary>
        private void OnProductPurchaseFailed(InAppStoreProduct product, string s)
        {
            DeregisterProductPurchaseEvents();
            result = Result.Failed;

            if (ShouldAskForConfirmationCode() != null)
            {
                Show(Mode.FailureButCanEnterCode);
            }
            else
            {
                Show(Mode.Failure);
            }
        }

        /// <summary>
        /// Activates the panel for the mode and deactivates the other four; None deactivates all
        /// five.
        /// </summary>
        private void Show(Mode mode)
        {
            if (mode != Mode.None)
                Debug.Log($"IAP Dialog: {mode} for product {productId}");
            
            this.mode = mode;
            confirmation.SetActive(mode == Mode.Confirmation);
            progress.SetActive(mode == Mode.Progress);
            success.SetActive(mode == Mode.Success);
            failure.SetActive(mode == Mode.Failure);
            failureButCanEnterCode.SetActive(mode == Mode.FailureButCanEnterCode);

            // The terms-and-conditions button is updated only when the confirmation panel opens,
            // and is shown only if the store supports that feature.
            if (mode == Mode.Confirmation) buttonGeneralTradingConditions.SetActive(ShouldLinkToGTC());

            if (mode == Mode.Success)
            {
                // productName is whatever SetProduct stored last, so after Unlock it names the
                // product that the code unlocked.
                success_productName.text = productName;
                success_productName.Commit();
            }
        }

        private bool ShouldLinkToGTC()
        {
            IInAppStoreImplementation inAppStoreImp = InAppStore.GetImplementation();
            return inAppStoreImp != null && inAppStoreImp.GetSupportedFeatures().supportsShowGeneralTermsAndConditions; 
        }

        /// <summary>
        /// The colliders come back before subscribers run, so they see the scene in its normal
        /// state; then the object is destroyed, ending this dialog.
        /// </summary>
        private void Exit()
        {
            RestoreColliders();
            
            FireResultEvent();
            
            Destroy(gameObject);
        }

        /// <summary>
        /// Undetermined matches no case, so no event fires.
        /// </summary>
        private void FireResultEvent()
        {
            switch (result)
            {
                case Result.Succeeded:
                    Succeeded?.Invoke();
                    break;
                case Result.Failed:
                    Failed?.Invoke();
                    break;
                case Result.Cancelled:
                    Cancelled?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Buttons are told apart by GameObject name; any name other than these four is ignored.
        /// </summary>
        public override void OnButtonPressed(Button button)
        {
            if (button.name == "PurchaseButton")
            {
                // The handlers are attached before Purchase, so a result reported during the
                // Purchase call itself still reaches them.
                RegisterProductPurchaseEvents();
                InAppStore.Purchase(productId);
                Show(Mode.Progress);
            }
            else if (button.name == "OKButton")
            {
                Exit();
            }
            else if (button.name == "CancelButton")
            {
                Cancel();
            }
            else if (button.name == "GTC")
            {
                ShowGTC();
            }
        }

        private void ShowGTC()
        {
            InAppStore.ShowGeneralTermsAndConditions();
        }
        
        private void Cancel()
        {
            result = Result.Cancelled;
            Exit();
        }

        /// <summary>
        /// Submits the typed code. A non-null product means the code was accepted, and SetProduct
        /// switches the name and labels to that product before the success panel opens. Null leaves
        /// the panel in place with the invalid message showing.
        /// </summary>
        private void Unlock()
        {
            var inappStoreProd = GetInAppStoreImplementationWithSms().ApplyConfirmationCode(purchaseCode);
            if (inappStoreProd != null) {
                SetProduct(inappStoreProd.productID);
                result = Result.Succeeded;
                Show(Mode.Success);
            }
            else
            {
                lastEnteredCodeIsInvalid = true;
            }
        }
        
        /// <summary>
        /// Runs on every GUI event. The styles are built on the first call, and the IMGUI panel is
        /// drawn only in code-entry mode.
        /// </summary>
        private void OnGUI()
        {
            if (labelStyle == null)
            {
                InitializeUnityGuiStyles();
            }

            if (mode == Mode.FailureButCanEnterCode) 
                DrawEnterCodeGui();
        }

        /// <summary>
        /// Casts without checking; it is called only from Unlock, which the code-entry GUI
        /// triggers.
        /// </summary>
        private IInAppStoreImplementationWithSMS GetInAppStoreImplementationWithSms()
        {
            return (IInAppStoreImplementationWithSMS) InAppStore.GetImplementation();
        }

        private void DrawEnterCodeGui()
        {
            GUILayout.BeginArea(rectangle);
            GUILayout.Label(enterCodeLabelText, labelStyle);
            purchaseCode = GUILayout.TextField(purchaseCode, textFieldStyle, layoutHeight);
            // Any edit clears the invalid-code message, so the message only ever refers to the
            // code that was rejected.
            if (purchaseCode != lastPurchaseCode)
            {
                lastPurchaseCode = purchaseCode;
                lastEnteredCodeIsInvalid = false;
            }
            // The blank two-line label matches the height of the error message, so the buttons do
            // not shift when the message appears.
            GUILayout.Label(lastEnteredCodeIsInvalid ? enterCodeCodeIsInvalidText : " \n ", labelStyle);
            GUILayout.Space(fontSize);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(enterCodeCancelText, buttonStyle, layoutHeight))
            {
                Cancel();
            }
            // Submit is greyed out while the field is empty. GUI.enabled is global, so it is reset
            // straight afterwards to keep later controls active.
            GUI.enabled = !String.IsNullOrEmpty(purchaseCode);
            if (GUILayout.Button(enterCodeSubmitText, buttonStyle, layoutHeight))
            {
                Unlock();
            }
            GUI.enabled = true;
            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }

        public override void OnButtonEntered(Button button)
        {
        }

        public override void OnButtonExited(Button button)
        {
        }
    }
    

    /// <summary>
    /// Base class for labels that show a product. Initialize must run before SetProduct, because
    /// UpdateLabel writes to the text mesh that Initialize fetches.
    /// </summary>
    public class ProductLabel : MonoBehaviour
    {
        protected string productName { get; private set; }
        protected string productPrice { get; private set; }
        protected tk2dTextMesh label { get; private set; }

        internal virtual void Initialize()
        {
            label = GetComponent<tk2dTextMesh>();
        }

        private void UpdateLabel()
        {
            label.text = GetLabelText();
            label.Commit();
        }

        /// <summary>
        /// The default text is empty; subclasses build their text from productName and
        /// productPrice.
        /// </summary>
        protected virtual string GetLabelText()
        {
            return "";
        }

        internal void SetProduct(string productName, string productPrice)
        {
            this.productName = productName;
            this.productPrice = productPrice;
            UpdateLabel();
        }
    }

    public class ProductPriceLabel : ProductLabel
    {
        public GameObject buttonText;

        /// <summary>
        /// Shows the price. A blank price instead moves the button text to its local origin (z 0.1)
        /// and deactivates this label object, though the empty text is still written.
        /// </summary>
        protected override string GetLabelText()
        {
            if (string.IsNullOrWhiteSpace(productPrice))
            {
                if (buttonText != null)
                {
                    buttonText.transform.localPosition = new Vector3(0, 0, 0.1f);
                }

                gameObject.SetActive(false);
            }

            return productPrice;
        }
        /// <summary>
        /// Does the same hiding as GetLabelText for a label that reaches Start without a price, for
        /// example one never given a product, whose productPrice is still null.
        /// </summary>
        void Start()
        {
            if (string.IsNullOrWhiteSpace(productPrice))
            {
                if (buttonText != null)
                {
                    buttonText.transform.localPosition = new Vector3(0, 0, 0.1f);
                }

                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Use this on objects with ProductLabel(s) where the product is known at editor time.
    /// </summary>
    public class SetProductLabelProduct : MonoBehaviour
    {
        /// <summary>
        /// Store product id set in the editor; Awake uses it to fetch the price.
        /// </summary>
        [SerializeField] private string productId = "";

        /// <summary>
        /// Gives every ProductLabel below this object the price and an empty name. A label whose
        /// product is unknown or has no price is hidden, and the parent's "Text" child moves
        /// halfway toward that label: text at x 0 and a label at x 2 ends at x 1. With several
        /// hidden labels the move repeats once for each one.
        /// </summary>
        private void Awake()
        {
            InAppStoreProductInfo productInfo = InAppStore.GetProduct(productId).info;
            var productNames = "";
            var productPrice = productInfo != null ? productInfo.formattedPrice : "";
            var invalidProduct = false;
            if (productInfo == null)
            {
                invalidProduct = true;
            }

            foreach (var productPriceLabel in gameObject.FindComponentsRecursive<ProductLabel>(true).ToArray())
            {
                productPriceLabel.Initialize();
                productPriceLabel.SetProduct(productNames, productPrice);
                if (invalidProduct || String.IsNullOrEmpty(productPrice))
                {
                    productPriceLabel.gameObject.SetActive(false);
                    if (transform.parent)
                    {
                        var buttonText = transform.parent.Find("Text");
                        if (buttonText)
                        {
                            buttonText.position = (buttonText.position + productPriceLabel.transform.position) * 0.5f;
                        }
                    }
                }
            }
        }
    }
}
