/*
 * Shows analysis information for one AnalysisVariant. Show asks the page to load the analysis view
 * before the base class displays it. When the page reports it has loaded, the generator builds
 * instructions from the current variant and inserts them through CallJS.
 */
namespace Dallatix
{
	using System;

	using Dallatix.Core;
	using Dallatix.Core.DataModels.Analysis;

	/// <summary>
	/// The Analysis view class providing interactions with the 
	/// corresponding HTC, JavaScript and CSS
	/// </summary>
	internal class AnalysisView : BaseWebView
	{
		private AnalysisVariant mAnalysisVariant;

		public AnalysisView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
			// nothing here for now
		}

		#region IFlight

		#region private properties

		public AnalysisVariant AnalysisVariant
		{
			get { return this.mAnalysisVariant; }
			set { this.mAnalysisVariant = value; }
		}

		/// <summary>
		/// The variant is read only when none is held or the ID differs, so setting the same ID
		/// again keeps the existing object.
		/// </summary>
		public int AnalysisVariantId
		{
			set
			{
				if (this.mAnalysisVariant == null || this.mAnalysisVariant.ID != value)
				{
					this.mAnalysisVariant = AnalysisVariant.ReadSafe(value);
				}
			}
		}

		#endregion private properties

		#endregion IFlight

		#region HTCJSBinding

		public override string Url { get { return AssetHelper.AnalysisViewUrl; } }

		public override string Path { get { return AssetHelper.AnalysisViewPath; } }

		public override void Show(bool pIsLoadOnly)
		{
			this.CallJS("analysisView_LoadAnalysisView");

			base.Show(pIsLoadOnly);
		}

		public void AnalysisView_Loaded()
		{
			this.InitAnalysisList();
		}

		#endregion HTCJSBinding

		private void InitAnalysisList()
		{
			// The variant is passed as is, including null when none has been set or the read
			// returned null.
			String resultInstructions = AnalysisViewGenerator.GetAnalysisList(this.mAnalysisVariant);

			this.CallJS("analysisView_InsertAnalysisInfo", new Object[] { resultInstructions });
		}
	}
}
