// Stand-in for the Muneris SDK's entry object: the cargo, the settings configured on the service,
// which is empty unless the host fills it.
using System.Collections;

namespace Muneris
{
	public class Muneris
	{
		public static Muneris Instance = new Muneris();

		// Host side: the configured cargo.
		public Hashtable Cargo = new Hashtable();

		public Hashtable getCargo()
		{
			return Cargo;
		}
	}
}
