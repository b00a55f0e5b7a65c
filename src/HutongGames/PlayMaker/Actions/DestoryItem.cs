/*
 * Removes the item on the owner object by calling its Item.DestroyItem as soon as the state is
 * entered.
 */
namespace HutongGames.PlayMaker.Actions
{
	using UnityEngine;

	[ActionCategory("Game Logic - Item")]
	[Tooltip("Destory Item")]
	public class DestoryItem:FsmStateAction
	{
		[CheckForComponent(typeof(Item))]
		[RequiredField]
		[Tooltip("Item that need to destory")]
		public FsmOwnerDefault gameObject;

		public override void Reset()
		{
			gameObject = null;
		}
		public override void OnEnter(){							
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			// Throws if the target has no Item component; CheckForComponent only checks this in
			// the editor.
			Item itemSnowPile = go.GetComponent<Item> ();
			itemSnowPile.DestroyItem();
		}	
	}
}
