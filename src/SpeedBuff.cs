/*
 * Multiplies the move speed of every spawned unit on the buff owner's side and shows a status icon
 * while active. resetSpawnList holds each unit's base speed under its spawn-list key. Awake fills
 * it from the units already present, and UpdateValue adds units spawned later, so every
 * multiplication starts from a base value. Reset restores the base speeds of units still in the
 * list and ends the icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedBuff : Buff {


	
	protected const string RESOURCE_EFFECT = 
		"Prefabs/Effects/Item/ItemEffect";
	
	
	Character character;
	float originalSpeed;
	UnitManager unitManager;
	Dictionary<string,Character> currentSpawnList;

	Dictionary<string, float> resetSpawnList;
	protected exSpriteAnimation effectAnimation;
	ItemEffect itemEffect;
	InGamePanel inGamePanel;

	protected override void Awake () 
	{
		
		base.Awake();
		character = GetComponent<Character>();
		unitManager = GameObject.Find("GameCore").
			GetComponent<UnitManager>();
		inGamePanel = GameObject.Find("InGamePanel").GetComponent<InGamePanel>();
		resetSpawnList = new Dictionary<string, float>();
		
		
		// The owner's side picks which spawn list is read, and Reset and UpdateValue repeat this
		// choice instead of using currentSpawnList.
		if(character.UnitOwner == UnitOwner.Hero){
			currentSpawnList = unitManager.UnitCounter.PlayerSpawnList;
		}
		else{
			currentSpawnList = unitManager.UnitCounter.EnemySpawnList;
		}
		
		foreach(var item in currentSpawnList){
			resetSpawnList.Add(item.Key, item.Value.MoveSpeed);
		}
	}
	
	public override void AddBuff (BuffData buff)
	{
		
		base.AddBuff(buff);    
		try{
			var effectObject = (GameObject)Instantiate(Resources.Load(RESOURCE_EFFECT, typeof(GameObject)));
			this.itemEffect = effectObject.GetComponent<ItemEffect>();
			this.itemEffect.SetupEffect("CI_25");
			
			if(character.UnitOwner == UnitOwner.Hero){
				effectObject.transform.parent = inGamePanel.HeroLife.transform;
			}
			else{
				effectObject.transform.parent = inGamePanel.EnemyLife.transform;
			}
			
			// The icon is placed at x 260 under the side's life panel, where SkillCoolDownBuff
			// places its own icon at x 70.
			effectObject.transform.localPosition = new Vector3(260, -120, 1);
			effectObject.transform.localScale = Vector3.one;
				
		}
		catch(System.Exception ex){
			Debug.LogWarning(ex.Message);
		}
	}



	protected override void Reset ()
	{

		Dictionary<string,Character> spawnList;
		
		
		if(character.UnitOwner == UnitOwner.Hero){
			spawnList = unitManager.UnitCounter.PlayerSpawnList;
		}
		else{
			spawnList = unitManager.UnitCounter.EnemySpawnList;
		}

		foreach(var item in spawnList){
			if(resetSpawnList.ContainsKey(item.Key)){
				item.Value.MoveSpeed = resetSpawnList[item.Key];
				Debug.Log(item.Key + " " + item.Value.MoveSpeed + ":" + resetSpawnList[item.Key]);
			}
		}
		
		this.itemEffect.EndBuff();
		if(this.effectAnimation != null){
			Destroy(this.effectAnimation.gameObject);
		}
		
		Debug.Log("Reset SpeedBuff " + Time.renderedFrameCount);
	}

	protected override void UpdateValue (float value)
	{

		Dictionary<string,Character> spawnList;
		
		
		if(character.UnitOwner == UnitOwner.Hero){
			spawnList = unitManager.UnitCounter.PlayerSpawnList;
		}
		else{
			spawnList = unitManager.UnitCounter.EnemySpawnList;
		}
		
		foreach(var item in spawnList){
			if(!resetSpawnList.ContainsKey(item.Key)){
				resetSpawnList.Add(item.Key, item.Value.MoveSpeed);
			}
			
			// Here value is a direct multiplier, so 1.5 turns a base speed of 2 into 3, and 0
			// stops the unit.
			item.Value.MoveSpeed = resetSpawnList[item.Key] * value;
		}
		
		
	}

}
