using System;

using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Window class bound to the native runtime under this exact name; the XIB refers to it by that
	/// name, so renaming the string breaks loading.
	/// </summary>
	[Register ("ChangeBirthDateWindow")]
	public class ChangeBirthDateWindow : MonoMac.AppKit.NSWindow
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public ChangeBirthDateWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ChangeBirthDateWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		/// <summary>
		/// Holds no outlets, so there is nothing to release here.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
