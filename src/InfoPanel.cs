/*
 * The details of the entry last tapped on the selection screen: its name and the figures that the
 * selection screen wrote for its level (life, attack, heal, damage, count), one a line.
 */
using UnityEngine;

public class InfoPanel : MonoBehaviour {
    private static string[] FIGURE_KEYS = new string[] { "maxLife", "attackDamage", "rangeAtkDamage", "rangeHeal", "damage", "qty" };

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel figureLabel;

    public void showInfo(bool show) {
        gameObject.SetActive(show);
    }

    public void setupInfo(Definition def) {
        nameLabel.text = Localization.instance.Get(def.GetAttributeValue("name"));
        figureLabel.text = string.Empty;
        foreach (string key in FIGURE_KEYS) {
            if (def.GetAttributeValue(key) != null) {
                figureLabel.text += Localization.instance.Get("txt_" + key) + " " + def.GetAttributeValue(key) + "\n";
            }
        }
        figureLabel.text = figureLabel.text.TrimEnd('\n');
    }
}
