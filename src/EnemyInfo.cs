/*
 * The opponent's card on the ready page: its hero's name and level, from
 * UserProfileManager.EnemyProfile.
 */
using UnityEngine;

public class EnemyInfo : MonoBehaviour {
    [SerializeField]
    private UILabel heroName;
    [SerializeField]
    private UILabel heroLevel;

    public void RefreshInfo() {
        PVPProfile enemy = Manager.UserProfileManager.EnemyProfile;
        Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(enemy.HeroKey);
        heroName.text = Localization.instance.Get(heroDef.GetAttributeValue("name"));
        heroLevel.text = enemy.HeroLevel.ToString();
    }
}
