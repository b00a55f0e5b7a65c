/*
 * Keeps a UI list of friends who are currently in online rooms. ParseFriendList fills friendDict
 * (uid to name) and friendPic (uid to picture) from an array of hashtables. UpdateRoomList then
 * walks the network manager's rooms and creates or reuses one item for each friend found in a
 * room's HostPlayer or ClientPlayer property. It destroys items that are no longer present and has
 * the table reposition. Awake creates the dictionaries, so they exist before any Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;
using AlvaVo.LegacyMethods;

public class FriendList : MonoBehaviour {
	[SerializeField]
	private GameObject				friendListItemObject;
	
	[SerializeField]
	private UITable					table;
	
	private Dictionary<string, string>	friendDict;
	
	private Dictionary<string, string>	friendPic; //use uid for key

	/// <summary>
	/// Rooms seen on the previous UpdateRoomList call; a room found here may reuse its items.
	/// </summary>
	private Dictionary<string, Room>	roomList;
	/// <summary>
	/// Shown items keyed by room name plus property key, so a room r1 with a friend as host gives
	/// r1HostPlayer, and one room holds at most two items.
	/// </summary>
	private Dictionary<string, FriendListItem>	playerList;
	
	private Lobby						lobby;

	public Dictionary<string, FriendListItem> PlayerList {
		get { 
			return playerList;
		}
		set {
			playerList = value; 
		}
	}
	
	public Dictionary<string, string> FriendDict {
		get { 
			return friendDict;
		}
		set {
			friendDict = value; 
		}
	}
	
	public Lobby Lobby {
		get { 
			return lobby; 
		}
		set {
			lobby = value; 
		}
	}
	
    public void Awake()
	{
        roomList 			= new Dictionary<string, Room>();
		playerList 			= new Dictionary<string, FriendListItem>();
		friendDict 			= new Dictionary<string, string>();
		friendPic 			= new Dictionary<string, string>();
	}
	
	public void UpdateRoomList() 
    {
		// Both maps are rebuilt from scratch and swapped in at the end, so the old maps stay
		// readable for the reuse and removal checks.
		Dictionary<string, Room> newRoomList		= new Dictionary<string, Room>();
		Dictionary<string, FriendListItem> newPlayerList = new Dictionary<string, FriendListItem>();

		if (Manager.PhotonNetworkManager.Rooms.Count > 0) {
			Dictionary<string, Room> photonRooms = Manager.PhotonNetworkManager.Rooms;

			FriendListItem item;

			foreach (KeyValuePair<string, Room> pair in photonRooms) {
				newRoomList.Add(pair.Key, pair.Value);

                //already have , modify
				if (roomList.ContainsKey(pair.Key)) {
					// For a known room, existing items are set up again and reactivated, since
					// HideFriendList may have deactivated them; missing items are created.
					foreach (System.Collections.DictionaryEntry entry in pair.Value.CustomProperties) {
						if (entry.Key.Equals("HostPlayer") || entry.Key.Equals("ClientPlayer")) {
							// Friends are matched by name, the value side of friendDict, so any
							// player whose name equals a friend's name is listed too.
							if (friendDict.ContainsValue((string)entry.Value)) {
                                
								string eachpic = string.Empty;

								if(entry.Key.Equals("HostPlayer"))
								{
									// The picture is found through the matching HostPlayerID or
									// ClientPlayerID property; an id that is not in friendPic
									// gives an empty picture.
									eachpic = (friendPic.ContainsKey((string)pair.Value.CustomProperties["HostPlayerID"])) ? friendPic[(string)pair.Value.CustomProperties["HostPlayerID"]] : string.Empty;
								}
								else
								{
									eachpic = (friendPic.ContainsKey((string)pair.Value.CustomProperties["ClientPlayerID"])) ? friendPic[(string)pair.Value.CustomProperties["ClientPlayerID"]] : string.Empty;
								}

                                if (playerList.ContainsKey(pair.Key + entry.Key)) {
									// modify
									item = playerList[pair.Key + entry.Key];
									item.SetupItem(lobby, pair.Value, (string)entry.Value, eachpic);
									ActiveRecursion.SetActiveRecursivelyLegacy(item.gameObject, true);
								} else {
									// new
									GameObject itemObject = Instantiate(friendListItemObject);
									item = itemObject.GetComponent<FriendListItem>();
									item.SetupItem(lobby, pair.Value, (string)entry.Value, eachpic);
									// New items are parented under this object at unit scale, so
									// the table lays them out at their prefab size.
									item.transform.parent = transform;
									item.transform.localScale = Vector3.one;
								}

								newPlayerList.Add(pair.Key + (string)entry.Key, item);   
							}
						}
					}
				} else {
					// new
					foreach (System.Collections.DictionaryEntry entry in pair.Value.CustomProperties) {
						if (entry.Key.Equals("HostPlayer") || entry.Key.Equals("ClientPlayer")) {
							if (friendDict.ContainsValue((string)entry.Value)) {
								string eachpic = string.Empty;

								if(entry.Key.Equals("HostPlayer"))
								{
									eachpic = (friendPic.ContainsKey((string)pair.Value.CustomProperties["HostPlayerID"])) ? friendPic[(string)pair.Value.CustomProperties["HostPlayerID"]] : string.Empty;
								}
								else
								{
									eachpic = (friendPic.ContainsKey((string)pair.Value.CustomProperties["ClientPlayerID"])) ? friendPic[(string)pair.Value.CustomProperties["ClientPlayerID"]] : string.Empty;
								}

								GameObject itemObject = Instantiate(friendListItemObject);
								item = itemObject.GetComponent<FriendListItem>();
								item.SetupItem(lobby, pair.Value, (string)entry.Value, eachpic);
								item.transform.parent = transform;
								item.transform.localScale = Vector3.one;

								newPlayerList.Add(pair.Key + (string)entry.Key, item);   
							}
						}
					}
				}
			}
		}

        // remove
        foreach (KeyValuePair<string, FriendListItem> pair in playerList) {
			// Items whose key is absent from the new map are destroyed before the maps are
			// replaced.
			if (!newPlayerList.ContainsKey(pair.Key)) {
				Destroy(pair.Value.gameObject);
			}
		}
		
		roomList 		= newRoomList;
		playerList 		= newPlayerList;
		// Has the UITable lay out its children again on its next update.
		table.repositionNow = true;
	}
    
    
    /// <summary>
    /// Only deactivates items; they stay in playerList, and the next UpdateRoomList reactivates
    /// those whose room is still listed.
    /// </summary>
    public void HideFriendList() {
        foreach (KeyValuePair<string, FriendListItem> pair in playerList) {
            ActiveRecursion.SetActiveRecursivelyLegacy(pair.Value.gameObject, false);
        }
    }
	
	public void ParseFriendList(object result) {
		// Anything other than an ArrayList is logged and ignored, and the dictionaries stay
		// unchanged.
		if (result is ArrayList) {
			ParseArray(0, (ArrayList)result);
		} else {
			Debug.Log( gameObject.name + " result partten not match");
		}
	}
	
	private void ParseHash(int level, Hashtable hash) {
		
		string uid = string.Empty;
		string name = string.Empty;
		string pic = string.Empty;
		
		foreach(System.Collections.DictionaryEntry entry in hash) {
			// uid arrives as a double and is turned into text, so 12345.0 becomes 12345.
			if((string)entry.Key == "uid") {
				uid = ((double)entry.Value).ToString();
			} else if ((string)entry.Key == "name") {
				name = (string)entry.Value;
			} else if ((string)entry.Key == "pic_square") {
				pic = (string)entry.Value;
			}
		}
		    
		    
		// A uid that is already present keeps its first name and picture, so repeated parses add
		// no duplicates.
		if (!friendDict.ContainsKey(uid)){
			Debug.Log("friend add " + uid + ":" + name + ":" + pic);
			friendDict.Add(uid, name);
			friendPic.Add(uid, pic);
		}
		
		Debug.Log( "end Call ===== " + level);
	}
	
	private void ParseArray(int level, ArrayList list) {
		// Each element is cast to Hashtable; level is passed through only for the log line.
		foreach(Hashtable json in list) {
			ParseHash(level, json);
		}
	}
}
