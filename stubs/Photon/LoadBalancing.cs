// Stand-in for the Photon LoadBalancing client: for now only its namespace, which Manager imports.
namespace ExitGames.Client.Photon.LoadBalancing
{
	internal class Unused
	{
	}
}
