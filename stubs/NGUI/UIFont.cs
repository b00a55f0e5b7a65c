// Stand-in for NGUI's UIFont: a font prefab's component; its name is its object's name.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
