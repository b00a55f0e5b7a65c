/*
 * Scales a character's move speed by a buff value and keeps its Run and Walk animation speeds in
 * step, restoring both on Reset. The base speed is read once in Awake, so each update scales from
 * that base instead of compounding.
 */
using UnityEngine;

public class MoveSpeedBuff : Buff {

	const string WALK_ANIMATION_NAME = "Walk";
	const string RUN_ANIMATION_NAME = "Run";

	Character character;
	float originalMoveSpeed;

	exSpriteAnimation spriteAnimation;
	exSpriteAnimState moveAnimation;


	protected override void Awake()
	{		
		base.Awake();
		character = GetComponent<Character>();
		originalMoveSpeed = character.MoveSpeed;

	}

	protected override void Reset()
	{
		character.MoveSpeed = originalMoveSpeed;
		if(character.GetComponent<Animation>()!=null){
			if(character.GetComponent<Animation>()[RUN_ANIMATION_NAME] != null){
				character.GetComponent<Animation>()[RUN_ANIMATION_NAME].speed = 1;
			}
			if(character.GetComponent<Animation>()[WALK_ANIMATION_NAME] != null){
				character.GetComponent<Animation>()[WALK_ANIMATION_NAME].speed = 1;
			}
		}
	}

	protected override void UpdateValue (float value)
	{
		// A value of 0.5 gives 1.5 times the base speed, and the 0.1 floor means a value of -1 or
		// lower still leaves a tenth of it.
		character.MoveSpeed = originalMoveSpeed * Mathf.Max((1f + value), 0.1f);

		if(character.GetComponent<Animation>()!=null){
			if(character.GetComponent<Animation>()[RUN_ANIMATION_NAME] != null){
				character.GetComponent<Animation>()[RUN_ANIMATION_NAME].speed = character.MoveSpeed / originalMoveSpeed;
			}
			if(character.GetComponent<Animation>()[WALK_ANIMATION_NAME] != null){
				character.GetComponent<Animation>()[WALK_ANIMATION_NAME].speed = character.MoveSpeed / originalMoveSpeed;
			}
		}

	}
	
}
