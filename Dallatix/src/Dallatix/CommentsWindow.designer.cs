using System;
using System.Data.SqlClient;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("CommentsWindow")]
	public class CommentsWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public CommentsWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public CommentsWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion
		
		private void ReleaseDesignerOutlets()
		{
		}
	}
}
