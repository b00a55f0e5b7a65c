/*
 * One row of the lobby's friend list: the friend's name, and a Join button for a room that has a
 * place left, or a Playing mark for one that has not.
 */
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

public class FriendListItem : MonoBehaviour {
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private JoinButton joinButton;

    public void SetupItem(Lobby lobby, Room room, string playerName, string picUrl) {
        nameLabel.text = playerName;
        bool open = room.IsOpen && room.PlayerCount < room.MaxPlayers;
        joinButton.SetupButton(lobby, open ? room.Name : null);
    }
}
