/*
 * A drop-down list of items: setting selection to another item sends it to functionName on
 * eventReceiver (this object when none is set).
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopupListAdv : MonoBehaviour {
    public List<string> items = new List<string>();
    public GameObject eventReceiver;
    public string functionName = "OnSelectionChange";

    private string mSelectedItem;
    public string selection {
        get { return mSelectedItem; }
        set {
            if (mSelectedItem == value) {
                return;
            }
            mSelectedItem = value;
            GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
            receiver.SendMessage(functionName, mSelectedItem, SendMessageOptions.DontRequireReceiver);
        }
    }
}
