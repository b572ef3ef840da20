/*
 * Runs the aircraft list screen. The aircraft list is rendered as HTML, written to a temporary
 * file and loaded into a WebView. Links clicked in that page are caught as navigation requests and
 * turned into edit, delete, select, check and filter actions by the policy delegate. An outline
 * view offers a three-level filter tree in one of three orders, and selecting a node replaces the
 * list's contents. The search field, sort popup, outline and editor callbacks all share one cached
 * result array, mFilteredElements, which any of them sets to null before LoadAircraftList so the
 * FilteredElements getter re-runs the query. AwakeFromNib must wire the delegates and controls
 * before the first LoadAircraftList, because the page generation reads the sort popup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia.RalreviaHelper;

using TinyIoC;

using Vici.CoolStorage;

namespace Dallatix
{
	/// <summary>
	/// Exposes the class to the Objective-C runtime under this name, so a XIB or native code can
	/// create it through the IntPtr and NSCoder constructors below.
	/// </summary>
	[Register ("AircraftListViewController")]
	public class AircraftListViewController : ViewController, IAircraftUpdatedReceiver
	{
		/// <summary>
		/// Sees every navigation request of the list's web view. The page encodes user clicks as
		/// URL query strings, and this delegate reads the ACTION entry to call back into the
		/// controller through the reference it was given.
		/// </summary>
		public class AircraftListPolicyDelegate : WebPolicyDelegate {
			
			private AircraftListViewController mAircraftListViewController;
			
			public AircraftListPolicyDelegate (AircraftListViewController pAircraftListViewController)
			{
				this.mAircraftListViewController = pAircraftListViewController;
			}
			
			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				// A request whose query yields no entries skips all handling and is simply allowed
				// to proceed by DecisionUse at the end.
				Dictionary<string, string> queryDictionary = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);
				
				if (queryDictionary.Count > 0) {
					
					// The id is stored before dispatching because the delete confirmation sheet
					// passes no context to deleteDidEnd, which reads mCurrentAircraftId instead.
					if (queryDictionary.ContainsKey("AIRCRAFTID")) {
						mAircraftListViewController.mCurrentAircraftId = int.Parse(queryDictionary["AIRCRAFTID"]);
					}
					
					// EDIT opens the modal aircraft editor for the id carried in the link.
					if (queryDictionary["ACTION"].Equals("EDIT")) {
						mAircraftListViewController.EditSingleRecord(int.Parse(queryDictionary["AIRCRAFTID"]));	
					} else if (queryDictionary["ACTION"].Equals("DELETE")) {
						// DELETE only asks for confirmation here; the record is removed later in
						// deleteDidEnd if the first button is chosen.
						mAircraftListViewController.ShowAlertNotification("Are you sure you want to delete this aircraft", "Delete", "Cancel", int.Parse(queryDictionary["AIRCRAFTID"]));		
					} else if (queryDictionary["ACTION"].Equals("REGINFO")) {
						// Opens an external lookup page in the default handler, with the
						// REGISTRATION value appended to the query exactly as it arrived.
						ApplicationHelper.OpenUrl ("http://www.aircraftlookup.example/AircraftExternalLookup.aspx?registration=" + queryDictionary["REGISTRATION"] + "&mode=");	
					} else if (queryDictionary["ACTION"].Equals("SELECTED")) {
						// Used in select mode: the id goes to the receiver set through
						// AircraftSelectedReceiver, then the hosting window is closed and the
						// application's modal loop is stopped so the caller regains control.
						mAircraftListViewController.mAircraftSelectedReceiver.AircraftSelected(int.Parse(queryDictionary["AIRCRAFTID"]));
						mAircraftListViewController.ParentView.Window.PerformClose(mAircraftListViewController);
						NSApplication.SharedApplication.StopModal();
						
					} else if (queryDictionary["ACTION"].Equals("CHECKAIRCRAFT")) {
						// CHECKAIRCRAFT toggles the id in the selection list, which is treated as
						// a set: clicking aircraft 7 twice leaves 7 absent again.
						int lAircraftId = int.Parse(queryDictionary["AIRCRAFTID"]);
						
						if (mAircraftListViewController.mListOfSelectedAircraft.Contains(lAircraftId)) {
							mAircraftListViewController.mListOfSelectedAircraft.Remove(lAircraftId);
						} else {
							mAircraftListViewController.mListOfSelectedAircraft.Add(lAircraftId);
						}
						
					} else if (queryDictionary["ACTION"].Equals("CHECKALL")) {
						// The value is compared case-insensitively, so "true" or "True" selects
						// all. The selection is rebuilt from the currently filtered entries, which
						// may run the query; any other value clears it.
						if (queryDictionary["CHECKVALUE"].ToUpperInvariant().Equals("TRUE")) {
							mAircraftListViewController.mListOfSelectedAircraft.Clear();

							foreach (Aircraft.ListEntry lConsideredEntry in mAircraftListViewController.FilteredElements) {

								// The Contains check keeps each id once, even if the filtered
								// array lists an id twice.
								if (!mAircraftListViewController.mListOfSelectedAircraft.Contains(lConsideredEntry.AIRCRAFTID)) {
									mAircraftListViewController.mListOfSelectedAircraft.Add(lConsideredEntry.AIRCRAFTID);
								}
							}
							
							
						} else {
							mAircraftListViewController.mListOfSelectedAircraft.Clear();							
						}

					} else if (queryDictionary["ACTION"].Equals("SEELISTMAN")) {
						
						// Each SEELIST action swaps screens: the list view is removed, a
						// parameterized logbook filter is installed on the shared delegate, and a
						// flights view showing that filter is added in its place.
						mAircraftListViewController.View.RemoveFromSuperview();
						
					    CSFilter lFilter = new CSFilter();
					    // The manufacturer name is bound as a parameter rather than concatenated
					    // into the filter text.
					    lFilter = lFilter.And("ACREG.AircraftType.Manufacturer.Name=@ManufacturerName", "@ManufacturerName", queryDictionary["MANNAME"]);
					    
					    AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(lFilter);

						mAircraftListViewController.ShowFlights();
						
					} else if (queryDictionary["ACTION"].Equals("SEELISTMDL")) {
						
						mAircraftListViewController.View.RemoveFromSuperview();
						
					    CSFilter lFilter = new CSFilter();
					    // Same swap as above, filtering flights by the aircraft type's model name.
					    lFilter = lFilter.And("ACREG.AircraftType.Model=@ModelName", "@ModelName", queryDictionary["MODELNAME"]);
					    AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(lFilter);

						mAircraftListViewController.ShowFlights();
						
					} else if (queryDictionary["ACTION"].Equals("SEELISTAIR")) {
						
						mAircraftListViewController.View.RemoveFromSuperview();
						
					    CSFilter lFilter = new CSFilter();
					    // Only this value is passed through Uri.UnescapeDataString before being
					    // bound, so percent-encoded airline names are decoded here.
					    lFilter = lFilter.And("Airline.Value=@AirlineName", "@AirlineName", Uri.UnescapeDataString(queryDictionary["AIRLINENAME"]));
					    AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(lFilter);

						mAircraftListViewController.ShowFlights();
					}
					else if (queryDictionary["ACTION"].Equals("SEELISTREG"))
					{
						mAircraftListViewController.View.RemoveFromSuperview();

						var lFilter = new CSFilter();
						// Same swap, filtering flights by the aircraft's registration.
						lFilter = lFilter.And("ACREG.Registration=@RegistrationName", "@RegistrationName", queryDictionary["REGNAME"]);
						AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(lFilter);

						mAircraftListViewController.ShowFlights();
					}
				}
				// Reached for every request, handled or not, so WebKit is always told to go ahead
				// with the navigation.
				DecisionUse(decisionToken);
			}
			
			/// <summary>
			/// Sends the Objective-C "use" message straight to the WebKit decision listener token,
			/// which lets the pending navigation continue. A null token raises
			/// ArgumentNullException instead of sending the message.
			/// </summary>
			public void DecisionUse (NSObject decisionToken)
			{
				if (decisionToken == null)
					throw new ArgumentNullException ("token");
				
				Messaging.void_objc_msgSend (decisionToken.Handle, Selector.GetHandle ("use"));
			}
		}

		/// <summary>
		/// On each text change in the search field, stores the new text and reloads. The
		/// SearchString setter drops the cache, so every keystroke runs a fresh search query and
		/// regenerates the page.
		/// </summary>
		public class SearchDelegate : NSTextFieldDelegate {
			
			private AircraftListViewController mAircraftListViewController;
			
			public SearchDelegate (AircraftListViewController pAircraftListViewController)
			{
				this.mAircraftListViewController = pAircraftListViewController;
			}
			
			public override void Changed (NSNotification notification)
			{
				// The cast assumes this delegate is only attached to an NSSearchField, as
				// InitViewControls does.
				NSSearchField field = (NSSearchField) notification.Object;
				
				mAircraftListViewController.SearchString = field.StringValue;
				
				mAircraftListViewController.LoadAircraftList();
			}
		}

		/// <summary>
		/// Values equal the item indexes of the hierarchy selector popup, because the selector
		/// handler casts IndexOfSelectedItem straight to this enum.
		/// </summary>
		private enum AircraftFilterType
		{
			ManufacturerModelAirline = 0,
			ManufacturerAirlineModel = 1,
			AirlineManufacturerModel = 2
		}

		/// <summary>
		/// Builds the whole filter tree eagerly in its constructor, choosing the hierarchy from the
		/// controller's mAircraftFilterType. The tree is then served to the outline view as
		/// FilterItem nodes. Each root list starts with the all-aircraft item, and a new instance
		/// is created whenever the hierarchy changes.
		/// </summary>
		public class AircraftFilterDataSource : NSOutlineViewDataSource
		{
			private List<FilterItem> mFilterItems;
			private string mUnspecifiedAirlineName;
			private string mAllAircraftName;
			private AircraftListViewController mAircraftListViewController;

			public AircraftFilterDataSource(AircraftListViewController pAircraftListViewController)
			{

				var lWatch = Stopwatch.StartNew();
				mAircraftListViewController = pAircraftListViewController;
				// This placeholder text is compared literally in
				// OutlineViewDelegate.ShouldSelectItem to produce an AIRLINENAME IS NULL clause,
				// so both strings must stay identical.
				mUnspecifiedAirlineName = "[unspecified airline]";
				mAllAircraftName = "[all aircraft]";

				switch (mAircraftListViewController.mAircraftFilterType)
				{
					case AircraftFilterType.ManufacturerModelAirline:
						FormManufacturerModelAirline();
						break;
					case AircraftFilterType.ManufacturerAirlineModel:
						this.FormManufacturerAirlineModel();
						break;
					case AircraftFilterType.AirlineManufacturerModel:
						this.FormAirlineManufacturerModel();
						break;
				}
				lWatch.Stop();
			}

			/// <summary>
			/// Builds Manufacturer &gt; Model &gt; Airline. For each manufacturer, each of its
			/// models is queried for aircraft, and only models with aircraft are kept. The
			/// manufacturer node is added on its first such model. Because manufacturers are
			/// processed one after another, mFilterItems.Last() is always the current manufacturer,
			/// and InnerFilterItems.Last() is the model just added.
			/// </summary>
			private void FormManufacturerModelAirline()
			{
				var lManufacturerEntries = Manufacturer.ListEntry.Search(string.Empty);

				mFilterItems = new List<FilterItem>();
				
				//THIS IS AN ALL AIRCRAFT ITEM, to overcome the limitation that users cannot see all aircraft.
				var lAllAircraftItem = new FilterItem(mAllAircraftName, "AllAircraft");
				mFilterItems.Add(lAllAircraftItem);

				for (int i = 0; i < lManufacturerEntries.Length; i++)
				{											
					var lAircraftTypeEntries = AircraftType.ListEntry.Search(lManufacturerEntries[i].MANUFACTURER, string.Empty);
					// Created for every manufacturer but only added to the root list once one of
					// its models has aircraft, so manufacturers without aircraft never appear.
					var lManufacturerItem = new FilterItem(lManufacturerEntries[i].MANUFACTURER, "Manufacturer");

					
					if (lAircraftTypeEntries.Length > 0)
					{
						for (int j = 0; j < lAircraftTypeEntries.Length; j++)
						{
							var lModelItem = new FilterItem(lAircraftTypeEntries[j].MODEL, "Model");
							lModelItem.Manufacturer = lManufacturerItem.Manufacturer;
							
							var lSearchParameters = new CSParameterCollection();
							lSearchParameters.Add("@Model").Value = lAircraftTypeEntries[j].MODEL;
							var lAircraftEntries = Aircraft.ListEntry.FilterBy("MODEL=@Model", lSearchParameters, Aircraft.OrderVariation.Manufacturer);

							if (lAircraftEntries.Length > 0)
							{
								// Counting matches by name against the root list keeps a
								// manufacturer from being added a second time for its second and
								// later models.
								if (mFilterItems.Where(item => item.Name == lManufacturerItem.Name).Count().Equals(0))
								{
									mFilterItems.Add(lManufacturerItem);
								}

								mFilterItems.Last().InnerFilterItems.Add(lModelItem);

								for (int k = 0; k < lAircraftEntries.Length; k++)
								{

									// Aircraft with no airline name get no named node; they are
									// covered by the placeholder node handled below.
									if (!string.IsNullOrEmpty(lAircraftEntries[k].AIRLINENAME))
									{

										var lAirlineItem = new FilterItem(lAircraftEntries[k].AIRLINENAME, "Airline");
										lAirlineItem.Manufacturer = lManufacturerItem.Manufacturer;
										lAirlineItem.Model = lModelItem.Model;
										// Airline nodes under a model are unique by name. For
										// example, three aircraft of one model flown by airline A
										// produce a single A node.
										if (mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntries[k].AIRLINENAME).Count().Equals(0))
										{
											mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lAirlineItem);
										}
									}

									// The placeholder node is inserted once per model that has
									// aircraft, at index 0 so it stays first. For example,
									// aircraft with airlines A, null and B give the children
									// [unspecified airline], A, B.
									if (mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == mUnspecifiedAirlineName).Count().Equals(0))
									{
										var lUnspecifiedAirlineItem = new FilterItem(mUnspecifiedAirlineName, "Airline");
										lUnspecifiedAirlineItem.Manufacturer = lManufacturerItem.Manufacturer;
										lUnspecifiedAirlineItem.Model = lModelItem.Model;
										mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Insert(0, lUnspecifiedAirlineItem);
									}
								}

							}
						}


					}

				}
			}

			/// <summary>
			/// Builds Manufacturer &gt; Airline &gt; Model. A manufacturer's aircraft are fetched
			/// ordered by airline. For each airline name not yet seen under that manufacturer, a
			/// second query by manufacturer and airline, ordered by model, supplies its distinct
			/// models. Manufacturers without aircraft get no node.
			/// </summary>
			private void FormManufacturerAirlineModel()
			{
				var lManufacturerEntries = Manufacturer.ListEntry.Search(string.Empty);

				mFilterItems = new List<FilterItem>();

				//THIS IS AN ALL AIRCRAFT ITEM, to overcome the limitation that users cannot see all aircraft.
				var lAllAircraftItem = new FilterItem(mAllAircraftName, "AllAircraft");
				mFilterItems.Add(lAllAircraftItem);

				for (int i = 0; i < lManufacturerEntries.Length; i++)
				{
					var lSearchParameters = new CSParameterCollection();
					lSearchParameters.Add("@Manufacturer").Value = lManufacturerEntries[i].MANUFACTURER;

					var lAircraftEntries = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer ORDER BY AIRLINENAME", lSearchParameters);
					
					if (lAircraftEntries.Length > 0)
					{
						var lManufacturerItem = new FilterItem(lManufacturerEntries[i].MANUFACTURER, "Manufacturer");
						mFilterItems.Add(lManufacturerItem);
						

						for (int j = 0; j < lAircraftEntries.Length; j++)
						{
							// Recomputed for every aircraft row, so only the first row of each
							// airline triggers the per-airline query.
							bool lAirlineExists = false;

							if (!string.IsNullOrEmpty(lAircraftEntries[j].AIRLINENAME))
							{
								var lAirlineItem = new FilterItem(lAircraftEntries[j].AIRLINENAME, "Airline");
								lAirlineItem.Manufacturer = lManufacturerEntries[i].MANUFACTURER;

								lAirlineExists = mFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntries[j].AIRLINENAME).Count() > 0;
								if (!lAirlineExists)
								{
									lSearchParameters = new CSParameterCollection();
									lSearchParameters.Add("@Manufacturer").Value = lManufacturerEntries[i].MANUFACTURER;
									lSearchParameters.Add("@Airline").Value = lAircraftEntries[j].AIRLINENAME;

									var lAircraftEntriesByAirline = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer AND AIRLINENAME=@Airline ORDER BY MODEL", lSearchParameters);

									if (lAircraftEntriesByAirline.Length > 0)
									{
										// The airline node is added before its models, so
										// InnerFilterItems.Last() in the loop below is this
										// airline.
										mFilterItems.Last().InnerFilterItems.Add(lAirlineItem);
										for (int k = 0; k < lAircraftEntriesByAirline.Length; k++)
										{
											if (mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntriesByAirline[k].MODEL).Count().Equals(0))
											{
												var lModelItem = new FilterItem(lAircraftEntriesByAirline[k].MODEL, "Model");
												lModelItem.Manufacturer = lManufacturerEntries[i].MANUFACTURER;
												lModelItem.Airline = lAircraftEntries[j].AIRLINENAME;
												mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lModelItem);
											}
										}
									}
								}

							}

							// Once the placeholder exists under this manufacturer, the check fails
							// and the null-airline query is not repeated for later rows. It is
							// inserted only if that query finds aircraft, and goes to index 0 so
							// it is listed first.
							if (mFilterItems.Last().InnerFilterItems.Where(item => item.Name == mUnspecifiedAirlineName).Count().Equals(0))
							{
								lSearchParameters = new CSParameterCollection();
								lSearchParameters.Add("@Manufacturer").Value = lManufacturerEntries[i].MANUFACTURER;

								var lAircraftEntriesByAirline = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer AND AIRLINENAME IS NULL ORDER BY MODEL", lSearchParameters);

								if (lAircraftEntriesByAirline.Length > 0)
								{
									var lUnspecifiedAirlineItem = new FilterItem(mUnspecifiedAirlineName, "Airline");
									lUnspecifiedAirlineItem.Manufacturer = lManufacturerEntries[i].MANUFACTURER;
									mFilterItems.Last().InnerFilterItems.Insert(0, lUnspecifiedAirlineItem);
									for (int k = 0; k < lAircraftEntriesByAirline.Length; k++)
									{
										if (mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntriesByAirline[k].MODEL).Count().Equals(0))
										{
											var lModelItem = new FilterItem(lAircraftEntriesByAirline[k].MODEL, "Model");
											lModelItem.Manufacturer = lManufacturerEntries[i].MANUFACTURER;
											lModelItem.Airline = mUnspecifiedAirlineName;
											mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lModelItem);
										}
									}
								}
							}
						}
					}



				}
			}

			/// <summary>
			/// Builds Airline &gt; Manufacturer &gt; Model. The placeholder root for aircraft
			/// without an airline is added first, unconditionally, and filled with the
			/// manufacturers and models of null-airline aircraft. Named airlines follow in name
			/// order, each with the manufacturers and, below them, the models of its aircraft.
			/// </summary>
			private void FormAirlineManufacturerModel()
			{

				mFilterItems = new List<FilterItem>();

				//THIS IS AN ALL AIRCRAFT ITEM, to overcome the limitation that users cannot see all aircraft.
				var lAllAircraftItem = new FilterItem(mAllAircraftName, "AllAircraft");
				mFilterItems.Add(lAllAircraftItem);

				var lSearchParameters = new CSParameterCollection();
				var lAircraftEntriesAirline = Aircraft.ListEntry.FilterBy("AIRLINENAME IS NULL ORDER BY MANUFACTURER", lSearchParameters);
				var lUnspecifiedItem = new FilterItem(mUnspecifiedAirlineName, "Airline");
				// Added even when no aircraft lacks an airline; it then has no children and
				// ItemExpandable reports it as a leaf.
				mFilterItems.Add(lUnspecifiedItem);

				for (int i = 0; i < lAircraftEntriesAirline.Length; i++)
				{
					// The null-airline rows are ordered by manufacturer, and the name check runs
					// the per-manufacturer query only once for each distinct manufacturer.
					if (mFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntriesAirline[i].MANUFACTURER).Count().Equals(0))
					{
						lSearchParameters = new CSParameterCollection();
						lSearchParameters.Add("@Manufacturer").Value = lAircraftEntriesAirline[i].MANUFACTURER;

						var lAircraftEntriesByManufacturer = Aircraft.ListEntry.FilterBy("MANUFACTURER=@Manufacturer AND AIRLINENAME IS NULL ORDER BY MODEL", lSearchParameters);

						if (lAircraftEntriesByManufacturer.Length > 0)
						{
							var lManufacturerItem = new FilterItem(lAircraftEntriesAirline[i].MANUFACTURER, "Manufacturer");
							lManufacturerItem.Airline = mUnspecifiedAirlineName;
							mFilterItems.Last().InnerFilterItems.Add(lManufacturerItem);

							for (int j = 0; j < lAircraftEntriesByManufacturer.Length; j++)
							{
								if (mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntriesByManufacturer[j].MODEL).Count().Equals(0))
								{
									var lModelItem = new FilterItem(lAircraftEntriesByManufacturer[j].MODEL, "Model");
									lModelItem.Airline = mUnspecifiedAirlineName;
									lModelItem.Manufacturer = lAircraftEntriesAirline[i].MANUFACTURER;
									mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lModelItem);
								}
							}

						}
					}
				}


				lSearchParameters = new CSParameterCollection();

				// The second pass covers aircraft with a named airline, ordered so that the
				// airline nodes appear alphabetically after the placeholder.
				var lAircraftEntriesAirlineNotNull = Aircraft.ListEntry.FilterBy("AIRLINENAME IS NOT NULL ORDER BY AIRLINENAME", lSearchParameters);

				for (int i = 0; i < lAircraftEntriesAirlineNotNull.Length; i++)
				{
					// The check runs against the whole root list, so each airline name becomes a
					// root node once, however many aircraft it has.
					if (mFilterItems.Where(item => item.Name == lAircraftEntriesAirlineNotNull[i].AIRLINENAME).Count().Equals(0))
					{
						// The variable lUnspecifiedItem is reused here to hold the named airline's
						// node.
						lUnspecifiedItem = new FilterItem(lAircraftEntriesAirlineNotNull[i].AIRLINENAME, "Airline");
						lSearchParameters = new CSParameterCollection();
						lSearchParameters.Add("@Airline").Value = lAircraftEntriesAirlineNotNull[i].AIRLINENAME;

						var lAircraftEntriesByAirline = Aircraft.ListEntry.FilterBy("AIRLINENAME=@Airline ORDER BY MANUFACTURER", lSearchParameters);

						if (lAircraftEntriesByAirline.Length > 0)
						{
							// The airline node is added before its children so that
							// mFilterItems.Last() in the loops below refers to it.
							mFilterItems.Add(lUnspecifiedItem);

							for (int j = 0; j < lAircraftEntriesByAirline.Length; j++)
							{
								// Manufacturers under an airline are unique by name. Each is added
								// only if the airline-and-manufacturer query returns rows,
								// together with its distinct models.
								if (mFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntriesByAirline[j].MANUFACTURER).Count().Equals(0))
								{
									var lManufacturerItem = new FilterItem(lAircraftEntriesByAirline[j].MANUFACTURER, "Manufacturer");
									lManufacturerItem.Airline = lAircraftEntriesAirlineNotNull[i].AIRLINENAME;

									lSearchParameters = new CSParameterCollection();
									lSearchParameters.Add("@Manufacturer").Value = lAircraftEntriesByAirline[j].MANUFACTURER;
									lSearchParameters.Add("@Airline").Value = lAircraftEntriesAirlineNotNull[i].AIRLINENAME;

									var lAircraftEntriesByModel = Aircraft.ListEntry.FilterBy("AIRLINENAME=@Airline AND MANUFACTURER=@Manufacturer ORDER BY MODEL", lSearchParameters);


									if (lAircraftEntriesByModel.Length > 0)
									{
										mFilterItems.Last().InnerFilterItems.Add(lManufacturerItem);
										for (int k = 0; k < lAircraftEntriesByModel.Length; k++)
										{

											if (mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftEntriesByModel[k].MODEL).Count().Equals(0))
											{
												var lModelItem = new FilterItem(lAircraftEntriesByModel[k].MODEL, "Model");
												lModelItem.Airline = lAircraftEntriesAirlineNotNull[i].AIRLINENAME;
												lModelItem.Manufacturer = lAircraftEntriesByAirline[j].MANUFACTURER;
												mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lModelItem);
											}
										}

									}
								}

							}


						}
					}
				}




			}


			/// <summary>
			/// A null item means the outline is asking about its invisible root, answered from the
			/// top-level list.
			/// </summary>
			public override int GetChildrenCount(NSOutlineView outlineView, NSObject item)
			{
				if (item != null)
				{
					return (item as FilterItem).InnerFilterItems.Count;
				}
				else
				{
					return mFilterItems.Count;
				}
			}

			/// <summary>
			/// Mirrors GetChildrenCount: a null parent indexes the root list, otherwise the
			/// parent's own children.
			/// </summary>
			public override NSObject GetChild(NSOutlineView outlineView, int childIndex, NSObject ofItem)
			{
				if (ofItem == null)
				{
					return mFilterItems[childIndex];
				}
				else
				{
					return (ofItem as FilterItem).InnerFilterItems[childIndex];
				}

			}

			/// <summary>
			/// The column is not consulted, so every column shows the node's Name, converted to
			/// NSString.
			/// </summary>
			public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn forTableColumn, NSObject byItem)
			{

				if (byItem != null)
				{

					FilterItem lFilterPoint = (FilterItem)byItem;
					return (NSString)lFilterPoint.Name;
				}
				else
				{
					return new NSString("");
				}

			}

			/// <summary>
			/// Only nodes that have children can be expanded. Leaves such as model nodes, or an
			/// empty placeholder airline, show no disclosure triangle.
			/// </summary>
			public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
			{
				if (item == null)
				{
					return false;
				}
				else
				{
					return (item as FilterItem).InnerFilterItems.Count > 0;
				}
			}



		}


		/// <summary>
		/// Subclasses NSObject so it can be handed to NSOutlineView as an item. Name is not stored
		/// itself: it reads and writes whichever of the four string fields Type selects, so Type
		/// must be set before Name. The constructor does this. For example, FilterItem("X",
		/// "Model") stores "X" in Model, and any other Type, such as "AllAircraft", goes to
		/// OtherItem.
		/// </summary>
		public class FilterItem : NSObject
		{

			public string Type { set; get; }
			public string Name
			{
				set
				{
					switch (Type)
					{
						case "Manufacturer":
							Manufacturer = value;
							break;

						case "Model":
							Model = value;
							break;

						case "Airline":
							Airline = value;
							break;

						default:
							OtherItem = value;
							break;
					}

				}
				get
				{
					string lReturnValue = string.Empty;
					switch (Type)
					{
						case "Manufacturer":
							lReturnValue = Manufacturer;
							break;

						case "Model":
							lReturnValue = Model;
							break;

						case "Airline":
							lReturnValue = Airline;
							break;

						default:
							lReturnValue = OtherItem;
							break;

					}
					return lReturnValue;
				}
			}

			/// <summary>
			/// The three context fields are also set directly by the builders, so a node carries
			/// the filter values of all its ancestors, and ShouldSelectItem builds its query from
			/// them alone.
			/// </summary>
			public string Manufacturer { set; get; }
			public string Model { set; get; }
			public string Airline { set; get; }
			public string OtherItem { set; get; }

			/// <summary>
			/// Child nodes at the next level of the hierarchy; an empty list makes the node a leaf
			/// in the outline.
			/// </summary>
			public List<FilterItem> InnerFilterItems { set; get; }

			public FilterItem(string pName, string pType)
			{
				Type = pType;
				Name = pName;
				InnerFilterItems = new List<FilterItem>();
			}
		}

		/// <summary>
		/// Turns the selected outline node into a list query. The node's non-empty Manufacturer,
		/// Model and Airline values become parameterized WHERE clauses joined with AND. The result
		/// is stored as FilteredElements and the page is reloaded. Selection is always allowed.
		/// </summary>
		public class OutlineViewDelegate : NSOutlineViewDelegate
		{

			private AircraftListViewController mAircraftListViewController;

			public OutlineViewDelegate(AircraftListViewController pAircraftListViewController)
			{
				mAircraftListViewController = pAircraftListViewController;
			}

			public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
			{
				FilterItem lFilterItem = item as FilterItem;
				var lSearchParameters = new CSParameterCollection();
				var lSearchStatement = string.Empty;

				// Clearing the cache makes FilteredElements fall back to the normal search using
				// the current search text and sort order.
				if (lFilterItem.Type == "AllAircraft")
				{
					mAircraftListViewController.mFilteredElements = null;
					mAircraftListViewController.LoadAircraftList();          //this code segment is to get back all aricfrafts when request all aircraft item is selected in the outline view 
				}
				else
				{
					if (!string.IsNullOrEmpty(lFilterItem.Manufacturer))
					{
						lSearchStatement += "MANUFACTURER=@Manufacturer";
						lSearchParameters.Add("@Manufacturer").Value = lFilterItem.Manufacturer;
					}

					if (!string.IsNullOrEmpty(lFilterItem.Model))
					{
						// IsEmpty decides whether an AND prefix is needed, because every clause
						// before this point also adds a parameter. For example, Manufacturer "Y"
						// with Airline "X" and no Model gives "MANUFACTURER=@Manufacturer AND
						// AIRLINENAME=@Airline".
						lSearchStatement += lSearchParameters.IsEmpty ? "MODEL=@Model" : " AND MODEL=@Model";
						lSearchParameters.Add("@Model").Value = lFilterItem.Model;
					}




					// The placeholder name becomes AIRLINENAME IS NULL. A node with no Airline
					// value at all, such as a manufacturer node in the first hierarchy, adds no
					// airline condition.
					if (lFilterItem.Airline != "[unspecified airline]")
					{
						if (!string.IsNullOrEmpty(lFilterItem.Airline))
						{
							lSearchStatement += lSearchParameters.IsEmpty ? "AIRLINENAME=@Airline" : " AND AIRLINENAME=@Airline";
							lSearchParameters.Add("@Airline").Value = lFilterItem.Airline;
						}
					}
					else
					{
						lSearchStatement += lSearchParameters.IsEmpty ? "AIRLINENAME IS NULL" : " AND AIRLINENAME IS NULL";
					}

					// The result replaces the cache directly, ordered by manufacturer. The search
					// text and sort popup take effect again only after something resets the cache.
					mAircraftListViewController.FilteredElements = Aircraft.ListEntry.FilterBy(lSearchStatement, lSearchParameters, Aircraft.OrderVariation.Manufacturer);
					mAircraftListViewController.LoadAircraftList();
				}

				return true;
			}
		}




		/// <summary>
		/// The index of each title becomes its popup item's tag and is cast to Aircraft.Action when
		/// Go is pressed, so reordering changes the action sent. Index 0 ("--") means no action was
		/// chosen.
		/// </summary>
		private string[] mActionsTitles = { "--", "Delete Selected Aircraft", "Assign Aircraft Type", "Assign Airline", "Add Registration Prefix", "Remove Registration Prefix", "Capitalize Registrations" };
		private NSView mMainView;

		private ApplicationData mApplicationData;

		private string mAircraftListFileName = "";
		/// <summary>
		/// Holds the id from the last page link that carried AIRCRAFTID; deleteDidEnd deletes this
		/// id.
		/// </summary>
		private int mCurrentAircraftId = 0;
		/// <summary>
		/// True while a selection receiver is set; it changes the generated HTML and makes
		/// EditSingleRecord remember the list window.
		/// </summary>
		private bool mInSelectMode = false;

		private IAircraftSelectedReceiver mAircraftSelectedReceiver;
		/// <summary>
		/// The ids checked in the page. It is created in InitViewControls and passed as an array to
		/// the bulk action view.
		/// </summary>
		private List<int> mListOfSelectedAircraft;

		private AircraftActionViewController mAircraftActionViewController;
		private ProgressWindowController mProgressWindowController;
		private HelpWindowController mHelpWindowController;

		private string mSearchString;
		/// <summary>
		/// The cached query result; null means stale, and the next FilteredElements read
		/// re-queries.
		/// </summary>
		private Aircraft.ListEntry[] mFilteredElements;
		private AircraftWindowController mAircraftWindowController;

		private FlightsViewController mFlightsViewController;

		private AircraftListPolicyDelegate mAircraftListPolicyDelegate;

		private AircraftFilterType mAircraftFilterType;
		private AircraftFilterDataSource mAircraftFilterDataSource;

		private OutlineViewDelegate mOutlineViewDelegate;

		
		// Called when created from unmanaged code
		public AircraftListViewController (IntPtr handle) : base (handle)
		{
			this.Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AircraftListViewController (NSCoder coder) : base (coder)
		{
			this.Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public AircraftListViewController () : base ("AircraftListView", NSBundle.MainBundle)
		{
			this.Initialize ();
		}

		
		/// <summary>
		/// Its window is the parent of the delete confirmation sheet, so it must be set before a
		/// DELETE link can be handled.
		/// </summary>
		public NSView MainView {
			set {
				this.mMainView = value;
			}
			get {
				return this.mMainView;
			}
		}

		/// <summary>
		/// Write-only: a non-null receiver turns on select mode, null turns it off. The page
		/// reflects the change at the next LoadAircraftList.
		/// </summary>
		public IAircraftSelectedReceiver AircraftSelectedReceiver {
			set {
				this.mAircraftSelectedReceiver = value;
				mInSelectMode = mAircraftSelectedReceiver == null ? false : true;	
			}
		}
		#region Constructors
		
		// Shared initialization code
		void Initialize ()
		{
		}

		
		/// <summary>
		/// Hides the base View with a typed accessor; the cast assumes the XIB's view is an
		/// AircraftListView.
		/// </summary>
		public new AircraftListView View {
			get {
				return (AircraftListView)base.View;
			}
		}

		#endregion

		/// <summary>
		/// Null is stored as an empty string, and any change drops the cached results so the next
		/// read searches again.
		/// </summary>
		private string SearchString {
			set {
				mSearchString = value != null ? value : string.Empty;
				mFilteredElements = null;
			}
		}

		/// <summary>
		/// The query runs lazily. The popup's selected index is cast to Aircraft.OrderVariation, so
		/// the sort popup items must stay in the enum's order; for example, index 2 maps to the
		/// enum value 2.
		/// </summary>
		private Aircraft.ListEntry[] FilteredElements {
			get	{
				if (mFilteredElements == null)
				{
					mFilteredElements = Aircraft.ListEntry.Search(mSearchString ?? string.Empty, (Aircraft.OrderVariation)puOrder.IndexOfSelectedItem);
				}
				return mFilteredElements;
			}
			set {
				mFilteredElements = value;
			}
		}


		#region Override methods 
		//strongly typed view accessor
			
		public override void AwakeFromNib ()
		{
			// Setup runs behind a progress sheet on the main window. The order matters: the policy
			// delegate is attached before the first page load so links work, and InitViewControls
			// restores the sort popup that FilteredElements reads before LoadAircraftList runs.
			mAircraftListFileName = "aircraftListPage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			mProgressWindowController = new ProgressWindowController();
			NSApplication.SharedApplication.BeginSheet (mProgressWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
			
			SetFrameBounds ();

			InitPolicyDelegate ();

			InitViewControls ();

			LoadAircraftList ();
			
			NSApplication.SharedApplication.EndSheet (mProgressWindowController.Window);
			mProgressWindowController.Window.OrderOut (this);
			
		}
		
		
		#endregion
		
		private void SetFrameBounds ()
		{
			// The list view fills the shared main view it is placed in.
			this.View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}
		
		/// <summary>
		/// Connects delegates, popups, buttons and the filter outline. Apart from the data source
		/// built for the outline, nothing here queries aircraft; the handlers act later, on user
		/// input.
		/// </summary>
		private void InitViewControls() {
			searchField.Delegate = new SearchDelegate(this);
			
			mHeaderImage.Image = ResourceHelper.AircraftListHeader;
			
            // load sorting options
			puOrder.SelectItem(Setting.DefaultSortVariation["AIRCRAFT"]);
			// A new sort choice is saved as the aircraft default, the cache is dropped and the
			// page regenerated in the new order.
			puOrder.Activated += delegate(object sender, EventArgs e) {
				NSPopUpButton puSender = (NSPopUpButton)sender;
				Setting.DefaultSortVariation["AIRCRAFT"] = puSender.IndexOfSelectedItem;
				mFilteredElements = null;
				LoadAircraftList();
	        };

            // prepare actions popup
			mPbActionForSelected.RemoveAllItems();
			// Each item's tag equals its index, so SelectedTag maps back to a position in
			// mActionsTitles.
			for (int i = 0; i < mActionsTitles.Length; i++) {
				mPbActionForSelected.AddItem(mActionsTitles[i]);
				mPbActionForSelected.ItemAtIndex(i).Tag = i;
			}

			// Tag 0 is the "--" item and only shows a prompt. Any other tag replaces the list view
			// with the bulk action view, which receives the action and an array copy of the
			// selected ids.
			mActionGoButton.Activated += delegate(object e, EventArgs s) {
				if (mPbActionForSelected.SelectedTag != 0)
				{
     				NSApplication.SharedApplication.BeginSheet (mProgressWindowController.Window, View.Window);

					View.RemoveFromSuperview ();
					mAircraftActionViewController = new AircraftActionViewController ();
					mAircraftActionViewController.SelectedAction = (Aircraft.Action)mPbActionForSelected.SelectedTag;
					mAircraftActionViewController.ArrayOfSelectedAircraft = mListOfSelectedAircraft.ToArray ();
					AppDelegate.SharedDelegate.MainView.AddSubview (mAircraftActionViewController.View);
					
					NSApplication.SharedApplication.EndSheet (mProgressWindowController.Window);
					mProgressWindowController.Window.OrderOut (this);
				}
				else
				{
					var alert = new NSAlert ()
					{
						MessageText = string.Empty,
						InformativeText = "Please choose an action"
					};
					alert.AddButton ("OK");
					alert.AlertStyle = NSAlertStyle.Informational; 
               		alert.BeginSheet (AppDelegate.SharedDelegate.MWindowController.Window);
				}
            };
			
			// Created here, after the Go handler is attached; the CHECK actions and the Go button
			// both rely on it existing.
			mListOfSelectedAircraft = new List<int> ();

			// The outline starts in the airline-first hierarchy, and its tree is built
			// synchronously here.
			mAircraftFilterType = AircraftFilterType.AirlineManufacturerModel;
			mAircraftFilterDataSource = new AircraftFilterDataSource(this);
			mAircraftFilterOutline.DataSource = mAircraftFilterDataSource;
			mOutlineViewDelegate = new OutlineViewDelegate(this);
			mAircraftFilterOutline.Delegate = mOutlineViewDelegate;


			// Changing the hierarchy rebuilds the whole tree behind the progress sheet and
			// attaches the new data source to the outline.
			mAircraftFilterTypeSelector.Activated += delegate(object e, EventArgs s) {
				NSApplication.SharedApplication.BeginSheet (mProgressWindowController.Window, View.Window);

				mAircraftFilterType = (AircraftFilterType)mAircraftFilterTypeSelector.IndexOfSelectedItem;
				mAircraftFilterDataSource = new AircraftFilterDataSource(this);
				mAircraftFilterOutline.DataSource = mAircraftFilterDataSource;

				NSApplication.SharedApplication.EndSheet (mProgressWindowController.Window);
				mProgressWindowController.Window.OrderOut (this);
            };



			// hide / show help button based on help content existence
			mHelpButton.Hidden = TextConstants.HELP_AIRCRAFTLIST_HTML == string.Empty;
	        // Opens the help text in its own centered modal session.
	        mHelpButton.Activated += delegate(object e, EventArgs s) {
				mHelpWindowController = new HelpWindowController ();
				mHelpWindowController.HelpCaption = "Aircraft List";
				mHelpWindowController.HelpText = TextConstants.HELP_AIRCRAFTLIST_HTML;
				mHelpWindowController.Window.Center ();
				WindowHelper.RunModalSessionForWindow (mHelpWindowController.Window);
            };

		}
		
		private void InitPolicyDelegate ()
		{
			mAircraftListPolicyDelegate = new AircraftListViewController.AircraftListPolicyDelegate (this);	
			// From here on, every navigation in the list's web view passes through the policy
			// delegate.
			wvAircraftList.PolicyDelegate = (WebPolicyDelegate)mAircraftListPolicyDelegate;
		}
		
		/// <summary>
		/// Renders FilteredElements, running the query if the cache is empty, into HTML and writes
		/// it to a fixed file in the temporary folder. It then points the web view at that file, so
		/// each call overwrites the previous page. If building the request throws, null is passed
		/// on to LoadRequest.
		/// </summary>
		private void LoadAircraftList ()
		{
			string lAircraftList = AircraftListGenerator.GetAircraftList(FilteredElements, this.mInSelectMode);
			WriteHtmlContent(HtmlGenerator.WrapBaseHtmlContent (lAircraftList));
			NSUrlRequest lUrlRequest = null;
			try {
				lUrlRequest = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mAircraftListFileName));
			} catch (Exception) {
				lUrlRequest = null;
			}
			wvAircraftList.MainFrame.LoadRequest (lUrlRequest);
		}
		
		private void WriteHtmlContent (string pContent)
		{
			// Overwrites the file each time, encoded as UTF-8.
			System.IO.File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mAircraftListFileName, pContent, Encoding.UTF8);
		}

		/// <summary>
		/// An id of 0 opens the editor for a new aircraft, as the title shows. The controller
		/// registers itself as the update receiver, so a saved change triggers AircraftUpdated and
		/// a reload. In select mode the list's window is pushed onto the shared ModalWindows stack
		/// before the editor's modal session starts.
		/// </summary>
		private void EditSingleRecord (int pId)
		{
			mAircraftWindowController = new AircraftWindowController ();
			mAircraftWindowController.AircraftId = pId;
			mAircraftWindowController.AircraftUpdatedReceiver = this;
			mAircraftWindowController.Window.Title = pId == 0 ? "Add new aircraft" : "Edit aircraft";
			mAircraftWindowController.Window.Center ();
			mAircraftWindowController.Window.MakeKeyAndOrderFront(this);
			
			if (mInSelectMode) {
				AppDelegate.SharedDelegate.ModalWindows.Push (this.View.Window);
			}
			WindowHelper.RunModalSessionForWindow (mAircraftWindowController.Window);
		}
		
		private void ShowFlights () {
			mFlightsViewController = new FlightsViewController ();
			// The new flights view reloads its logbook with the filter the SEELIST handler
			// installed just before this call.
			mFlightsViewController.IsReloadLogbook = true;
			mFlightsViewController.MainView = AppDelegate.SharedDelegate.MainView;
			AppDelegate.SharedDelegate.MainView.AddSubview(mFlightsViewController.View);
			mFlightsViewController.ReloadLogbook ();
			
		}
		
		/// <summary>
		/// The sheet's callback is deleteDidEnd, selected by name, with a zero context pointer.
		/// Button order matters: the first button added is the one deleteDidEnd treats as
		/// confirmation.
		/// </summary>
		public void ShowAlertNotification (string pMessage, string pButton1, string pButton2, int pID) {
			NSAlert alert = new NSAlert () {
				MessageText = pMessage,
			};
			alert.AddButton (pButton1);
			alert.AddButton (pButton2);
			alert.AlertStyle = NSAlertStyle.Informational;
			string selectorString = "deleteDidEnd:returnCode:contextInfo:";
			alert.BeginSheet (mMainView.Window, this, new Selector (selectorString), IntPtr.Zero);
		}
				
		/// <summary>
		/// The export registers the method under the selector named in ShowAlertNotification, so
		/// AppKit can call it when the sheet ends.
		/// </summary>
		[Export("deleteDidEnd:returnCode:contextInfo:")]
		public void deleteDidEnd (NSAlert alert, int returnCode, NSObject contextInfo)
		{
			// 1000 is the AppKit return code for the first button, here "Delete". A non-empty
			// message from DeleteAircraftWithId signals that deletion failed; it is shown after a
			// 500 ms wait on a pool thread, back on the main thread. The list is reloaded in both
			// cases.
			if (returnCode == 1000) {
				string deleteAircraftMessage = Aircraft.DeleteAircraftWithId(mCurrentAircraftId);
				if (!string.IsNullOrEmpty(deleteAircraftMessage)){
					ThreadPool.QueueUserWorkItem(delegate {
						Thread.Sleep(500);
						InvokeOnMainThread(delegate {
							var lAlert = new NSAlert(){MessageText = "Sorry, but I could not delete this aircraft ... ", InformativeText = deleteAircraftMessage};
							lAlert.BeginSheet(View.Window);
						});
					});
				}				
				
				mFilteredElements = null;
				LoadAircraftList ();
			}
		}
		
		[Action ("AddNewAircraftButtonClicked:")]
		void AddNewAircraftButtonClicked (NSObject sender) {
			// The editor is opened from the main thread after a 100 ms wait on a pool thread,
			// rather than directly inside the button action.
			ThreadPool.QueueUserWorkItem(delegate {
				Thread.Sleep(100);
				InvokeOnMainThread(delegate {
					EditSingleRecord(0);
				});
			});
		}

		#region IAircraftUpdatedReceiver implementation

		/// <summary>
		/// The id is not used; any update drops the cache and regenerates the whole page.
		/// </summary>
		public void AircraftUpdated (int pAircraftId)
		{
			mFilteredElements = null;
			LoadAircraftList ();
		}
		#endregion

		/// <summary>
		/// Outlets are filled from the XIB connections when the view loads.
		/// </summary>
		[Outlet ("mHelpButton")]
		NSButton mHelpButton { get; set; }

		[Outlet]
		NSSearchField searchField { get; set; }

		[Outlet]
		NSImageView mHeaderImage { get; set; }

		[Outlet]
		WebView wvAircraftList { get; set; }

		[Outlet]
		NSPopUpButton puOrder { get; set; }

		[Outlet]
		NSPopUpButton mPbActionForSelected { get; set; }

        [Outlet ("mActionGoButton")]
		NSButton mActionGoButton { get; set; }

		[Outlet]
		NSOutlineView mAircraftFilterOutline { get; set; }

		[Outlet]
		NSPopUpButton mAircraftFilterTypeSelector { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and clears it. The null checks make a repeated
		/// call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mHelpButton != null) {
				mHelpButton.Dispose ();
				mHelpButton = null;
			}

			if (searchField != null) {
				searchField.Dispose ();
				searchField = null;
			}

			if (mHeaderImage != null) {
				mHeaderImage.Dispose ();
				mHeaderImage = null;
			}

			if (wvAircraftList != null) {
				wvAircraftList.Dispose ();
				wvAircraftList = null;
			}

			if (puOrder != null) {
				puOrder.Dispose ();
				puOrder = null;
			}

			if (mPbActionForSelected != null) {
				mPbActionForSelected.Dispose ();
				mPbActionForSelected = null;
			}

			if (mActionGoButton != null) {
				mActionGoButton.Dispose ();
				mActionGoButton = null;
			}

			if (mAircraftFilterOutline != null) {
				mAircraftFilterOutline.Dispose ();
				mAircraftFilterOutline = null;
			}

			if (mAircraftFilterTypeSelector != null) {
				mAircraftFilterTypeSelector.Dispose ();
				mAircraftFilterTypeSelector = null;
			}
		}

	}
}
