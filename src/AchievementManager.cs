/*
 * The achievement service on a child of the Manager object. ProcessMapAchievemnt, after a won
 * stage, marks each map achievement (one with a "dungeon" and a "stage") that the selected hero
 * has got past as achieved ("<key>_Achieved").
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour {
    public void ProcessMapAchievemnt() {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        foreach (Definition def in Manager.AchConfig.Definitions) {
            string dungeon = def.GetAttributeValue("dungeon");
            string stage = def.GetAttributeValue("stage");
            if (dungeon == null || stage == null) {
                continue;
            }
            int d = int.Parse(dungeon);
            if (d < profile.GetLastDungeon() || (d == profile.GetLastDungeon() && int.Parse(stage) < profile.GetLastStage(d))) {
                PlayerPrefs.SetInt(def.Key + "_Achieved", 1);
            }
        }
        PlayerPrefs.Save();
    }
}
