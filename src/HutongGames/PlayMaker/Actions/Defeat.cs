/*
 * Puts a defeated character into a resting pose on entering the state. Its ex2D sprite animation
 * switches to Idle unless Die is already playing, and the Body collider under its Colliders child
 * is moved to (32767, 32767, 32767). A missing animation, Colliders child or Body child is each
 * skipped.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class Defeat : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        public FsmOwnerDefault gameObject;
        
        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            if (go != null)
            { 
                exSpriteAnimation anim = go.GetComponent<exSpriteAnimation>();

                if (anim != null)
                {
                    // A Die animation that is already running is left playing rather than being
                    // replaced by Idle.
                    if (! anim.IsPlaying("Die"))
                    {
                        anim.Play("Idle");
                    }
                }
                Transform theTransform = go.transform;
                Transform colliders = theTransform.Find("Colliders");
                if (colliders != null)
                {
                    Transform bodyCollider = colliders.Find("Body");
                    if (bodyCollider != null)
                    {
                        // Only the Body collider's position changes; the character's root
                        // transform and sprite stay where they are.
                        bodyCollider.position = new Vector3(32767, 32767, 32767);    
                    }
                }
            }
        }
    }
}
