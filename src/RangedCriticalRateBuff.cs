/*
 * Assigns the RangedAttack component as the action before the base critical-rate buff's Awake
 * runs.
 */
using UnityEngine;

public class RangedCriticalRateBuff : ActionCriticalRateBuff {

	protected override void Awake () 
	{
		action = GetComponent<RangedAttack>();
		base.Awake();
	}

}
