// Stand-in for the Muneris SDK's MiniJSON: Serialize writes dictionaries, lists, strings, numbers, booleans and null as JSON text.
using System.Collections;
using System.Globalization;
using System.Text;

namespace Muneris.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj)
		{
			StringBuilder text = new StringBuilder();
			Write(obj, text);
			return text.ToString();
		}

		private static void Write(object value, StringBuilder text)
		{
			if (value == null)
			{
				text.Append("null");
			}
			else if (value is string)
			{
				// Only backslashes and quotes are escaped in this stub, so line breaks and tabs
				// pass through raw; MiniJSON also escapes those and other control characters.
				text.Append('"').Append(((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
			}
			else if (value is bool)
			{
				text.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				string separator = "";
				text.Append('{');
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					text.Append(separator);
					Write(entry.Key.ToString(), text);
					text.Append(':');
					Write(entry.Value, text);
					separator = ",";
				}
				text.Append('}');
			}
			else if (value is IEnumerable)
			{
				string separator = "";
				text.Append('[');
				foreach (object item in (IEnumerable)value)
				{
					text.Append(separator);
					Write(item, text);
					separator = ",";
				}
				text.Append(']');
			}
			else
			{
				text.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}
	}
}
