// Stand-in for PlayMaker's PlayMakerFSM: the component that runs a state machine (only the
// component for now).
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
}
