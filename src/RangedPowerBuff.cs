/*
 * Assigns the RangedAttack component as the action before the base power buff's Awake runs.
 */
using UnityEngine;

public class RangedPowerBuff : ActionPowerBuff {
	
	protected override void Awake () 
	{
		action = GetComponent<RangedAttack>();
		base.Awake();
	}
	
}
