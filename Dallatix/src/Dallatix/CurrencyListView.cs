/*
 * Lists the locally stored currency analyses in groups and lets the user open one, run a
 * synchronization, or toggle which analyses are downloaded. The group list is read once into a
 * field that both the toggle and the rendered table use, so it is loaded first on page load. It is
 * reloaded after a synchronization finishes, which reaches this view because the view passes
 * itself as the receiver to the modal SynchronizeView.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Vici.CoolStorage;

using Dallatix.Core;
using Dallatix.Core.DataModels.Analysis;

namespace Dallatix
{
	public class CurrencyListView : BaseWebView, ISynchronizationCompletedReceiver
	{
		private CSList<AnalysisGroup> mAnalysisGroupList;

		public CurrencyListView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
		{
		}

		public void CurrencyListView_Loaded()
		{
			InitAnalysisGroupList();
			InitSynchronizeCurrencies();
			LoadCurrencyList();
		}

		public void InitAnalysisGroupList()
		{
			mAnalysisGroupList = AnalysisGroup.List();
		}

		public void LoadCurrencyList()
		{
			// Generate cell title
			string cellData = AnalysisTableGenerator.GetAnalysisTable(mAnalysisGroupList);
			// The table HTML is built entirely on the C# side and inserted by the page.
			CallJS("currencyListView_InsertCurrencyList", new object[] { cellData }, false);
		}

		private void InitSynchronizeCurrencies()
		{
			// The toggle state shown is taken from the first variant of the first group alone; with
			// an empty group or variant list there is no state to show.
			if (mAnalysisGroupList.Count == 0 || mAnalysisGroupList[0].AnalysisVariants.Count == 0)
				return;
			AnalysisVariant analysisVariant = mAnalysisGroupList[0].AnalysisVariants[0];
			CallJS("currencyListView_InitSynchronizeCurrencies", new object[] { analysisVariant.ShouldBeDownloaded.ToString().ToLowerInvariant() }, false);
		}

		#region Delegated Actions
		public void CurrencyListView_SynchronizeCurrenciesChanged()
		{
			// Each variant's flag is inverted on its own and saved, so variants that start out
			// different stay different after the toggle.
			for (int i = 0; i < mAnalysisGroupList.Count; ++i)
			{
				for (int j = 0; j < mAnalysisGroupList[i].AnalysisVariants.Count; ++j)
				{
					AnalysisVariant genericAnalysisVariant = mAnalysisGroupList[i].AnalysisVariants[j];
					genericAnalysisVariant.ShouldBeDownloaded = !genericAnalysisVariant.ShouldBeDownloaded;
					genericAnalysisVariant.Save();
				}
			}
		}

		#endregion

		/// <summary>
		/// Requests without an ACTION key, or with an unknown action, do nothing.
		/// </summary>
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count != 0)
			{
				if (pActionType.ContainsKey("ACTION"))
				{
					string action = pActionType["ACTION"];
					switch (action)
					{
						case "SYNC":
							{
								StartSynchronization();
								break;
							}
						case "VIEW":
							{
								if (pActionType.ContainsKey("ANALYSISID"))
								{
									// Convert.ToInt32 throws on a non-numeric ANALYSISID.
									int analysisVariantId = Convert.ToInt32(pActionType["ANALYSISID"]);
									AnalysisVariant analysisVariant = AnalysisVariant.ReadSafe(analysisVariantId);
									// Only a variant that is already downloaded is opened;
									// otherwise the user gets a popup pointing to the synchronize
									// toggle.
									if (analysisVariant.IsDownloaded == true)
									{
										AnalysisView analysisView = new AnalysisView(CurrentWebForm, false)
										{
											AnalysisVariantId = analysisVariantId
										};
										analysisView.Show(false);
									}
									else
									{
										//show alert --- this currency is not downloaded yet. Please synchronize
										string detailText = "This currency has not been retrieved from the server yet.<br/>In order to select currencies to be calculated during synchronization, please tap 'Synchronize currencies' at the top of this screen.";
										string header = "Currency not available";
										string jsText = string.Format("<b>{0}</b><br/><br/>{1}", header, detailText);
										ShowPopup(jsText);
									}
								}
								break;
							}
						default:
							{
								break;
							}
					}
				}
			}
		}

		private void StartSynchronization()
		{
			SynchronizeView synchronizeView = new SynchronizeView(CurrentWebForm, true)
			{
				SynchronizationCompletedReceiver = this
			};
			synchronizeView.ShowModal(620, 490);
		}

		/// <summary>
		/// Rereads the groups from storage so the table reflects the state left by the
		/// synchronization.
		/// </summary>
		public void SynchronizationCompleted()
		{
			InitAnalysisGroupList();
			LoadCurrencyList();
		}
	}
}
