/*
 * When a hero or portal falls in a match that is not PvP or FakePVP, pauses the game and shows a
 * revive popup. A player holding revive potions is asked to use one; a player without any is
 * offered a purchase with gems. The answer comes back through ReviveResponse or PurchaseResponse,
 * and a successful purchase continues into ReviveResponse. Using a potion heals and shields the
 * hero and portal, pushes back non-boss enemies and revives the fallen unit, while any refusal
 * calls ProcessRevive(false). Once the player declines, isSkipRevive refuses every later death at
 * once without a popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Muneris.MiniJSON;
using Muneris.Appevent;

public class ReviveManager :  MonoBehaviour
{
	private LevelManager levelManager;
	private UnitManager unitManager;
	private DropItemsManager dropItemManager;

	private UserProfile userProfile;

	/// <summary>
	/// Set while a revive popup is open, which blocks a second popup; every response path that ends
	/// the offer clears it.
	/// </summary>
	private bool isReviving;
	/// <summary>
	/// Never cleared in this class, so one refusal lasts for the component's lifetime.
	/// </summary>
	private bool isSkipRevive;

    /// <summary>
    /// The unit whose death started the current offer, read by the response handlers after the
    /// popup closes.
    /// </summary>
    public Character targetUnit;

    private string reviveItemKey = "RI01";

    /// <summary>
    /// LevelManager, UnitManager and DropItemsManager must sit on the same GameObject; the profile
    /// is cached once here.
    /// </summary>
    void Start()
	{
		levelManager = GetComponent<LevelManager>();
		unitManager = GetComponent<UnitManager>();
		dropItemManager = GetComponent<DropItemsManager>();
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
	}
	public void StartReviveProcess(object sender)
	{
		Debug.Log("StartReviveProcess");

        if(isReviving || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVP || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP)
            return;

        // Only a Character sender can be revived; any other sender returns before isReviving is
        // set.
        if (!(sender is Character) || sender == null)
            return;
        targetUnit = (Character)sender;

        if(isSkipRevive)
        {
            targetUnit.ProcessRevive(false);
            return;
        }

        isReviving = true;

        // Default price of 5 gems, replaced by the definition's upgradePrice when that attribute
        // exists; a non-numeric value makes int.Parse throw.
        int cost = 5;
        Definition reviveDef = Manager.ItemConfig.GetDefinitionByInternalKey(reviveItemKey);
        if(reviveDef.AttributeMap["upgradePrice"] != null)
        {
            cost = int.Parse(reviveDef.GetAttributeValue("upgradePrice"));
        }

		int reviveQty = 0;
        if(userProfile.InGameItemQty.ContainsKey(reviveItemKey))
        {
            reviveQty = userProfile.InGameItemQty[reviveItemKey];
        }

        // A player with no potion and fewer gems than the price is refused without a popup.
        if(reviveQty == 0 && userProfile.Gems < cost)
        {
            targetUnit.ProcessRevive(false);
            isReviving = false;
            return;
        }
        
        System.Collections.Hashtable popupParams = new System.Collections.Hashtable();
        Localization localizor = Localization.instance;
        // The title names the hero when the fallen unit is the summoned hero; any other unit gets
        // the portal title.
        if(targetUnit == unitManager.SummonedHero)
        {
            Definition armyUnitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(unitManager.SummonedHero.HeroKey);
            popupParams.Add("Title",string.Format(localizor.Get("txt_ReviveHero"), localizor.Get(armyUnitDef.GetAttributeValue("name"))));
        }
        else
        {
            popupParams.Add("Title",localizor.Get("txt_RevivePortal"));
        }

        popupParams.Add("revivePotionQty",reviveQty.ToString());
        if(reviveQty > 0)
        {
            popupParams.Add("Message", string.Format(localizor.Get("txt_ReviveMsg"), reviveQty));
        }
        else
        {
            popupParams.Add("Message", string.Format(localizor.Get("txt_ReviveNoItemMsg"), cost));
        }
		int coinAmount = dropItemManager.CollectedCoins;
		// Coins are listed only when some were collected, while gems are listed whenever the count
		// is zero or more.
		if(coinAmount>0)
		{
			popupParams.Add("PickedCoinNum",coinAmount.ToString());
		}

		int gemAmount = dropItemManager.CollectedGems;
		if(gemAmount>=0)
		{
			popupParams.Add("PickedGemNum",gemAmount.ToString());
		}

        // PopupManager parses this key as an integer to pick the popup type.
        string popUpKey = ((int)PopupType.Revive).ToString();
        Definition def = new Definition(popUpKey);
        
        def.AttributeMap = popupParams;

        // With potions the popup asks to use one; without potions, confirming it buys one first.
        if(reviveQty > 0)
        {
            Manager.PopupManager.ShowPopup(ReviveResponse, def);
        }
        else
        {
        Manager.PopupManager.ShowPopup(PurchaseResponse, def);
        }

		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning);

        // Pauses only when not already paused; the response handlers call PauseInGame again only
        // while the game reports paused.
        if(!levelManager.isGamePaused())
            levelManager.PauseInGame();
	}

    void PurchaseResponse(PopupResponse response)
    {
		Debug.Log("PurchaseResponse");
        
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        if(response == PopupResponse.Confirm)
        {
            // After a successful purchase, the confirm path of ReviveResponse runs and spends one
            // potion from InGameItemQty.
            if(Manager.UpgradeManager.PurchaseItem(reviveItemKey))
            {
                ReviveResponse(PopupResponse.Confirm);
            }
            else
            {
                if(targetUnit != null)
                    targetUnit.ProcessRevive(false);
                
                parameters.Add("choice", "yes");
                Muneris.Appevent.AppEvents.report("[PVE] Purchase Revive Potion").setParameters(parameters).execute();
                
                isReviving = false;
                
                if(levelManager.isGamePaused())
                    levelManager.PauseInGame();
            }
        }
        else if(response == PopupResponse.Cancel)
        {
            // Declining to buy refuses this revival and, through isSkipRevive, all later ones.
            isSkipRevive = true;
            if(targetUnit != null)
            {
                targetUnit.ProcessRevive(false);
            }

            parameters.Add("choice", "no");
            Muneris.Appevent.AppEvents.report("[PVE] Purchase Revive Potion").setParameters(parameters).execute();
			
            isReviving = false;
			
            if(levelManager.isGamePaused())
                levelManager.PauseInGame();
        }
        else if(response == PopupResponse.Close)
        {
            // Closing the popup has the same effect as cancelling.
            isSkipRevive = true;
            if(targetUnit != null)
            {
                targetUnit.ProcessRevive(false);
            }

            parameters.Add("choice", "no");
            Muneris.Appevent.AppEvents.report("[PVE] Purchase Revive Potion").setParameters(parameters).execute();
			
            isReviving = false;
			
            if(levelManager.isGamePaused())
                levelManager.PauseInGame();
        }
        
    }
    
	void ReviveResponse(PopupResponse response)
	{
		Debug.Log("ReviveResponse");
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		if(response == PopupResponse.Confirm)
		{
            isReviving = false;
            
			if(targetUnit == null)
			{
				if(levelManager.isGamePaused())
					levelManager.PauseInGame();
                if(targetUnit != null)
                {
				    targetUnit.ProcessRevive(false);
                }
				return;
			}

            // The indexer needs reviveItemKey to be present in InGameItemQty; the count is saved
            // right after, so the spent potion persists.
            userProfile.InGameItemQty[reviveItemKey]--;
            userProfile.SaveInGameQty();

			AddInvincibleBuff();
			parameters.Add("Choice", "YES");
			// The reported event carries the selected profile's level progress as a JSON string.
			string sLevelProgress = Json.Serialize(Manager.UserProfileManager.GetSelectedProfile().LevelProgress);
			Debug.Log("LevelProgresses: "+ sLevelProgress);
			parameters.Add("ReviveInStage", sLevelProgress);
			Muneris.Appevent.AppEvents.report("[PVE] Use Revive Potion").setParameters(parameters).execute();
		}
		else if(response == PopupResponse.Cancel)
		{
            isReviving = false;
            
			if(targetUnit == null)
			{
				if(levelManager.isGamePaused())
					levelManager.PauseInGame();
                if(targetUnit != null)
                {
				    targetUnit.ProcessRevive(false);
                }
				return;
			}
			
			// Refusing a potion also switches on isSkipRevive.
			isSkipRevive = true;
            if(targetUnit != null)
            {
                targetUnit.ProcessRevive(false);
            }
			parameters.Add("Choice", "NO");
			Muneris.Appevent.AppEvents.report("[PVE] Use Revive Potion").setParameters(parameters).execute();

			if(levelManager.isGamePaused())
				levelManager.PauseInGame();

		}
		else if(response == PopupResponse.Close)
		{
            isReviving = false;
            
			if(targetUnit == null)
			{
				if(levelManager.isGamePaused())
					levelManager.PauseInGame();
                if(targetUnit != null)
                {
				    targetUnit.ProcessRevive(false);
                }
				return;
			}
			
			isSkipRevive = true;
            if(targetUnit != null)
            {
                targetUnit.ProcessRevive(false);
            }
			parameters.Add("Choice", "NO");
			Muneris.Appevent.AppEvents.report("[PVE] Use Revive Potion").setParameters(parameters).execute();
			
			if(levelManager.isGamePaused())
				levelManager.PauseInGame();

		}
	}
	
    /// <summary>
    /// Reads the shield duration from another item definition's affectedDuration attribute. Builds
    /// one Armor buff of value 100000 with the Invulnerable effect, and the hero and portal share
    /// that one buff.
    /// </summary>
    void AddInvincibleBuff()
    {
		float invincibleTime = float.Parse(Manager.ItemConfig.GetDefinitionByInternalKey("CI03").GetAttributeValue("affectedDuration"));


        BuffData buff = new BuffData();
        buff.id = "Armor";
        buff.value = 100000f;

		buff.visualEffectName = "Invulnerable";
        buff.length = invincibleTime;
		
		// The fallen unit is healed first, whether it is the hero, the portal or another unit.
		targetUnit.Hp = targetUnit.MaxHp;
		
        Hero hero = unitManager.SummonedHero;
        if(hero != null)
        {
            // A unit that already carries an InvincibleBuff component is neither buffed again nor
            // healed here.
            if(hero.GetComponent<InvincibleBuff>() == null)
            {
                InvincibleBuff invincibleBuff = hero.gameObject.AddComponent<InvincibleBuff>();
                invincibleBuff.AddBuff(buff);
                hero.Hp = hero.MaxHp;
            }
        }
        
        Character portal = unitManager.HomePortal;
        if(portal != null)
        {
            if(portal.GetComponent<InvincibleBuff>() == null)
            {
                InvincibleBuff invincibleBuff = portal.gameObject.AddComponent<InvincibleBuff>();
                invincibleBuff.AddBuff(buff);
                portal.Hp = portal.MaxHp;            
            }
        }
        // Every living enemy except bosses is pushed back with DoRepulse(0, 2.2f).
        foreach(Character character in unitManager.UnitCounter.EnemySpawnList.Values)
        {
            if(!character.IsDead && character.UnitType != UnitManager.UnitType.BOSS)
            {
                character.DoRepulse(0, 2.2f);
            }
        }

		if(targetUnit != null)
		{
			// Revival is confirmed last, after the shields and pushback are in place.
			targetUnit.ProcessRevive(true);
		}
        if (levelManager.isGamePaused())
            levelManager.PauseInGame();
    }
}
