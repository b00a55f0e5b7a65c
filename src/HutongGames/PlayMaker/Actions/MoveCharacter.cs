/*
 * Moves one object sideways each fixed update in the direction held by a Character, which may sit
 * on another object, then keeps it inside the map through EnvManager. On entry, non-hero units get
 * a fixed direction from their owner, while heroes keep whatever direction is already set. The
 * direction is read again on every step, so changing Character.MoveDirection elsewhere turns or
 * stops the movement without leaving the state.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Check if a character need move and send an event.")]
    public class MoveCharacter : FsmStateAction
    { 
        [RequiredField]
        [Tooltip("GameObject to move.")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [CheckForComponent(typeof(Character))]
        public FsmOwnerDefault characterObject;

        /// <summary>
        /// Transform of gameObject, the object that is actually moved. It may differ from the
        /// Character's object.
        /// </summary>
        private Transform transform;

        private Character character;
        
        private EnvManager envManager;

        public override void Reset()
        {
            gameObject = null;
            characterObject = null;
        }
        
        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            transform = go.transform;

            character = Fsm.GetOwnerDefaultTarget(characterObject).GetComponent<Character>();

            // Player units head right and units of any other owner head left. A Hero's direction
            // is left untouched.
            if (character.UnitType != UnitManager.UnitType.Hero)
            {
                if (character.UnitOwner == UnitOwner.Player)
                {
                    character.MoveDirection = Character.Direction.Right;
                }
                else
                {
                    character.MoveDirection = Character.Direction.Left;
                }
            }  

            // Looked up on every entry rather than cached. Without a GameCore object, movement
            // still runs but is never bounded.
            GameObject gameCore = GameObject.Find("GameCore");
            if (gameCore != null)
            {
                envManager = gameCore.GetComponent<EnvManager>();
            }
        }

        public override void Awake()
        {
            // FixedUpdate() will be called from FSM class.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnFixedUpdate()
        {
            if (transform != null && character != null)
            {
                Move(character.MoveDirection, character);
            }
        }

        public void Move(Character.Direction moveDirection, Character character)
        {
            Vector3 nextPos = transform.localPosition;

            // Direction.None matches no case, so the position stays where it is, but the bound is
            // still applied.
            switch (moveDirection)
            {
                case Character.Direction.Left:
                    nextPos.x += - character.MoveSpeed * Time.deltaTime * 0.006f / Time.fixedDeltaTime;
                    break;
                case Character.Direction.Right:
                    // The step is MoveSpeed × 0.006 × deltaTime / fixedDeltaTime. In a fixed step
                    // deltaTime is the fixed step, so speed 50 moves 0.3 units per fixed step
                    // whatever the frame rate.
                    nextPos.x += character.MoveSpeed * Time.deltaTime * 0.006f / Time.fixedDeltaTime;
                    break;
            }

            transform.localPosition = nextPos;

            if (envManager != null)
            {
                // Player units are bounded with the arguments (-1, 0).
                if (character.UnitOwner == UnitOwner.Player)
                {
                    envManager.BoundInMap(transform.gameObject, -1,0);
                }
                else
                {
                    // For non-player units this needs a UserProfileManager, because its profile is
                    // read without a null test. Local mode passes (0, -1); other modes call
                    // BoundInMap without extra arguments.
                    if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.Local)
                    {
                        envManager.BoundInMap(transform.gameObject, 0, -1);
                    }
                    else
                    {
                        envManager.BoundInMap(transform.gameObject);
                    }
                }
            }
        }
    }
}
