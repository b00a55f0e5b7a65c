/*
 * One picked item on the result popup: its icon.
 */
using UnityEngine;

public class ResultItem : MonoBehaviour {
    public UISprite ItemIcon;
}
