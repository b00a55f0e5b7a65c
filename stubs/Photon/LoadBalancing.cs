// Stand-in for the Photon LoadBalancing client, with a loopback room server inside this process in
// place of the cloud: clients in one process connect (unless the host set no reachability), join the
// lobby and get its room list, create, join, join at random and leave rooms, set room properties,
// see each other come and go, and raise events to each other. What the server sends a client waits
// until that client's Service(), which delivers it through the library's three callbacks. As over
// the wire, an enum key or value in event data arrives as its underlying integer type.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public enum StatusCode
	{
		ExceptionOnConnect = 1023,
		Connect = 1024,
		Disconnect = 1025
	}

	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;
		public string DebugMessage;
	}

	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		public object this[byte key]
		{
			get
			{
				object value;
				Parameters.TryGetValue(key, out value);
				return value;
			}
		}
	}
}

namespace ExitGames.Client.Photon.LoadBalancing
{
	public enum ClientState
	{
		PeerCreated,
		ConnectingToMasterserver,
		ConnectedToMaster,
		JoinedLobby,
		ConnectingToGameserver,
		Joined,
		DisconnectingFromGameserver,
		Disconnecting,
		Disconnected
	}

	public static class OperationCode
	{
		public const byte JoinLobby = 229;
		public const byte CreateGame = 227;
		public const byte JoinGame = 226;
		public const byte JoinRandomGame = 225;
		public const byte SetProperties = 252;
		public const byte Leave = 254;
		public const byte RaiseEvent = 253;
	}

	public static class EventCode
	{
		public const byte GameList = 230;
		public const byte GameListUpdate = 229;
		public const byte Join = 255;
		public const byte Leave = 254;
	}

	public static class ParameterCode
	{
		public const byte ActorNr = 254;
		public const byte ActorList = 252;
		public const byte GameList = 222;
		public const byte CustomEventContent = 245;
	}

	public static class ErrorCode
	{
		public const short Ok = 0;
		public const short GameIdAlreadyExists = 32766;
		public const short GameFull = 32765;
		public const short GameClosed = 32764;
		public const short NoRandomMatchFound = 32760;
		public const short GameDoesNotExist = 32758;
	}

	public class Player
	{
		public int ID;
		public string Name;

		public Player(int id, string name)
		{
			ID = id;
			Name = name;
		}
	}

	/// <summary>A room as a client sees it: its players once joined; as listed in the lobby, its count.</summary>
	public class Room
	{
		public string Name;
		public bool IsOpen = true;
		public bool IsVisible = true;
		public byte MaxPlayers;
		public int PlayerCount;
		public Hashtable CustomProperties = new Hashtable();
		public Dictionary<int, Player> Players = new Dictionary<int, Player>();

		/// <summary>The player with the lowest actor number.</summary>
		public int MasterClientId
		{
			get
			{
				int id = 0;
				foreach (int key in Players.Keys)
				{
					if (id == 0 || key < id) id = key;
				}
				return id;
			}
		}
	}

	public class LoadBalancingClient
	{
		public ClientState State = ClientState.PeerCreated;
		public Room CurrentRoom;
		public Player LocalPlayer = new Player(0, "");
		/// <summary>The lobby's rooms by name, each with its properties listed in the lobby.</summary>
		public Dictionary<string, Room> RoomInfoList = new Dictionary<string, Room>();
		public bool AutoJoinLobby = true;
		/// <summary>Milliseconds to the server and back: none on the loopback, unless the host sets it.</summary>
		public int RoundTripTime;

		readonly Queue<Action> incoming = new Queue<Action>();
		Room joining;

		public bool ConnectToMaster(string appId, string appVersion, string playerName)
		{
			LocalPlayer.Name = playerName;
			State = ClientState.ConnectingToMasterserver;
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Send(delegate { OnStatusChanged(StatusCode.ExceptionOnConnect); });
				Send(delegate { OnStatusChanged(StatusCode.Disconnect); });
			}
			else
			{
				Send(delegate { OnStatusChanged(StatusCode.Connect); });
			}
			return true;
		}

