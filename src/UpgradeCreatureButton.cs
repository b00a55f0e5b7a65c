/*
 * Adds health and attack figures to the base upgrade button. After the base refresh, a locked
 * entry hides both figures. Otherwise the values come from the current level definition when the
 * level is not -1, and from the base definition when it is. When there is no health value, the
 * attack icon and text move to the health column.
 */
using UnityEngine;

public class UpgradeCreatureButton : UpgradeButton
{
	[SerializeField]
	private UISprite healthIcon;
	[SerializeField]
	private UILabel healthText;
	[SerializeField]
	private UISprite atkIcon;
	[SerializeField]
	private UILabel atkText;

	public override void SetupButton(UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		base.SetupButton(buttonOwner, type, config, def, currentLevel);
	}

	public override void RefreshButton()
	{
		base.RefreshButton();

		if (isLocked)
		{
			healthIcon.enabled = false;
			healthText.enabled = false;

			atkIcon.enabled = false;
			atkText.enabled = false;
		}
		else
		{
			healthIcon.enabled = true;
			healthText.enabled = true;

			atkIcon.enabled = true;
			atkText.enabled = true;

			// An optional upgradeIcon attribute replaces the attack sprite.
			if (def.AttributeMap["upgradeIcon"] != null)
			{
				atkIcon.spriteName = def.GetAttributeValue("upgradeIcon");
			}

			if (currentLevel != -1)
			{
				// Used without a null check, so any level other than -1 must have a level
				// definition.
				ObjectLevelDefinition specLevelDef = config.GetSpecificLevel(def.Key, currentLevel);

				string maxLife = specLevelDef.GetAttributeValue("maxLife");
				if (maxLife == null)
				{
					healthIcon.enabled = false;
					healthText.enabled = false;

					Vector3 position = atkIcon.transform.localPosition;
					position.x = healthIcon.transform.localPosition.x;
					atkIcon.transform.localPosition = position;
					position = atkText.transform.localPosition;
					position.x = healthText.transform.localPosition.x;
					atkText.transform.localPosition = position;
				}
				else
				{
					healthText.text = maxLife;
				}

				// Attack source in order of priority: the attribute named by upgradeAttribute,
				// then attackDamage, then rangeAtkDamage, then rangeHeal shown with the heal icon;
				// otherwise both are hidden. For example, if the named attribute is missing and
				// attackDamage is "40", the label shows 40.
				if (def.AttributeMap["upgradeAttribute"] != null && specLevelDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
				{
					atkText.text = specLevelDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
				}
				else if (specLevelDef.GetAttributeValue("attackDamage") != null)
				{
					atkText.text = specLevelDef.GetAttributeValue("attackDamage");
				}
				else if (specLevelDef.GetAttributeValue("rangeAtkDamage") != null)
				{
					atkText.text = specLevelDef.GetAttributeValue("rangeAtkDamage");
				}
				else if (specLevelDef.GetAttributeValue("rangeHeal") != null)
				{
					atkIcon.spriteName = "icon_heal";
					atkIcon.MakePixelPerfect();
					atkText.text = specLevelDef.GetAttributeValue("rangeHeal");
				}
				else
				{
					atkIcon.enabled = false;
					atkText.enabled = false;
				}
			}
			else
			{
				// Level -1 reads from the definition itself, with damage as the third attack
				// fallback.
				if (def.AttributeMap["maxLife"] != null)
				{
					healthText.text = def.GetAttributeValue("maxLife");
				}
				else
				{
					healthIcon.enabled = false;
					healthText.enabled = false;

					Vector3 position = atkIcon.transform.localPosition;
					position.x = healthIcon.transform.localPosition.x;
					atkIcon.transform.localPosition = position;
					position = atkText.transform.localPosition;
					position.x = healthText.transform.localPosition.x;
					atkText.transform.localPosition = position;
				}

				if (def.AttributeMap["attackDamage"] != null)
				{
					atkText.text = def.GetAttributeValue("attackDamage");
				}
				else if (def.AttributeMap["rangeAtkDamage"] != null)
				{
					atkText.text = def.GetAttributeValue("rangeAtkDamage");
				}
				else if (def.AttributeMap["damage"] != null)		// bomb skill
				{
					atkText.text = def.GetAttributeValue("damage");	
				}
				else
				{
					atkIcon.enabled = false;
					atkText.enabled = false;
				}
			}

			UISprite icon = null;
			UILabel label = null;

			// Unity's implicit bool is false only for a missing or destroyed component, not for a
			// disabled one, so the re-centering to x -40 and 20 applies only when a serialized
			// sprite reference is absent.
			if (!atkIcon)
			{
				icon = healthIcon;
				label = healthText;
			}
			else if (!healthIcon)
			{
				icon = atkIcon;
				label = atkText;
			}

			if (icon != null && label != null)
			{
				icon.transform.localPosition = new Vector3(-40, icon.transform.localPosition.y, icon.transform.localPosition.z);
				label.transform.localPosition = new Vector3(20, label.transform.localPosition.y, label.transform.localPosition.z);
			}
		}
	}
};
