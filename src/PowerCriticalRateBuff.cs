/*
 * Assigns the unit's PowerAttack as the action before the base critical-rate buff's Awake runs.
 */
using UnityEngine;

public class PowerCriticalRateBuff : ActionCriticalRateBuff {

	protected override void Awake () 
	{
		action = GetComponent<PowerAttack>();
		base.Awake();
	}

}
