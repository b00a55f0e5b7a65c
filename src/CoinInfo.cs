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

    private int fromGems, fromCoins, toGems, toCoins;
    private float elapsed;

    void Start() {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        fromGems = toGems = profile.Gems;
        fromCoins = toCoins = profile.Coins;
        elapsed = 0f;
    }

    public void SetupCoinAnimation(int gems, int coins) {
        fromGems = int.Parse(gemLabel.text);
        fromCoins = int.Parse(coinLabel.text);
        toGems = gems;
        toCoins = coins;
        elapsed = 0f;
    }

    void Update() {
        if (elapsed > duration) {
            return;
        }
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / duration);
        gemLabel.text = (fromGems + (int)((toGems - fromGems) * t)).ToString();
        coinLabel.text = (fromCoins + (int)((toCoins - fromCoins) * t)).ToString();
    }
}
