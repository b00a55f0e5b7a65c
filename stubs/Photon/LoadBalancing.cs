// Stand-in for the Photon LoadBalancing client: for now only the client's state and its room's
// players, which the selection screen reads (the client itself comes with the lobby).
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
	public enum ClientState
	{
		Uninitialized,
		Joined
	}

	public class Player
	{
	}

	public class Room
	{
		public Dictionary<int, Player> Players = new Dictionary<int, Player>();
	}

	public class LoadBalancingClient
	{
		public ClientState State;
		public Room CurrentRoom;
	}
}
