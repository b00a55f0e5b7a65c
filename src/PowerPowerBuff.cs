/*
 * Assigns the PowerAttack component as the action before the base power buff's Awake runs.
 */
using UnityEngine;

public class PowerPowerBuff : ActionPowerBuff {
	
	protected override void Awake () 
	{
		action = GetComponent<PowerAttack>();
		base.Awake();
	}
	
}
