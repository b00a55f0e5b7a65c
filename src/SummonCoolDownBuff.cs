/*
 * Overrides the global summonInterval float in the GameCore PlayMaker FSM while active and, for
 * the player's side, plays a debuff effect on every summon button. The original interval is read
 * once in Awake and written back on Reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummonCoolDownBuff : Buff {



	protected const string RESOURCE_EFFECT =
		"Effect/Item/silent/silent_effect";

	double originalCoolDown;
	PlayMakerFSM fsm;
	HutongGames.PlayMaker.FsmFloat coolDown;
	protected exSpriteAnimation effectAnimation;
	List<SummonButton> summonButtons;

	protected override void Awake ()
	{
		base.Awake();
		fsm = GameObject.Find("GameCore").GetComponent<PlayMakerFSM>();
		coolDown = fsm.FsmVariables.GetFsmFloat("summonInterval");
		originalCoolDown = coolDown.Value;
		unit = GetComponentInChildren<Hero>();

		var autoButtons = GameObject.Find("AutoHeroControl")
			.GetComponentsInChildren<AutoHeroSummonButton>();
		var normalButtons = GameObject.Find("SummonControl")
			.GetComponentsInChildren<SummonButton>();
		summonButtons = new List<SummonButton>(autoButtons);
		summonButtons.AddRange(normalButtons);
	}

	public override void AddBuff (BuffData buff)
	{
		base.AddBuff(buff);

		// The button effect plays only when the value is exactly -10 or the buff is flagged
		// effectOnly, and only if the owning hero belongs to UnitOwner.Hero.
		if(buff.value == -10 || buff.effectOnly)
		{
			if(unit.UnitOwner == UnitOwner.Hero)
			{
				for (int i = 0; i < summonButtons.Count; i++) 
				{
					summonButtons[i].PlayDebuffEffect(true);
				}
			}
		}
	}
	
	protected override void Reset ()
	{
		fsm.FsmVariables.GetFsmFloat("summonInterval").Value = (float)originalCoolDown;

		if(unit.UnitOwner == UnitOwner.Hero)
		{
			for (int i = 0; i < summonButtons.Count; i++) 
			{
				summonButtons[i].PlayDebuffEffect(false);
			}
		}
	}
	
	protected override void UpdateValue (float value)
	{
		// The value replaces the interval outright instead of scaling it.
		fsm.FsmVariables.GetFsmFloat("summonInterval").Value = value;
	}

}
