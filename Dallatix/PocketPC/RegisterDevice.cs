using System;
using System.Text;

namespace Dallatix
{
	/// <summary>
	/// The licence check. It shows this machine's device ID; no unlock code is computed or stored
	/// here, so no code typed in or read from user.key validates and the copy stays unregistered.
	/// </summary>
	public sealed class RegisterDevice
	{
		/// <summary>
		/// Fills the device ID of both code versions. The unlock-code slots hold a single blank,
		/// which no trimmed entry can equal, so frmRegister refuses every code cleanly.
		/// </summary>
		public static void UpdateLicenseInfo()
		{
			InternalFunctions.deviceIDInternal = DeviceID();
			for (int version = 1; version <= 2; version++)
			{
				InternalFunctions.DeviceIDs[version] = InternalFunctions.deviceIDInternal;
				InternalFunctions.UnlockCodes[version] = " ";
			}
		}

		public static bool RegistrationValid(string code, string deviceID, int version)
		{
			return false;
		}

		/// <summary>
		/// "SFL" and six digits taken from the machine name (FNV-1a), the same on every start.
		/// </summary>
		public static string DeviceID()
		{
			uint h = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant()))
				h = unchecked((h ^ b) * 16777619);
			return "SFL" + (h % 1000000).ToString("D6");
		}
	}
}
