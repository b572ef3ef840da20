using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Window class used by the medical record editor's XIB. It has no behavior of its own.
	/// </summary>
	[Register("MedicalWindow")]
	public class MedicalWindow : MonoMac.AppKit.NSWindow
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public MedicalWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MedicalWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Called as part of the init process
		void Initialize ()
		{
		}
		
		#endregion

		private void ReleaseDesignerOutlets()
		{
		}
	}
}
