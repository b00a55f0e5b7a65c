/*
 * One package of the shop popup: its icon, the gems it gives and its price, read from the package
 * table by the package's id, and a button that buys it through the purchase service.
 */
using UnityEngine;

public class ShopPackage : MonoBehaviour {
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel amountLabel;
    [SerializeField]
    private UILabel priceLabel;
    [SerializeField]
    private UIButtonEventDispatcher purchaseBtn;

    private string packageId;

    public void SetupPackage(string packageId) {
        this.packageId = packageId;
        Definition def = Manager.PackageConfig.GetDefinitionByInternalKey(packageId);
        icon.spriteName = def.GetAttributeValue("icon");
        amountLabel.text = def.GetAttributeValue("gems");
        priceLabel.text = def.GetAttributeValue("price");
        purchaseBtn.ReleaseHandler += OnClickPurchase;
    }

    private void OnClickPurchase(GameObject sender) {
        Manager.MunerisController.PurchasePackage(packageId);
    }
}
