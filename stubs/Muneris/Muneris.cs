// Stand-in for the Muneris ad and engagement SDK: callback registration, app events and takeover
// availability. Nothing is shown, paid or granted by the stand-in itself: app events are logged, no
// takeover is available unless the host sets one, and callbacks reach the registered objects only
// when the host delivers one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Muneris
{
	public interface ICallback
	{
	}

	public class MunerisException : Exception
	{
		public MunerisException(string message) : base(message)
		{
		}
	}

	public class CallbackContext
	{
	}

	public static class Callbacks
	{
		private static List<ICallback> registered = new List<ICallback>();

		public static void add(ICallback callback)
		{
			if (!registered.Contains(callback))
			{
				registered.Add(callback);
			}
		}

		// Host side: hands a callback to every registered object of that kind.
		public static void Deliver<T>(Action<T> call) where T : class
		{
			foreach (ICallback callback in registered.ToArray())
			{
				T target = callback as T;
				if (target != null)
				{
					call(target);
				}
			}
		}

		// Host side: forgets every registration.
		public static void Clear()
		{
			registered.Clear();
		}
	}
}

namespace Muneris.Appevent
{
	public static class AppEvents
	{
		// Host side: every event executed, as "name" or "name {key=value, ...}".
		public static List<string> Reported = new List<string>();

		public static ReportAppEventCommand report(string name)
		{
			return new ReportAppEventCommand(name);
		}
	}

	public class ReportAppEventCommand
	{
		private string name;
		private Dictionary<string, string> parameters;

		public ReportAppEventCommand(string name)
		{
			this.name = name;
		}

		public ReportAppEventCommand setParameters(Dictionary<string, string> parameters)
		{
			this.parameters = parameters;
			return this;
		}

		public void execute()
		{
			string text = name;
			if (parameters != null)
			{
				List<string> pairs = new List<string>();
				foreach (KeyValuePair<string, string> pair in parameters)
				{
					pairs.Add(pair.Key + "=" + pair.Value);
				}
				text += " {" + string.Join(", ", pairs.ToArray()) + "}";
			}
			AppEvents.Reported.Add(text);
			Debug.Log("AppEvent: " + text);
		}
	}
}

namespace Muneris.Purchase
{
	// Imported by the game and not used.
	internal class Unused
	{
	}
}

namespace Muneris.Catalog
{
	// Imported by the game and not used.
	internal class Unused
	{
	}
}
