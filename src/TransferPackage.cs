/*
 * One package of the transfer popup: the gems it costs and the coins it gives, from its
 * definition. Pressing it reports both numbers to the handler given at setup.
 */
using UnityEngine;

public class TransferPackage : MonoBehaviour {
    public delegate void TransferHandler(int gemNum, int coinNum);

    [SerializeField]
    private UILabel gemLabel;
    [SerializeField]
    private UILabel coinLabel;
    [SerializeField]
    private UIButtonEventDispatcher transferBtn;

    private int gemNum;
    private int coinNum;
    private TransferHandler transferHandler;

    public void SetupPackage(Definition def, TransferHandler handler) {
        gemNum = int.Parse(def.GetAttributeValue("gems"));
        coinNum = int.Parse(def.GetAttributeValue("coins"));
        gemLabel.text = gemNum.ToString();
        coinLabel.text = coinNum.ToString();
        transferHandler = handler;
        transferBtn.ReleaseHandler += OnClickTransfer;
    }

    private void OnClickTransfer(GameObject sender) {
        transferHandler(gemNum, coinNum);
    }
}