		public void Disconnect()
		{
			if (State == ClientState.Disconnected || State == ClientState.PeerCreated) return;
			LoopbackServer.Leave(this);
			LoopbackServer.Lobby.Remove(this);
			State = ClientState.Disconnecting;
			Send(delegate { OnStatusChanged(StatusCode.Disconnect); });
		}

		/// <summary>Delivers what the server sent: status changes, operation responses and events.</summary>
		public void Service()
		{
			while (incoming.Count > 0)
			{
				incoming.Dequeue()();
			}
		}

		public bool OpJoinLobby()
		{
			if (!OnMaster) return false;
			if (!LoopbackServer.Lobby.Contains(this)) LoopbackServer.Lobby.Add(this);
			Respond(OperationCode.JoinLobby, ErrorCode.Ok);
			SendRoomList(EventCode.GameList);
			return true;
		}

		public bool OpCreateRoom(string roomName, bool isVisible, bool isOpen, byte maxPlayers, Hashtable customRoomProperties, string[] propsListedInLobby)
		{
			if (!OnMaster) return false;
			if (roomName == null) roomName = Guid.NewGuid().ToString();
			if (LoopbackServer.Rooms.ContainsKey(roomName))
			{
				Respond(OperationCode.CreateGame, ErrorCode.GameIdAlreadyExists);
				return true;
			}
			LoopbackServer.GameRoom room = new LoopbackServer.GameRoom();
			room.Name = roomName;
			room.IsVisible = isVisible;
			room.IsOpen = isOpen;
			room.MaxPlayers = maxPlayers;
			room.Properties = new Hashtable(customRoomProperties ?? new Hashtable());
			room.Listed = propsListedInLobby ?? new string[0];
			LoopbackServer.Rooms[roomName] = room;
			Enter(room, OperationCode.CreateGame);
			return true;
		}

		public bool OpJoinRoom(string roomName)
		{
			if (!OnMaster) return false;
			LoopbackServer.GameRoom room;
			LoopbackServer.Rooms.TryGetValue(roomName ?? "", out room);
			if (room == null)
			{
				Respond(OperationCode.JoinGame, ErrorCode.GameDoesNotExist);
			}
			else if (!room.IsOpen)
			{
				Respond(OperationCode.JoinGame, ErrorCode.GameClosed);
			}
			else if (room.MaxPlayers != 0 && room.Actors.Count >= room.MaxPlayers)
			{
				Respond(OperationCode.JoinGame, ErrorCode.GameFull);
			}
			else
			{
				Enter(room, OperationCode.JoinGame);
			}
			return true;
		}

		/// <summary>The first visible, open and not full room whose properties hold every expected one.</summary>
		public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
		{
			if (!OnMaster) return false;
			foreach (LoopbackServer.GameRoom room in LoopbackServer.Rooms.Values)
			{
				if (!room.IsVisible || !room.IsOpen || (room.MaxPlayers != 0 && room.Actors.Count >= room.MaxPlayers)) continue;
				if (expectedMaxPlayers != 0 && room.MaxPlayers != expectedMaxPlayers) continue;
				bool match = true;
				if (expectedCustomRoomProperties != null)
				{
					foreach (DictionaryEntry entry in expectedCustomRoomProperties)
					{
						if (!object.Equals(room.Properties[entry.Key], entry.Value)) match = false;
					}
				}
				if (match)
				{
					Enter(room, OperationCode.JoinRandomGame);
					return true;
				}
			}
			Respond(OperationCode.JoinRandomGame, ErrorCode.NoRandomMatchFound);
			return true;
		}

		/// <summary>Back to the master server (and its lobby, with AutoJoinLobby) once out of the room.</summary>
		public bool OpLeaveRoom()
		{
			if (State != ClientState.Joined) return false;
			LoopbackServer.Leave(this);
			CurrentRoom = null;
			State = ClientState.DisconnectingFromGameserver;
			Send(delegate { OnStatusChanged(StatusCode.Connect); });
			return true;
		}

