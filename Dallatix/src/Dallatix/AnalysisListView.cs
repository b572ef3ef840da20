using System;
using System.Linq;
using MonoMac;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// View loaded from the AnalysisListView nib; it only provides the constructors the nib loader
	/// needs.
	/// </summary>
	[Register ("AnalysisListView")]
	public class AnalysisListView : NSView
	{
		#region Constructors
			// Called when created from unmanaged code
			public AnalysisListView (IntPtr handle) : base (handle)
			{
				Initialize ();
			}
			
			// Called when created directly from a XIB file
			[Export ("initWithCoder:")]
			public AnalysisListView (NSCoder coder) : base (coder)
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
