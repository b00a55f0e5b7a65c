/*
 * The wallet on a screen: the selected profile's gems and coins, which count up or down to new
 * totals over duration seconds when SetupCoinAnimation gives them.
 */
using UnityEngine;

public class CoinInfo : MonoBehaviour {
    [SerializeField]
    private UILabel gemLabel;
    [SerializeField]
    private UILabel coinLabel;

    public float duration = 0.5f;

    private int fromGems, fromCoins, gems, coins;
    private float elapsed;

    void Start() {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        fromGems = gems = profile.Gems;
        fromCoins = coins = profile.Coins;
    }

    public void SetupCoinAnimation(int gems, int coins) {
        fromGems = Shown(fromGems, this.gems);
        fromCoins = Shown(fromCoins, this.coins);
        this.gems = gems;
        this.coins = coins;
        elapsed = 0f;
    }

    void Update() {
        if (elapsed > duration) {
            return;
        }
        elapsed += Time.deltaTime;
        gemLabel.text = Shown(fromGems, gems).ToString();
        coinLabel.text = Shown(fromCoins, coins).ToString();
    }

    private int Shown(int from, int to) {
        return from + (int)((to - from) * Mathf.Clamp01(elapsed / duration));
    }
}
