/*
 * The table of the packages: the shop's ("Shop", keyed by their id, with the gems each gives, its
 * price and icon) and the gem-to-coin transfer's ("Coin", with the gems each costs and the coins
 * it gives).
 */
using System.Collections;

public class PackageConfiguration : Configuration {
    public ArrayList GetCoinPackageList() {
        ArrayList list = new ArrayList();
        foreach (Definition def in Definitions) {
            if (def.GetAttributeValue("type") == "Coin") {
                list.Add(def);
            }
        }
        return list;
    }
}
