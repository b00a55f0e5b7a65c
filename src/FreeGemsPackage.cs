/*
 * Sets up one free-gem offer button. SetupPackage stores the key, attaches the release handler,
 * and sets the icon and label for "video" or "offerwall". On click it loads a reward video for
 * "video" and shows the offerwall for any other key, including the empty default.
 */
using UnityEngine;

public class FreeGemsPackage : MonoBehaviour {
	[SerializeField]
	protected UISprite icon;
	[SerializeField]
	protected UIButtonEventDispatcher purchaseBtn;
	[SerializeField]
	protected UILabel priceLabel;
	
	protected string packageKey = string.Empty;

	public void SetupPackage (string key)
	{
		Localization localization = Localization.instance;
		packageKey = key;
		// Each call adds another subscription, so calling SetupPackage twice makes one release run
		// onClickPurchase twice.
		purchaseBtn.ReleaseHandler += onClickPurchase;

		if ("video" == key) {
			icon.spriteName = "btn_video_new";
			priceLabel.text = localization.Get ("txt_RewardVideo");
			priceLabel.font = AlvaVo.LocalizationWorkaround.LocalizationUtil.GetFontTextrure (localization, priceLabel.font);
		} else if ("offerwall" == key) {
			icon.spriteName = "btn_otheroffer_new";
			priceLabel.text = localization.Get ("txt_Offerwall");
			priceLabel.font = AlvaVo.LocalizationWorkaround.LocalizationUtil.GetFontTextrure (localization, priceLabel.font);
		}
	}
	public void onClickPurchase(GameObject sender) {
		Debug.Log ("onClickPurchase: packageKey = " + packageKey);
		// Only the exact key "video" loads a video; every other value opens the offerwall.
		if ("video"==packageKey) {
			Manager.MunerisController.LoadRewardVideo ();
		} else {
			Manager.MunerisController.ShowOfferwall ();
		}
	}

}