		/// <summary>Sets them on the room and the lobby's list; the other player's copy keeps its old ones.</summary>
		public bool OpSetCustomPropertiesOfRoom(Hashtable properties)
		{
			LoopbackServer.GameRoom room = LoopbackServer.RoomOf(this);
			if (room == null) return false;
			foreach (DictionaryEntry entry in properties)
			{
				room.Properties[entry.Key] = entry.Value;
				CurrentRoom.CustomProperties[entry.Key] = entry.Value;
			}
			LoopbackServer.ListChanged();
			return true;
		}

		/// <summary>Sends the event to every other player in the room.</summary>
		public bool OpRaiseEvent(byte eventCode, Hashtable evData, bool sendReliable, byte channelId)
		{
			LoopbackServer.GameRoom room = LoopbackServer.RoomOf(this);
			if (room == null || State != ClientState.Joined) return false;
			foreach (LoadBalancingClient other in room.Actors.Keys)
			{
				if (other == this) continue;
				EventData ev = new EventData();
				ev.Code = eventCode;
				ev.Parameters[ParameterCode.ActorNr] = room.Actors[this];
				ev.Parameters[ParameterCode.CustomEventContent] = Wire(evData);
				other.Send(delegate { other.OnEvent(ev); });
			}
			return true;
		}

		public virtual void OnStatusChanged(StatusCode statusCode)
		{
			switch (statusCode)
			{
			case StatusCode.Connect:
				if (State == ClientState.ConnectingToMasterserver || State == ClientState.DisconnectingFromGameserver)
				{
					State = ClientState.ConnectedToMaster;
					if (AutoJoinLobby) OpJoinLobby();
				}
				break;
			case StatusCode.Disconnect:
				State = ClientState.Disconnected;
				CurrentRoom = null;
				break;
			}
		}

		public virtual void OnOperationResponse(OperationResponse operationResponse)
		{
			switch (operationResponse.OperationCode)
			{
			case OperationCode.JoinLobby:
				if (State == ClientState.ConnectedToMaster) State = ClientState.JoinedLobby;
				break;
			case OperationCode.CreateGame:
			case OperationCode.JoinGame:
			case OperationCode.JoinRandomGame:
				if (operationResponse.ReturnCode == ErrorCode.Ok && State == ClientState.ConnectingToGameserver)
				{
					State = ClientState.Joined;
					CurrentRoom = joining;
				}
				break;
			}
		}

		public virtual void OnEvent(EventData photonEvent)
		{
			switch (photonEvent.Code)
			{
			case EventCode.GameList:
			case EventCode.GameListUpdate:
				RoomInfoList = (Dictionary<string, Room>)photonEvent[ParameterCode.GameList];
				break;
			case EventCode.Join:
				if (CurrentRoom != null)
				{
					foreach (Player player in (Player[])photonEvent[ParameterCode.ActorList])
					{
						CurrentRoom.Players[player.ID] = player;
					}
				}
				break;
			case EventCode.Leave:
				if (CurrentRoom != null) CurrentRoom.Players.Remove((int)photonEvent[ParameterCode.ActorNr]);
				break;
			}
		}

		bool OnMaster
		{
			get { return State == ClientState.ConnectedToMaster || State == ClientState.JoinedLobby; }
		}

		internal void Send(Action message)
		{
			incoming.Enqueue(message);
		}

		void Respond(byte operationCode, short returnCode)
		{
			OperationResponse response = new OperationResponse();
			response.OperationCode = operationCode;
			response.ReturnCode = returnCode;
			Send(delegate { OnOperationResponse(response); });
		}

