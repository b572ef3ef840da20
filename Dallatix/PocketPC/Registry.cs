using Microsoft.Win32;

namespace Dallatix
{
	/// <summary>
	/// The program's registry wrapper. Keys are paths under the current user's hive, as
	/// Microsoft.Win32.Registry gives them (under Mono a folder in the user's profile).
	/// </summary>
	public sealed class Registry
	{
		private static RegistryKey Open(string keyName)
		{
			return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyName.TrimEnd('\\'));
		}

		public static void CreateKey(string keyName)
		{
			Open(keyName).Close();
		}

		public static void CreateValueString(string keyName, string valueName, string value)
		{
			using (RegistryKey k = Open(keyName)) k.SetValue(valueName, value, RegistryValueKind.String);
		}

		public static void CreateValueDWORD(string keyName, string valueName, int value)
		{
			using (RegistryKey k = Open(keyName)) k.SetValue(valueName, value, RegistryValueKind.DWord);
		}

		/// <summary>
		/// Leaves ret unchanged and returns false when the key or value is missing.
		/// </summary>
		public static bool GetDWORDValue(string keyName, string valueName, ref int ret)
		{
			using (RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName.TrimEnd('\\')))
			{
				object v = k?.GetValue(valueName);
				if (!(v is int)) return false;
				ret = (int)v;
				return true;
			}
		}
	}
}
