/*
 * Drives a web page that applies one bulk action to a set of aircraft IDs. The caller sets
 * SelectedAction and ArrayOfSelectedAircraft, Show loads the page, and AircraftActionView_Loaded
 * renders the first step for that action through AircraftActionGenerator. Later steps arrive as
 * ProcessRequest calls keyed by ACTION; they store the user's choices (type, airline, prefix,
 * update flags) in fields and re-render the page. A final ACTION queues the data update on the
 * thread pool and replaces the page with a finish message. The aircraft type comes back from a
 * modal type list through IAircraftTypeSelectedReceiver.
 */
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Ralrevia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Vici.CoolStorage;
namespace Dallatix
{
	public class AircraftActionView : BaseWebView, IAircraftTypeSelectedReceiver
	{
		/// <summary>
		/// Chooses which first page LoadAircraftAction builds; if it matches no case, an empty
		/// string is inserted.
		/// </summary>
		private Dallatix.Core.DataModels.Aircraft.Action mSelectedAction;
		/// <summary>
		/// IDs every action works on. It must be set before the view loads, because every step
		/// reads it without a null check.
		/// </summary>
		private int[] mArrayOfSelectedAircraft;
		/// <summary>
		/// Built only for the Delete action: ID to whether Aircraft.CanDelete returned no error
		/// message.
		/// </summary>
		private Dictionary<int, bool> mAircraftDeleteDictionary;
		/// <summary>
		/// Set by AircraftTypeSelected; ASSIGNAIRCRAFTTYPE and CONTINUEASSIGNAIRCRAFTTYPE rely on
		/// it having been set first.
		/// </summary>
		private AircraftType mSelectedAircraftType;
		private bool mUpdateCharacteristics = true;
		private string mAircraftPrefix = string.Empty;
		private bool mUpdateAirlines = true;
		private string mSelectedAirline;
		/// <summary>
		/// Field name to the state the user currently wants. It starts with only the fields whose
		/// initial setting is non-empty.
		/// </summary>
		private Dictionary<string, bool> mCharacteristicSettings;
		/// <summary>
		/// Only the fields whose wanted state differs from the initial setting; this is what
		/// ManageCharacteristics writes.
		/// </summary>
		private Dictionary<string, bool> mCharacteristicToChange;
		/// <summary>
		/// Counters refreshed by PopulateCharacteristicSettings; ContinueManageCharacteristic uses
		/// them to decide whether anything changed.
		/// </summary>
		private int mNbCharacteristicToAdd;
		private int mNbCharacteristicToRemove;
		public override string Url
		{
			get
			{
				return AssetHelper.AircraftActionViewUrl;
			}
		}
		public override string Path
		{
			get
			{
				return AssetHelper.AircraftActionViewPath;
			}
		}
		public Dallatix.Core.DataModels.Aircraft.Action SelectedAction
		{
			set
			{
				this.mSelectedAction = value;
			}
		}
		public int[] ArrayOfSelectedAircraft
		{
			set
			{
				this.mArrayOfSelectedAircraft = value;
			}
		}
		public override void Show(bool pIsLoadOnly)
		{
            // The load script is called before base.Show, so it is queued before the view is
            // shown.
            CallJS("aircraftActionView_LoadAircraftActionView", new object[0], false);
            base.Show(pIsLoadOnly);
		}
		public AircraftActionView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
		{
		}
		public void AircraftActionView_Loaded()
		{
			this.LoadAircraftAction();
		}
		/// <summary>
		/// Builds the first HTML step for mSelectedAction and pushes it into the page. Delete and
		/// ManageCharacteristics first prepare their per-aircraft state, which their page
		/// generators or later steps need.
		/// </summary>
		public void LoadAircraftAction()
		{
			string str = string.Empty;
			switch (this.mSelectedAction)
			{
			case Dallatix.Core.DataModels.Aircraft.Action.Delete:
				this.FormAircraftDeleteDictionary();
				str = AircraftActionGenerator.GetActionDeletePage(this.mAircraftDeleteDictionary);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.AssignAircraftType:
				str = AircraftActionGenerator.GetActionAssignAircraftTypePage(this.mArrayOfSelectedAircraft);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.ManageCharacteristics:
				this.InitManageCharacteristics();
				str = AircraftActionGenerator.GetActionManageCharacteristicsPage(this.mArrayOfSelectedAircraft);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.AssignAirline:
				str = AircraftActionGenerator.GetActionAssignAirlinePage(this.mArrayOfSelectedAircraft);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.AddRegistrationPrefix:
				str = AircraftActionGenerator.GetActionAddRegistrationPrefixPage(this.mArrayOfSelectedAircraft);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.RemoveRegistrationPrefix:
				str = AircraftActionGenerator.GetActionRemoveRegistrationPrefixPage(this.mArrayOfSelectedAircraft);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.CapitalizeRegistrations:
				str = AircraftActionGenerator.GetActionCapitalizeRegistrationsPage(this.mArrayOfSelectedAircraft);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.MakeInactive:
				str = AircraftActionGenerator.GetActionMakeInactivePage(this.mArrayOfSelectedAircraft);
				break;
			case Dallatix.Core.DataModels.Aircraft.Action.MakeActive:
				str = AircraftActionGenerator.GetActionMakeActivePage(this.mArrayOfSelectedAircraft);
				break;
			}
            CallJS("aircraftActionView_InsertActionPage", new object[]
			{
				str
            }, false);
		}
		/// <summary>
		/// Rebuilt on each load. For IDs [5, 7] where CanDelete(7) returns a message, the result is
		/// {5: true, 7: false}. A repeated ID would make Dictionary.Add throw.
		/// </summary>
		private void FormAircraftDeleteDictionary()
		{
			this.mAircraftDeleteDictionary = new Dictionary<int, bool>();
			int[] arrayOfSelectedAircraft = this.mArrayOfSelectedAircraft;
			for (int i = 0; i < arrayOfSelectedAircraft.Length; i++)
			{
				int num = arrayOfSelectedAircraft[i];
				string pErrorMsg = Dallatix.Core.DataModels.Aircraft.CanDelete(num);
				this.mAircraftDeleteDictionary.Add(num, string.IsNullOrEmpty(pErrorMsg));
			}
		}
		/// <summary>
		/// Routes a page request by its ACTION value; a request with no entries is ignored. A
		/// non-empty request without an ACTION key throws KeyNotFoundException, and an unknown
		/// ACTION does nothing. The CONTINUE cases re-render a confirmation page, and the matching
		/// final cases run the update.
		/// </summary>
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
		    if (pActionType.Count == 0) return;

