/*
 * Binds the interval buff to the unit's PowerAttack after base setup and records its starting
 * interval.
 */
using UnityEngine;

public class PowerIntervalBuff : ActionIntervalBuff {
	
	protected override void Awake () 
	{
		base.Awake();
		action = unit.GetComponent<PowerAttack>();
		originalInterval = action.interval;
	}
	
}
