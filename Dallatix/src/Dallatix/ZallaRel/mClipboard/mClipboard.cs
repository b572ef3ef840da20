/*
 * Calls the Windows CE coredll clipboard functions through P/Invoke to store, read and test for
 * UTF-16 text. Storing opens the clipboard with no owner window and copies the string into
 * zero-filled LocalAlloc memory. It then empties the clipboard, hands over that handle under
 * format 13 and closes. Reading opens the clipboard, fetches the format-13 handle and converts it
 * to a string before closing.
 */
using System;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;

namespace Dallatix.ZallaRel.mClipboard
{
	public class mClipboard
	{
		// http://msdn.microsoft.com/en-us/library/windows/desktop/ff729170.aspx

		[DllImport("Coredll.dll")]
		private extern static bool OpenClipboard(IntPtr hWndNewOwner);

		[DllImport("Coredll.dll")]
		private extern static bool CloseClipboard();

		[DllImport("Coredll.dll")] 
		private extern static bool EmptyClipboard();

		[DllImport("Coredll.dll")]
		private extern static bool IsClipboardFormatAvailable( uint uFormat );

		[DllImport("Coredll.dll")]
		private extern static IntPtr GetClipboardData(uint uFormat);

		[DllImport("Coredll.dll")]
		private extern static IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

		[DllImport("coredll", EntryPoint = "LocalAlloc", SetLastError = true)]
		private extern static IntPtr LocalAllocCE(int uFlags, int uBytes);

		/// <summary>
		/// Values follow the standard Windows clipboard format numbers.
		/// </summary>
		public enum ClipboardFormats : int
		{
			Text = 1,
			Bitmap = 2,
			SymbolicLink = 4,
			Dif = 5,
			Tiff = 6,
			OemText = 7,
			Dib = 8,
			Palette = 9,
			PenData = 10,
			Riff = 11,
			WaveAudio = 12,
			UnicodeText = 13
		}

		public enum MemoryAllocFlags : int
		{
			Fixed = 0x0000,
			ZeroInit = 0x0040,
			/// <summary>
			/// Fixed is zero, so LPtr has the same value as ZeroInit.
			/// </summary>
			LPtr = 0x0040 | 0x0000
		}

		private static IntPtr LocalAlloc(mClipboard.MemoryAllocFlags uFlags, int uBytes)
		{
			IntPtr ptr = IntPtr.Zero;
			ptr = LocalAllocCE((Int32)uFlags, uBytes);
			return ptr;
		}

		private static IntPtr StringToPointer(string val)
		{
			// A null or empty string yields a zero handle and no allocation.
			if (val == null || val == "")
				return IntPtr.Zero;

			// Two bytes per UTF-16 char plus a terminator: "hi" takes 6 bytes. ZeroInit makes the
			// last two bytes the terminator, because only Length chars are copied.
			IntPtr ptr = LocalAlloc(mClipboard.MemoryAllocFlags.ZeroInit, (val.Length + 1) * 2);
			if (ptr.Equals(IntPtr.Zero))
				throw new OutOfMemoryException();

			Marshal.Copy(val.ToCharArray(), 0, ptr, val.Length);

			return ptr;
		}

		public static void SetClipboardText(string text)
		{
			IntPtr ptr = IntPtr.Zero;
			IntPtr hWnd = IntPtr.Zero;

			OpenClipboard(hWnd);
			ptr = LocalAlloc(mClipboard.MemoryAllocFlags.ZeroInit, ((text.Length + 1) * Marshal.SystemDefaultCharSize));
			ptr = StringToPointer(text);
			EmptyClipboard();
			SetClipboardData(toUInt32(ClipboardFormats.UnicodeText), ptr);
			CloseClipboard();
		}

		public static string GetClipboardText()
		{
			IntPtr ptr;
			IntPtr hWnd = IntPtr.Zero;

			string returnString;

			OpenClipboard(hWnd);

			ptr = GetClipboardData(toUInt32(ClipboardFormats.UnicodeText));
			// The string is copied out while the clipboard is still open; a zero handle gives
			// null.
			returnString = Marshal.PtrToStringUni(ptr);

			CloseClipboard();

			return returnString;
		}

		public static bool IsClipboardTextAvailable()
		{
			return IsClipboardFormatAvailable(toUInt32(ClipboardFormats.UnicodeText));
		}

		public static uint toUInt32(object something)
		{
			uint returnData;
			// The enum is boxed and converted to its underlying value, so UnicodeText gives 13; a
			// negative value would throw OverflowException.
			returnData = System.Convert.ToUInt32(something);
			return returnData;
		}


	}
}
