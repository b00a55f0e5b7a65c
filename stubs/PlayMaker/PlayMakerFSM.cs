// Stand-in for PlayMaker's PlayMakerFSM: the component that runs its Fsm (built by the host) with
// the engine's messages.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    /// <summary>Built by the host before the object becomes active, as the editor would.</summary>
    public Fsm Fsm = new Fsm();

    public FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    public string ActiveStateName
    {
        get { return Fsm.ActiveStateName; }
    }

    void Awake()
    {
        Fsm.Init(this);
    }

    void Start()
    {
        Fsm.Start();
    }

    void FixedUpdate()
    {
        if (Fsm.HandleFixedUpdate) Fsm.Run(Fsm.FixedUpdateMessage);
    }

    void Update()
    {
        Fsm.Run(Fsm.UpdateMessage);
    }
}