		    var str = string.Empty;
		    switch (pActionType["ACTION"])
		    {
		        case "RETURNTOLIST":
		            this.ReturnToList();
		            break;
		        case "DELETE":
		            this.DeleteSelectedAircraft();
		            break;
		        case "SELECTAIRCRAFTTYPE":
		            this.ShowSelectAircraftTypeView();
		            break;
		        case "UPDATECHARACTERISTICS":
		            // Any casing of "true" gives true, so "True" becomes "TRUE" and matches; any
		            // other value, such as "yes", gives false.
		            this.mUpdateCharacteristics = pActionType["VALUE"].ToUpperInvariant().Equals("TRUE");
		            break;
		        case "CONTINUEASSIGNAIRCRAFTTYPE":
		            // Nothing happens until a type has been chosen through the modal list.
		            if (this.mSelectedAircraftType != null)
		            {
		                str = AircraftActionGenerator.GetActionAssignAircraftTypePage(this.mArrayOfSelectedAircraft, this.mSelectedAircraftType.ID,
		                    this.mUpdateCharacteristics);
		                this.CallJS("aircraftActionView_InsertActionPage", new object[]
		                {
		                    str
                        }, false);
					}
		            break;
		        case "ASSIGNAIRCRAFTTYPE":
		            this.AssignAircraftType();
		            break;
		        case "UPDATEAIRLINES":
		            this.mUpdateAirlines = pActionType["VALUE"].ToUpperInvariant().Equals("TRUE");
		            break;
		        case "CONTINUEASSIGNAIRLINE":
		            // The airline value arrives URL-escaped, so "A%20B" is stored as "A B". The
		            // prefix cases below store VALUE unescaped.
		            this.mSelectedAirline = Uri.UnescapeDataString(pActionType["VALUE"]);
		            str = AircraftActionGenerator.GetActionAssignAirlinePage(this.mArrayOfSelectedAircraft, this.mSelectedAirline, this.mUpdateAirlines);
		            this.CallJS("aircraftActionView_InsertActionPage", new object[]
                    {
                    str
                    }, false);
		            break;
		        case "ASSIGNAIRLINES":
		            this.AssignAirlines();
		            break;
		        case "CONTINUEADDPREFIX":
		            // An empty prefix leaves the page and the stored prefix unchanged.
		            if (!pActionType["VALUE"].Equals(string.Empty))
		            {
		                this.mAircraftPrefix = pActionType["VALUE"];
		                str = AircraftActionGenerator.GetActionAddRegistrationPrefixPage(this.mArrayOfSelectedAircraft, this.mAircraftPrefix);
		                this.CallJS("aircraftActionView_InsertActionPage", new object[]
		                {
		                    str
                        }, false);
					}
		            break;
		        case "ADDREGISTRATIONPREFIX":
		            this.AddRegistrationPrefix();
		            break;
		        case "CONTINUEREMOVEPREFIX":
		            if (!pActionType["VALUE"].Equals(string.Empty))
		            {
		                this.mAircraftPrefix = pActionType["VALUE"];
		                str = AircraftActionGenerator.GetActionRemoveRegistrationPrefixPage(this.mArrayOfSelectedAircraft, this.mAircraftPrefix);
		                this.CallJS("aircraftActionView_InsertActionPage", new object[]
		                {
		                    str
                        }, false);
					}
		            break;
		        case "REMOVEREGISTRATIONPREFIX":
		            this.RemoveRegistrationPrefix();
		            break;
		        case "CAPITALIZE":
		            this.CapitalizeRegistration();
		            break;
		        case "MANAGECHARACTERISTIC":
		            this.ManageCharacteristics();
		            break;
		        case "CONTINUEMANAGECHARACTERISTIC":
		            this.ContinueManageCharacteristic();
		            break;
		        case "MAKEINACTIVE":
		            this.MakeInactive();
		            break;
		        case "MAKEACTIVE":
		            this.MakeActive();
		            break;
		    }
		}
		private void ReturnToList()
		{
			AircraftListView aircraftListView = new AircraftListView(base.CurrentWebForm, false);
			aircraftListView.ShowInMainView();
		}
		/// <summary>
		/// Like the other final actions, it shows the indicator, then does the data work on a
		/// thread-pool thread and posts the finish page from that thread. The lambda reads the
		/// fields when it runs, not when it is queued.
		/// </summary>
		private void DeleteSelectedAircraft()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.DeleteAircraftByIdArray(mArrayOfSelectedAircraft);
				DisableActivityIndicator(true);
				ShowFinishScreen("The selected aircraft have been successfully deleted from your logbook.");
			}));
		}
		private void AssignAircraftType()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.AssignAircraftTypeByIdArray(mArrayOfSelectedAircraft, mSelectedAircraftType.ID, mUpdateCharacteristics);
				DisableActivityIndicator(true);
				ShowFinishScreen("The selected aircraft record has been updated.");
			}));
		}
		private void AssignAirlines()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.AssignAirlineByIdArray(mArrayOfSelectedAircraft, mSelectedAirline, mUpdateAirlines);
				DisableActivityIndicator(true);
				ShowFinishScreen("The selected aircraft record has been updated.");
			}));
		}
		private void AddRegistrationPrefix()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.AddRegistrationPrefixByIdArray(mArrayOfSelectedAircraft, mAircraftPrefix);
				DisableActivityIndicator(true);
				ShowFinishScreen("The selected aircraft record has been updated.");
			}));
		}
		private void RemoveRegistrationPrefix()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.RemoveRegistrationPrefixByIdArray(mArrayOfSelectedAircraft, mAircraftPrefix);
				DisableActivityIndicator(true);
				ShowFinishScreen("The selected aircraft record has been updated.");
			}));
		}
		private void CapitalizeRegistration()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.CapitalizeRegistrationByIdArray(mArrayOfSelectedAircraft);
				DisableActivityIndicator(true);
				ShowFinishScreen("The selected aircraft record has been updated.");
			}));
		}
		/// <summary>
		/// Opens the type list as a modal and registers this view as its receiver, so the choice
		/// returns through AircraftTypeSelected.
		/// </summary>
		private void ShowSelectAircraftTypeView()
		{
			AircraftTypeListView aircraftTypeListView = new AircraftTypeListView(base.CurrentWebForm, true)
			{
				AircraftTypeSelectedReceiver = this
			};
			((BaseWebView)aircraftTypeListView).ShowModal("Select aircraft type", 900, 510);
		}
		/// <summary>
		/// Runs at load time for the characteristics action. ResetInitialCharacteristicSetting is
		/// called before any GetInitialCharacteristicSetting lookup. A field whose initial setting
		/// is "1" starts as true, any other non-empty value starts as false, and an empty result
		/// leaves the field out.
		/// </summary>
		private void InitManageCharacteristics()
		{
			this.mCharacteristicSettings = new Dictionary<string, bool>();
			this.mCharacteristicToChange = new Dictionary<string, bool>();
			Dallatix.Core.DataModels.Aircraft.ResetInitialCharacteristicSetting();
			using (List<string>.Enumerator enumerator = AircraftCharacteristicConfiguration.Instance.FieldNameFlatList.ToList().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					string initialCharacteristicSetting = Dallatix.Core.DataModels.Aircraft.GetInitialCharacteristicSetting(current, this.mArrayOfSelectedAircraft);
					if (initialCharacteristicSetting != string.Empty)
					{
						this.mCharacteristicSettings.Add(current, initialCharacteristicSetting == "1");
					}
				}
			}
		}
		/// <summary>
		/// Shows the confirmation page only if at least one aircraft is selected and at least one
		/// field would be added or removed; otherwise it shows a message and stays on the current
		/// page.
		/// </summary>
		private void ContinueManageCharacteristic()
		{
			this.PopulateCharacteristicSettings();
			if (this.mArrayOfSelectedAircraft.Length != 0 && (this.mNbCharacteristicToAdd > 0 || this.mNbCharacteristicToRemove > 0))
			{
				string actionManageCharacteristicsPage = AircraftActionGenerator.GetActionManageCharacteristicsPage(this.mArrayOfSelectedAircraft, this.mCharacteristicSettings);
                this.CallJS("aircraftActionView_InsertActionPage", new object[]
				{
					actionManageCharacteristicsPage
				}, false);
			}
			else
			{
				base.ShowMessage("Dallatix", "You haven't specified any changes for characteristics of the selected aircraft.");
			}
		}
		/// <summary>
		/// Compares each tracked field's wanted state with its initial setting. Wanted true with an
		/// initial value other than "1" counts as an add; wanted false with a value other than "0"
		/// counts as a remove. For example, true with "0" gives one add.
		/// </summary>
		private void PopulateCharacteristicSettings()
		{
			this.mNbCharacteristicToAdd = 0;
			this.mNbCharacteristicToRemove = 0;
			using (List<string>.Enumerator enumerator = AircraftCharacteristicConfiguration.Instance.FieldNameFlatList.ToList().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					string initialCharacteristicSetting = Dallatix.Core.DataModels.Aircraft.GetInitialCharacteristicSetting(current, this.mArrayOfSelectedAircraft);
					// Fields never shown or clicked are not in the dictionary and are not counted.
					if (this.mCharacteristicSettings.ContainsKey(current))
					{
						if (this.mCharacteristicSettings[current] && initialCharacteristicSetting != "1")
						{
							this.mNbCharacteristicToAdd++;
						}
						else if (!this.mCharacteristicSettings[current] && initialCharacteristicSetting != "0")
						{
							this.mNbCharacteristicToRemove++;
						}
					}
				}
			}
		}
		private void ManageCharacteristics()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				// Only the changed fields in mCharacteristicToChange are written, not the full
				// mCharacteristicSettings.
				Dallatix.Core.DataModels.Aircraft.UpdateAircraftCharacteristics(mArrayOfSelectedAircraft, mCharacteristicToChange);
				DisableActivityIndicator(true);
				ShowFinishScreen("Characteristics of the selected aircraft have been successfully updated.");
			}));
		}
		private void MakeInactive()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.MakeInactive(this.mArrayOfSelectedAircraft);
				this.DisableActivityIndicator(true);
				// For 3 selected aircraft this reads "The selected aircraft records have been
				// updated."; for exactly 1 it uses "aircraft record has".
				this.ShowFinishScreen(string.Format("The selected {0} been updated.", (this.mArrayOfSelectedAircraft.Length > 1) ? "aircraft records have" : "aircraft record has"));
			}));
		}
		private void MakeActive()
		{
			base.ShowActivityIndicator("Please wait ...");
			ThreadPool.QueueUserWorkItem(new WaitCallback((object v) => {
				Dallatix.Core.DataModels.Aircraft.MakeActive(this.mArrayOfSelectedAircraft);
				this.DisableActivityIndicator(true);
				this.ShowFinishScreen(string.Format("The selected {0} been updated.", (this.mArrayOfSelectedAircraft.Length > 1) ? "aircraft records have" : "aircraft record has"));
			}));
		}
		/// <summary>
		/// Replaces the page with the message and a link whose query carries ACTION=RETURNTOLIST,
		/// which is the ProcessRequest case that goes back to the list.
		/// </summary>
		private void ShowFinishScreen(string pMessage)
		{
			string str = "<p>" + pMessage + "</p><br/>";
			str += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            CallJS("aircraftActionView_InsertActionPage", new object[]
			{
				str
			}, false);
		}
		/// <summary>
		/// The field name comes from the first form parameter, upper-cased and trimmed, so " abc "
		/// becomes "ABC"; it must match the keys used in the settings dictionaries.
		/// </summary>
		public void ManageCharacteristic_AddClicked()
		{
			string fieldName = base.CurrentWebForm.ParametersHolderArray[0].ToString().ToUpperInvariant().Trim();
			this.ChangeCharacteristic(fieldName, AircraftActionView.ChangeAction.Add);
		}
		public void ManageCharacteristic_RemoveClicked()
		{
			string fieldName = base.CurrentWebForm.ParametersHolderArray[0].ToString().ToUpperInvariant().Trim();
			this.ChangeCharacteristic(fieldName, AircraftActionView.ChangeAction.Remove);
		}
		/// <summary>
		/// Does nothing until InitManageCharacteristics has created both dictionaries. It records
		/// the wanted state, then keeps mCharacteristicToChange limited to real changes: if the
		/// wanted state equals the initial setting, the entry is dropped, so clicking Add and then
		/// Remove on an initially "0" field leaves no pending change.
		/// </summary>
		private void ChangeCharacteristic(string pFieldName, AircraftActionView.ChangeAction pAction)
		{
			bool flag = pAction == AircraftActionView.ChangeAction.Add;
			if (this.mCharacteristicSettings != null && this.mCharacteristicToChange != null)
			{
				this.mCharacteristicSettings[pFieldName] = flag;
				if (this.mCharacteristicSettings.ContainsKey(pFieldName))
				{
					if (Dallatix.Core.DataModels.Aircraft.GetInitialCharacteristicSetting(pFieldName, this.mArrayOfSelectedAircraft) == (flag ? "1" : "0"))
					{
						this.mCharacteristicToChange.Remove(pFieldName);
						return;
					}
					this.mCharacteristicToChange[pFieldName] = flag;
					return;
				}
				else
				{
					this.mCharacteristicToChange.Add(pFieldName, flag);
				}
			}
		}
		/// <summary>
		/// IDs of zero or less are ignored. A master type is converted to an AircraftType and saved
		/// before its ID is used; a regular type is read directly. The page is then rebuilt with
		/// the chosen type's ID.
		/// </summary>
		public void AircraftTypeSelected(int pAircraftTypeId, bool pIsMasterType)
		{
			if (pAircraftTypeId > 0)
			{
				if (pIsMasterType)
				{
                    MasterAircraftType masterType = CSObject<MasterAircraftType, int>.ReadSafe(pAircraftTypeId);
					this.mSelectedAircraftType = masterType.ToAircraftType();
					this.mSelectedAircraftType.Save();
				}
				else
				{
					this.mSelectedAircraftType = CSObject<AircraftType, int>.ReadSafe(pAircraftTypeId);
				}
				string actionAssignAircraftTypePage = AircraftActionGenerator.GetActionAssignAircraftTypePage(this.mArrayOfSelectedAircraft, this.mSelectedAircraftType.ID);
				this.CallJS("aircraftActionView_InsertActionPage", new object[]
				{
					actionAssignAircraftTypePage
				}, false);
			}
		}
		private int lastAircraftTypeSelectedTag;

		/// <summary>
		/// Stores the tag given by the caller in lastAircraftTypeSelectedTag.
		/// </summary>
		public void SetAircraftTypeSelectedTag(int pTag)
		{
			this.lastAircraftTypeSelectedTag = pTag;
		}
		/// <summary>
		/// Tells ChangeCharacteristic whether a click sets the field's wanted state to true (Add)
		/// or false (Remove).
		/// </summary>
		private enum ChangeAction
		{
			Add,
			Remove
		}
	}
}
