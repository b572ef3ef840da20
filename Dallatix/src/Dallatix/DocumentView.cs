using System;
using System.Linq;
using MonoMac;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// View loaded from the DocumentView nib; it has no behaviour of its own, and its controller
	/// does the work.
	/// </summary>
	[Register ("DocumentView")]
	public class DocumentView : NSView
	{
		#region Constructors
			// Called when created from unmanaged code
			public DocumentView (IntPtr handle) : base (handle)
			{
				Initialize ();
			}
			
			// Called when created directly from a XIB file
			[Export ("initWithCoder:")]
			public DocumentView (NSCoder coder) : base (coder)
			{
				Initialize ();
			}
			
			// Shared initialization code
			private void Initialize ()
			{
			}
		#endregion
		
		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
