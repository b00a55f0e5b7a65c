/*
 * A player's card in a versus game, which the other player sees on the ready page: the hero and
 * its level. PVPProfile(bool, bool) makes the opponent of a game against the computer.
 */
using UnityEngine;

public class PVPProfile {
    public string HeroKey;
    public int HeroLevel;

    public PVPProfile(UserProfile profile) {
        HeroKey = profile.HeroKey;
        HeroLevel = profile.HeroLevel;
    }

    /// <summary>
    /// randomHero: any of the three heroes, else the player's own; sameLevel: the level of the
    /// player's hero, else 1.
    /// </summary>
    public PVPProfile(bool randomHero, bool sameLevel) {
        UserProfile own = Manager.UserProfileManager.GetSelectedProfile();
        HeroKey = randomHero ? "Hero" + Random.Range(1, 4) : own.HeroKey;
        HeroLevel = sameLevel ? own.HeroLevel : 1;
    }
}
