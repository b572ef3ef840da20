using MonoMac.Foundation;

namespace Dallatix
{
	partial class ApproachWindowController
	{
		[Outlet]
		MonoMac.AppKit.NSBox mMode1Box { get; set; }

		[Outlet]
		MonoMac.AppKit.NSComboBox mGnssEquipment { get; set; }

		[Outlet]
		MonoMac.AppKit.NSBox mMode4Box { get; set; }

		[Outlet]
		MonoMac.AppKit.NSScrollView mApproachMode4ScrollView { get; set; }

		[Outlet]
		MonoMac.AppKit.NSView mMode4View { get; set; }

		[Outlet]
		MonoMac.AppKit.NSView mMode3View { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField mInstrumentsField { get; set; }

		[Outlet]
		MonoMac.AppKit.NSStepper mIstrumentStepper { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField mVisualField { get; set; }

		[Outlet]
		MonoMac.AppKit.NSStepper mVisualInstrumentStepper { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField mMode2PrecisionInstrumentField { get; set; }

		[Outlet]
		MonoMac.AppKit.NSStepper mMode2PrecisionInstrumentStepper { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField mMode2NonPrecisionInstrumentField { get; set; }

		[Outlet]
		MonoMac.AppKit.NSStepper mMode2NonPrecisionInstrumentStepper { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField mMode2VisualField { get; set; }

		[Outlet]
		MonoMac.AppKit.NSStepper mMode2VisualStepper { get; set; }

		[Outlet]
		MonoMac.AppKit.NSBox mMode3Box { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (mMode1Box != null) {
				mMode1Box.Dispose ();
				mMode1Box = null;
			}

			if (mGnssEquipment != null) {
				mGnssEquipment.Dispose ();
				mGnssEquipment = null;
			}

			if (mMode4Box != null) {
				mMode4Box.Dispose ();
				mMode4Box = null;
			}

			if (mApproachMode4ScrollView != null) {
				mApproachMode4ScrollView.Dispose ();
				mApproachMode4ScrollView = null;
			}

			if (mMode4View != null) {
				mMode4View.Dispose ();
				mMode4View = null;
			}

			if (mMode3View != null) {
				mMode3View.Dispose ();
				mMode3View = null;
			}

			if (mInstrumentsField != null) {
				mInstrumentsField.Dispose ();
				mInstrumentsField = null;
			}

			if (mIstrumentStepper != null) {
				mIstrumentStepper.Dispose ();
				mIstrumentStepper = null;
			}

			if (mVisualField != null) {
				mVisualField.Dispose ();
				mVisualField = null;
			}

			if (mVisualInstrumentStepper != null) {
				mVisualInstrumentStepper.Dispose ();
				mVisualInstrumentStepper = null;
			}

			if (mMode2PrecisionInstrumentField != null) {
				mMode2PrecisionInstrumentField.Dispose ();
				mMode2PrecisionInstrumentField = null;
			}

			if (mMode2PrecisionInstrumentStepper != null) {
				mMode2PrecisionInstrumentStepper.Dispose ();
				mMode2PrecisionInstrumentStepper = null;
			}

			if (mMode2NonPrecisionInstrumentField != null) {
				mMode2NonPrecisionInstrumentField.Dispose ();
				mMode2NonPrecisionInstrumentField = null;
			}

			if (mMode2NonPrecisionInstrumentStepper != null) {
				mMode2NonPrecisionInstrumentStepper.Dispose ();
				mMode2NonPrecisionInstrumentStepper = null;
			}

			if (mMode2VisualField != null) {
				mMode2VisualField.Dispose ();
				mMode2VisualField = null;
			}

			if (mMode2VisualStepper != null) {
				mMode2VisualStepper.Dispose ();
				mMode2VisualStepper = null;
			}

			if (mMode3Box != null) {
				mMode3Box.Dispose ();
				mMode3Box = null;
			}
		}
	}
}
