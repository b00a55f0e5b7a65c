/*
 * Shortens the attackCoolDown attribute of each of the hero's SpDef definitions by a percentage
 * and shows a status icon on the battle screen while active. Awake saves the original cooldown
 * strings keyed by definition key, UpdateValue always computes from that saved copy, and Reset
 * writes it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillCoolDownBuff : Buff {


	protected const string RESOURCE_EFFECT = 
		"Prefabs/Effects/Item/ItemEffect";
	Hero hero;
	double originalCoolDown;
	PlayMakerFSM fsm;
	HutongGames.PlayMaker.FsmFloat coolDown;
	Dictionary<string, string> originalCoolDowns;

	protected exSpriteAnimation effectAnimation;
	ItemEffect itemEffect;
	InGamePanel inGamePanel;
	protected override void Awake () 
	{
		base.Awake();
		inGamePanel = GameObject.Find("InGamePanel").GetComponent<InGamePanel>();
		hero = GetComponent<Hero>();
		originalCoolDowns = new Dictionary<string, string>();
		foreach(Definition def in hero.SpDef)
		{
			var attr = def.AttributeMap;
			if(attr.ContainsKey("attackCoolDown")){
				// The raw string is kept so Reset can restore it unchanged, and a duplicate
				// def.Key would make Dictionary.Add throw.
				originalCoolDowns.Add(def.Key, (string)attr["attackCoolDown"]);
			}
		}
	}

	public override void AddBuff (BuffData buff)
	{
		base.AddBuff(buff);

		try{
			// Any failure while building the icon is logged, and the buff added by the base call
			// above stays in effect.
			var effectObject = (GameObject)Instantiate(Resources.Load(RESOURCE_EFFECT, typeof(GameObject)));
			this.itemEffect = effectObject.GetComponent<ItemEffect>();
			this.itemEffect.SetupEffect("CI_23");
			
			if(hero.UnitOwner == UnitOwner.Hero){
				effectObject.transform.parent = inGamePanel.HeroLife.transform;
			}
			else{
				effectObject.transform.parent = inGamePanel.EnemyLife.transform;
			}

			effectObject.transform.localPosition = new Vector3(70, -120, 1);
			effectObject.transform.localScale = Vector3.one;
		}
		catch(System.Exception ex){
			Debug.LogWarning("SkillCoolDownBuff add buff " + ex.Message);
		}
	}

	protected override void Reset ()
	{
		foreach(Definition def in hero.SpDef)
		{
			if(originalCoolDowns.ContainsKey(def.Key)){
				def.AttributeMap["attackCoolDown"] = originalCoolDowns[def.Key];
			}
		}

		if(this.effectAnimation != null){
			Destroy(this.effectAnimation.gameObject);
		}
		this.itemEffect.EndBuff();
		Debug.Log("Reset " + Time.realtimeSinceStartup);
	}

	protected override void UpdateValue (float value)
	{
		foreach(Definition def in hero.SpDef)
		{
			var attr = def.AttributeMap;
			if(attr.ContainsKey("attackCoolDown")){
				// With an original of 10 and a value of 20, the result is 10 - 10*20*0.01 = 8, and
				// a value of 100 or more clamps it to 0.
				var originalValue = float.Parse(originalCoolDowns[def.Key]);

				attr["attackCoolDown"] = Mathf.Max(0,
				                                   originalValue - (originalValue * value * 0.01f)).ToString();
			}
		}
	}

}
