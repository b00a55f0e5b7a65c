/*
 * The battle's result panel in the scene; the result itself is shown by the result popup.
 */
using UnityEngine;

public class ResultPanel : MonoBehaviour {
}
