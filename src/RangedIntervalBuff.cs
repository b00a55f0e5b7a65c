/*
 * Assigns the RangedAttack component as the action before the base interval buff's Awake runs.
 */
using UnityEngine;

public class RangedIntervalBuff : ActionIntervalBuff {
	
	protected override void Awake () 
	{
		action = GetComponent<RangedAttack>();
		base.Awake();
	}
	
}
