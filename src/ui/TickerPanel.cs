/*
 * Drives the strip of account and shop controls shown alongside the main menu. Button clicks
 * arrive through OnButtonClick and become menu changes or actions on the shared uiManager, while
 * UpdateUIValue reacts to social-login and purchase values broadcast by that manager. The ads
 * state lives in the ads button's sprite name. Ownership of the ad-removal product is recorded
 * both in the NoAds field and in PlayerPrefs, so SetPurchases must have run, or the pref must
 * already be set, before the button toggles ads instead of starting a purchase.
 */
using UnityEngine;
using Prime31;
using lanvarex;

namespace lanvarex.ui
{
public class TickerPanel : MenuBase {
    /// <summary>
    /// Equals ProductID.NoAds only after SetPurchases has run in this session, which is why
    /// AdsButtonClicked also checks the saved pref.
    /// </summary>
    ProductID NoAds;
    public UILabel accountLabel;
    public UITexture playerPortrait;

    [Header("GameObjects")]
    public GameObject uiBoard;
    public GameObject uiReturn;

    [Header("Sprites")]
    public UIButton adsButton;
    public UIButton rankingsButton;

    void Start() {
        // The saved setting defaults to 1, so a fresh install shows the ads-on sprite; any value
        // other than 0 or 1 leaves the sprite as it was set in the scene.
        switch (PlayerPrefs.GetInt("adsEnabled", 1)) {
            case 0:
                adsButton.normalSprite = "NoAds";
                break;
            case 1:
                adsButton.normalSprite = "MrMoneyFace";
                break;
        }
    }

    public override void OnButtonClick(MenuButtonId buttonId, GameObject button) {
        switch (buttonId) {
            case MenuButtonId.MainMenu_RemoveAds:
                AdsButtonClicked();
                break;
            case MenuButtonId.MainMenu_More:
                Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
                break;
            case MenuButtonId.MainMenu_Settings:
                RALRIROUtils.Log("Goto Settings Menu", RALRIROColor.white);
                uiManager.SetActiveMenu(MenuId.Settings);
                break;
            case MenuButtonId.MainMenu_Customize:
                uiManager.SetActiveMenu(MenuId.Customize);
                break;
            case MenuButtonId.MainMenu_Account:
                AccountButtonClicked();
                break;
            case MenuButtonId.Back:
                // Reshows the main menu found in the scene and passes null to DialogueRequest,
                // which closes whatever dialogue is open.
                MainMenu mainMenu = FindObjectOfType<MainMenu>();
                mainMenu.Show();
                uiManager.DialogueRequest(null);
                break;
            case MenuButtonId.Account_Leaderboards:
                uiManager.PerformAction(AccountAction.ShowLeaderboards);
                break;
        }
    }

    public override void UpdateUIValue<T>(UIValue<T> uiValue) {
        switch (uiValue.Type) {
            case UIValueType.FaceBookStatus:
                UIValue<SocialValue> fbValue = uiValue as UIValue<SocialValue>;
                // When logged in, this shows the portrait and the Facebook name and asks for the
                // profile picture to be loaded into that portrait; when logged out, it shows the
                // PFId instead and hides the portrait.
                if (fbValue.Value.FaceBookLoggedIn) {
                    NGUITools.SetActive(playerPortrait.gameObject, true);
                    accountLabel.text = fbValue.Value.FBMe.Name;
                    uiManager.PerformAction(SocialAction.FacebookPicture, new SocialParams { FacebookPicture = new FacebookPicture(fbValue.Value.FBMe.Id, playerPortrait) });
                }
                else {
                    accountLabel.text = fbValue.Value.PFId;
                    NGUITools.SetActive(playerPortrait.gameObject, false);
                }
                break;
            case UIValueType.UpdateCustomizePurchases:
                Debug.Log("[ralriro] in TickerPanel: UpdateCustomizePurchase");
                UIValue<UpdatePurchaseValue> purchases = uiValue as UIValue<UpdatePurchaseValue>;
                Debug.Log("[ralriro] calling SetPurchases: " + purchases.Value.ProductID);
                SetPurchases(purchases.Value.ProductID);
                break;
        }
    }

    /// <summary>
    /// Flips each of the two objects on its own, so calling this twice restores both;
    /// DialogueRequest calls it once when a scene-select dialogue opens and once when it closes.
    /// </summary>
    public void ToggleBoard() {
        NGUITools.SetActive(uiBoard, !uiBoard.activeSelf);
        NGUITools.SetActive(uiReturn, !uiReturn.activeSelf);
    }

    public void AdsButtonClicked () {
        // The sprite name doubles as the ads state. Once the product is owned, a click swaps
        // between "MrMoneyFace" (ads on) and "NoAds" (ads off) and sends the matching action;
        // until then, the click only requests the no-ads purchase.
        if (NoAds == ProductID.NoAds || PlayerPrefs.GetInt("IAP_RemoveAds") == 1) {
            switch (adsButton.normalSprite) {
                case "MrMoneyFace":
                    adsButton.normalSprite = "NoAds";
                    uiManager.PerformAction(AdsAction.AdsOff);
                    break;
                case "NoAds":
                    adsButton.normalSprite = "MrMoneyFace";
                    uiManager.PerformAction(AdsAction.AdsOn);
                    break;
            }
        }
        else {
            uiManager.PerformAction(IAPAction.Purchase, new IAPActionParams { CurrencyKey="US", ProductName=UnityIAP.kNoAdsNonConsumable, CurrencyValue = 299 });
        }
    }

    void AccountButtonClicked() {
        if (PlayGameServices.isSignedIn()) {
            uiManager.SetActiveMenu(MenuId.Account);
        }
    }

    void SetPurchases(ProductID productID) {
        Debug.Log("[ralriro] in SetPurchases()");
        // Other product IDs are ignored. Saving ownership in the pref lets later clicks toggle ads
        // after a restart, when the NoAds field starts unset again.
        if (productID == ProductID.NoAds) {
            Debug.Log("[ralriro] attempting to update the NoAds icon");

            NoAds = ProductID.NoAds;
            PlayerPrefs.SetInt("IAP_RemoveAds", 1);
            uiManager.PerformAction(AdsAction.AdsOff);
            adsButton.normalSprite = "NoAds";

            Debug.Log("[ralriro] successfully updated the NoAds icon");
        }
    }
}
}