		/// <summary>Into the room on its game server; every player in it gets the Join event.</summary>
		void Enter(LoopbackServer.GameRoom room, byte operationCode)
		{
			LoopbackServer.Lobby.Remove(this);
			room.Actors[this] = ++room.LastActor;
			LocalPlayer.ID = room.LastActor;
			joining = new Room();
			joining.Name = room.Name;
			joining.MaxPlayers = room.MaxPlayers;
			joining.CustomProperties = new Hashtable(room.Properties);
			State = ClientState.ConnectingToGameserver;
			Respond(operationCode, ErrorCode.Ok);
			List<Player> players = new List<Player>();
			foreach (KeyValuePair<LoadBalancingClient, int> actor in room.Actors)
			{
				players.Add(new Player(actor.Value, actor.Key.LocalPlayer.Name));
			}
			foreach (LoadBalancingClient client in room.Actors.Keys)
			{
				EventData ev = new EventData();
				ev.Code = EventCode.Join;
				ev.Parameters[ParameterCode.ActorNr] = room.LastActor;
				ev.Parameters[ParameterCode.ActorList] = players.ToArray();
				LoadBalancingClient to = client;
				to.Send(delegate { to.OnEvent(ev); });
			}
			LoopbackServer.ListChanged();
		}

		internal void SendRoomList(byte eventCode)
		{
			Dictionary<string, Room> list = new Dictionary<string, Room>();
			foreach (LoopbackServer.GameRoom room in LoopbackServer.Rooms.Values)
			{
				if (!room.IsVisible) continue;
				Room info = new Room();
				info.Name = room.Name;
				info.IsOpen = room.IsOpen;
				info.MaxPlayers = room.MaxPlayers;
				info.PlayerCount = room.Actors.Count;
				foreach (string key in room.Listed)
				{
					if (room.Properties.ContainsKey(key)) info.CustomProperties[key] = room.Properties[key];
				}
				list[room.Name] = info;
			}
			EventData ev = new EventData();
			ev.Code = eventCode;
			ev.Parameters[ParameterCode.GameList] = list;
			Send(delegate { OnEvent(ev); });
		}

		/// <summary>A copy of the table as the receiver reads it: enums as their underlying integers.</summary>
		static Hashtable Wire(Hashtable data)
		{
			Hashtable copy = new Hashtable();
			if (data == null) return copy;
			foreach (DictionaryEntry entry in data)
			{
				copy[Plain(entry.Key)] = Plain(entry.Value);
			}
			return copy;
		}

		static object Plain(object value)
		{
			if (value is Enum)
			{
				return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
			}
			return value;
		}
	}

	/// <summary>
	/// The loopback server: the master's lobby and the game rooms, shared by the clients of this process.
	/// Reset (host side) drops every room and lobby member.
	/// </summary>
	public static class LoopbackServer
	{
		internal class GameRoom
		{
			public string Name;
			public bool IsVisible;
			public bool IsOpen;
			public byte MaxPlayers;
			public Hashtable Properties;
			public string[] Listed;
			public int LastActor;
			public Dictionary<LoadBalancingClient, int> Actors = new Dictionary<LoadBalancingClient, int>();
		}

		internal static Dictionary<string, GameRoom> Rooms = new Dictionary<string, GameRoom>();
		internal static List<LoadBalancingClient> Lobby = new List<LoadBalancingClient>();

		public static void Reset()
		{
			Rooms.Clear();
			Lobby.Clear();
		}

		internal static GameRoom RoomOf(LoadBalancingClient client)
		{
			foreach (GameRoom room in Rooms.Values)
			{
				if (room.Actors.ContainsKey(client)) return room;
			}
			return null;
		}

		/// <summary>Out of its room, if any: the others get the Leave event; an empty room closes.</summary>
		internal static void Leave(LoadBalancingClient client)
		{
			GameRoom room = RoomOf(client);
			if (room == null) return;
			int actor = room.Actors[client];
			room.Actors.Remove(client);
			if (room.Actors.Count == 0) Rooms.Remove(room.Name);
			foreach (LoadBalancingClient other in room.Actors.Keys)
			{
				EventData ev = new EventData();
				ev.Code = EventCode.Leave;
				ev.Parameters[ParameterCode.ActorNr] = actor;
				LoadBalancingClient to = other;
				to.Send(delegate { to.OnEvent(ev); });
			}
			ListChanged();
		}

		internal static void ListChanged()
		{
			foreach (LoadBalancingClient client in Lobby)
			{
				client.SendRoomList(EventCode.GameListUpdate);
			}
		}
	}
}
