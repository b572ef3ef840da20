/*
 * Shows a page for one bulk action on people: delete, make inactive or make active. The caller
 * sets SelectedAction and ArrayOfSelectedPeople before the page loads. Show loads the page and
 * PeopleActionView_Loaded renders the action-specific content in the background. ProcessRequest
 * then runs the confirmed action or returns to the people list. Each action runs on a thread-pool
 * thread and ends by replacing the page with a finish message and a link back to the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dallatix.Core.DataModels;
using Dallatix.Core;

namespace Dallatix
{
	public class PeopleActionView : BaseWebView
	{
		#region Private Data

		private Person.Action mSelectedAction;
		private int[] mArrayOfSelectedPeople;
		/// <summary>
		/// Maps each selected person ID to whether Person.CanDelete returned an empty result; it is
		/// rebuilt each time the delete page is generated.
		/// </summary>
		private Dictionary<int, bool> mPeopleDeleteDictionary;

		#endregion

		#region Public Data

		public override string Url
		{
			get { return AssetHelper.PeopleActionViewUrl; }
		}

		public override string Path
		{
			get { return AssetHelper.PeopleActionViewPath; }
		}

		public Person.Action SelectedAction
		{
			set { this.mSelectedAction = value; }
		}

		public int[] ArrayOfSelectedPeople
		{
			set { this.mArrayOfSelectedPeople = value ; }
		}

		#endregion

		#region Constructor

		public override void Show(bool pIsLoadOnly = false)
		{
			// The JavaScript loader is called before the base Show.
			this.CallJS("peopleActionView_LoadPeopleActionView");
			
			base.Show(pIsLoadOnly);
		}

		public PeopleActionView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal) { }
		#endregion

		#region PeopleActionView Methods

		// Called when the document is completely loaded in mainView
		public void PeopleActionView_Loaded()
		{
			ShowActivityIndicator("Please wait ...");

			// Load people
			ThreadPool.QueueUserWorkItem(v =>
			{
				this.LoadPeopleAction();
				DisableActivityIndicator();
			});
		}

		public void LoadPeopleAction()
		{
			// Generate the page
			string vActionPage = string.Empty;
			// For an action not listed here vActionPage stays empty, and an empty page is
			// inserted.
			switch (this.mSelectedAction)
			{
				case Person.Action.Delete:
					this.FormPeopleDeleteDictionary();
					vActionPage = PeopleActionGenerator.GetActionDeletePage(this.mPeopleDeleteDictionary);
					break;

				case Person.Action.MakeInactive:
					vActionPage = PeopleActionGenerator.GetActionMakeInactivePage(this.mArrayOfSelectedPeople);
					break;

				case Person.Action.MakeActive:
					vActionPage = PeopleActionGenerator.GetActionMakeActivePage(this.mArrayOfSelectedPeople);
					break;
			}

			// Insert action page
			this.CallJS("peopleActionView_InsertActionPage", vActionPage);
		}

		private void FormPeopleDeleteDictionary()
		{
			this.mPeopleDeleteDictionary = new Dictionary<int, bool>();

			foreach (int _id in this.mArrayOfSelectedPeople)
			{
				string vResult = Person.CanDelete(_id);
				// Dictionary.Add throws if the selection holds the same ID twice.
				this.mPeopleDeleteDictionary.Add(_id, String.IsNullOrEmpty(vResult));
			}
		}

		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if(pActionType.Count > 0)
			{
				switch (pActionType["ACTION"])
				{
					case "RETURNTOLIST":
						this.ReturnToList();
						break;

					case "DELETE":
						this.DeleteSelectedPeople();
						break;

					case "MAKEINACTIVE":
						this.MakeInactive();
						break;

					case "MAKEACTIVE":
						this.MakeActive();
						break;
				}
			}
		}

		// Returns to People list
		private void ReturnToList()
		{
			PeopleListView vPeopleListView = new PeopleListView(CurrentWebForm, false);
			vPeopleListView.ShowInMainView();
		}

		private void DeleteSelectedPeople()
		{
			ShowActivityIndicator("Please wait ...");

			ThreadPool.QueueUserWorkItem(v =>
			{
				// Every selected ID is passed, not only those the delete page marked as deletable.
				Person.DeleteByIdArray(this.mArrayOfSelectedPeople);
				DisableActivityIndicator();

				// Wording follows the count: more than one ID gives "people have", otherwise
				// "person has".
				string vResultMessage = string.Format("The selected {0} been successfully deleted from your logbook.", this.mArrayOfSelectedPeople.Length > 1 ? "people have" : "person has");

				this.ShowFinishScreen(vResultMessage);
			});
		}

		private void MakeInactive()
		{
			ShowActivityIndicator("Please wait ...");

			ThreadPool.QueueUserWorkItem(v =>
			{
				Person.MakeInactive(this.mArrayOfSelectedPeople);
				DisableActivityIndicator();

				string vResultMessage = string.Format("The selected {0} been updated.", this.mArrayOfSelectedPeople.Length > 1 ? "person records have" : "person record has");
				ShowFinishScreen(vResultMessage);
			});
		}

		private void MakeActive()
		{
			ShowActivityIndicator("Please wait ...");

			ThreadPool.QueueUserWorkItem(v =>
			{
				Person.MakeActive(this.mArrayOfSelectedPeople);
				DisableActivityIndicator();

				string vResultMessage = string.Format("The selected {0} been updated.", this.mArrayOfSelectedPeople.Length > 1 ? "person records have" : "person record has");
				ShowFinishScreen(vResultMessage);
			});
		}

		private void ShowFinishScreen(string pMessage)
		{
			// Generate page
			string vPage = "<p>" + pMessage + "</p><br/>";
			// The link sends ACTION=RETURNTOLIST, which ProcessRequest routes to ReturnToList.
			vPage += @"<a class=""buttonized"" href=""?ACTION=RETURNTOLIST"">&nbsp;Return to people list&nbsp;</a></p>";

			// Insert page
			this.CallJS("peopleActionView_InsertActionPage", vPage);
		}
		
		#endregion
	}
}
