/*
 * The lobby's ready page, shown once two players are in a room: the opponent's card (EnemyInfo).
 */
using UnityEngine;
using AlvaVo.LegacyMethods;

public class ReadyPage : MonoBehaviour {
    [SerializeField]
    private EnemyInfo enemyInfo;
    public EnemyInfo EnemyInfo {
        get { return enemyInfo; }
    }

    public void Show(bool show) {
        gameObject.SetActiveRecursivelyLegacy(show);
    }
}
