/*
 * Shows the people list page and handles its requests, either as the main people list or, once a
 * PersonSelectedReceiver is set, as a picker that reports one chosen person. The list is built
 * from FilteredElements, a cached search result that every change of search text, sort order,
 * include-inactive flag, deletion or person update clears before LoadPeopleList pushes fresh HTML
 * to the page. ProcessRequest routes page actions: NEW and EDIT open a PersonView modal that
 * reports back through PersonUpdated, and DELETE asks for confirmation so that
 * FIRSTALERTBUTTONCLICKED later deletes mCurrentPersonId. PeopleListView_Loaded must run before
 * any checkbox action, because it creates the selected-people list.
 */
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Dallatix
{
  public class PeopleListView : BaseWebView, IPersonUpdatedReceiver
  {
    #region Variables

    /// <summary>
    /// Set by PeopleListView_ActionChanged and read by ActionGoClicked, where NoAction stops the
    /// bulk action with a message.
    /// </summary>
    private Person.Action mSelectedAction;
    /// <summary>
    /// IDs of people ticked in the page; recreated empty by InitPeopleAction on every load, so it
    /// is null until the page has loaded.
    /// </summary>
    private List<Int32> mListOfSelectedPeople;
    /// <summary>
    /// True only while a selection receiver is set; it hides the bulk controls and changes how
    /// PeopleListGenerator builds the rows.
    /// </summary>
    private Boolean mInSelectMode;
    private IPersonSelectedReceiver mPersonSelectedReceiver;

    /// <summary>
    /// Last PERSONID seen by ProcessRequest; it is kept between requests so the later delete
    /// confirmation still knows whom to delete.
    /// </summary>
    private Int32 mCurrentPersonId;
    private String mSearchString;
    /// <summary>
    /// Cached search result; null means FilteredElements runs the search again on its next read.
    /// </summary>
    private Person.ListEntry[] mFilteredElements;

    #endregion

    #region Properties

    public override string Url
    {
      get { return AssetHelper.PeopleListViewUrl; }
    }

    public override string Path
    {
      get { return AssetHelper.PeopleListViewPath; }
    }

    public IPersonSelectedReceiver PersonSelectedReceiver
    {
      set
      {
        mPersonSelectedReceiver = value;
        // Assigning null turns select mode off again.
        mInSelectMode = mPersonSelectedReceiver != null;
      }
    }

    String SearchString
    {
      set
      {
        // Null becomes empty so the comparison in PeopleListView_SearchTextTypingEnded stays
        // consistent, and the cache is cleared so the next read searches again.
        mSearchString = value ?? String.Empty;
        mFilteredElements = null;
      }
    }

    Person.ListEntry[] FilteredElements
    {
      get
      {
        // Recomputed lazily from the current search text, the stored PERSON sort setting and the
        // include-inactive setting, so every place that changes one of these must null the cache
        // first.
        if (mFilteredElements == null)
          mFilteredElements = Person.ListEntry.Search(mSearchString ?? String.Empty,
            (Person.OrderVariation)Setting.DefaultSortVariation["PERSON"],
            Setting.PERSONLISTINCLUDEINACTIVE);
        return mFilteredElements;
      }
    }
    #endregion

    #region Methods

    public PeopleListView(BaseWebForm webForm, Boolean pIsModal)
      : base(webForm, pIsModal)
    { }

    public void ShowInMainView()
    {
      CallJS("mainView_LoadPeopleListView", null);
      Show(false);
    }

    public void PeopleListView_Loaded()
    {
      InitViewControls();
      LoadPeopleList();
    }

    void InitViewControls()
    {
      InitPeopleOrderControl();
      InitIncludeInactiveControl();
      InitPeopleAction();
    }

    void InitPeopleOrderControl()
    {
      CallJS("peopleListView_SetPeopleOrder", new Object[] { Setting.DefaultSortVariation["PERSON"] });
    }

    public void PersonListView_OrderChanged()
    {
      // The page sends the new order as parameter 0; storing it in the shared setting makes
      // FilteredElements sort by it.
      var lvOrder = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
      Setting.DefaultSortVariation["PERSON"] = lvOrder;

      // Without clearing the cache, LoadPeopleList would reuse the list in the old order.
      mFilteredElements = null;
      LoadPeopleList();
    }

    void InitIncludeInactiveControl()
    {
      CallJS("peopleListView_SetIncludeInactive", new Object[] { Setting.PERSONLISTINCLUDEINACTIVE.ToString().ToLowerInvariant() });
    }

    public void PersonListView_IncludeInactiveChanged()
    {
      // The flag is toggled rather than read from the page, so it stays right only while the
      // checkbox and the setting start out in step, which InitIncludeInactiveControl arranges.
      Setting.PERSONLISTINCLUDEINACTIVE = !Setting.PERSONLISTINCLUDEINACTIVE;

      mFilteredElements = null;
      LoadPeopleList();
    }

    void InitPeopleAction()
    {
      mListOfSelectedPeople = new List<Int32>();
      if (mInSelectMode)
        CallJS("peopleListView_HidePeopleControls", null);
    }

    public void LoadPeopleList()
    {
      var peopleList = PeopleListGenerator.GetPeopleList(FilteredElements,
        mInSelectMode);
      CallJS("peopleListView_InsertPeopleList", new Object[] { peopleList });
    }

    public void FirstAlertButtonClicked()
    {
      // A null or empty message means the delete succeeded; the list is reloaded either way.
      var errorMessage = Person.DeletePersonWithId(mCurrentPersonId);
      if (!String.IsNullOrEmpty(errorMessage))
      {
        var resultMessage = String.Format("<b>Failed to delete person:</b><br/>{0}", errorMessage);
        ShowPopup(resultMessage);
      }
      mFilteredElements = null;
      LoadPeopleList();
    }

    public void HelpClicked()
    {
      var helpView = new HelpView(CurrentWebForm, true);
      helpView.HelpText = RalreviaHelper.TextConstants.HELP_PERSONLIST_HTML;
      helpView.ShowModalSuccessTitle("Help - People List", 800, 444);
    }

    public void EditSingleRecord(int pPersonId)
    {
      var personView = new PersonView(CurrentWebForm, true)
      {
        PersonId = pPersonId,
        PersonUpdatedReceiver = this
      };
      personView.ShowModal("Person", 670, 430);
    }

    public override void ProcessRequest(Dictionary<string, string> pActionType)
    {
      // An empty request is ignored; any other request must carry an ACTION key, or the dictionary
      // lookup below throws.
      if (pActionType.Count == 0) return;

      // PERSONID is optional and, when present, replaces the remembered person for this and later
      // requests.
      if (pActionType.ContainsKey("PERSONID"))
        mCurrentPersonId = int.Parse(pActionType["PERSONID"]);

      switch (pActionType["ACTION"])
      {
        case "NEW":
          EditSingleRecord(0);
          break;
        case "EDIT":
          EditSingleRecord(mCurrentPersonId);
          break;
        case "DELETE":
          // Nothing is deleted here; deletion happens only when the page answers with
          // FIRSTALERTBUTTONCLICKED.
          ShowAlertNotification("Dallatix", "Are you sure you want to delete this person?", "Delete",
              "Cancel", ViewName);
          break;
        case "SELECTED":
          if (mPersonSelectedReceiver != null)
            mPersonSelectedReceiver.PersonSelected(mCurrentPersonId);
          // The modal closes even when no receiver is set.
          CloseModal(true);
          break;
        case "SEELIST":
          var personEntry = Person.ListEntry.GetById(mCurrentPersonId);
          if (personEntry != null)
          {
            var flightCriteria = string.Empty;

            // One criterion per configured person field, joined into a bracketed list; for fields
            // A and B and XID 7 this gives "[FIELDPERSON~A/PERSONID=7,FIELDPERSON~B/PERSONID=7]".
            // With no fields the filter parses an empty string.
            var personFields = FlightFieldConfiguration.List("TypeName='PERSON'").ToArray();
            if (personFields.Any())
            {
              String[] criteriaEntries = personFields.Select(x =>
                  String.Format("FIELDPERSON~{0}/PERSONID={1}", x.FieldName,
                      personEntry.XID)).ToArray();
              flightCriteria = "[" + string.Join(",", criteriaEntries) + "]";
            }

            LogbookFilter.Instance.Parse(flightCriteria);
            ShowFlights();
          }
          break;
        case "HELP":
          HelpClicked();
          break;
        case "FIRSTALERTBUTTONCLICKED":
          FirstAlertButtonClicked();
          break;
        case "CHECKPERSON":
          // Toggles the person: a second CHECKPERSON for the same ID unticks it.
          var personId = int.Parse(pActionType["PERSONID"]);
          if (mListOfSelectedPeople.Contains(personId))
            mListOfSelectedPeople.Remove(personId);
          else
            mListOfSelectedPeople.Add(personId);
          break;
        case "CHECKALL":
          var checkValue = pActionType["CHECKVALUE"];
          // Only "true" in any letter case selects; any other value clears the selection.
          if (checkValue.ToUpperInvariant().Equals("TRUE"))
          {
            mListOfSelectedPeople.Clear();

            // Selects only the people in the current filtered list; the Contains check keeps
            // duplicate entries from being added twice.
            foreach (var personIdentity in FilteredElements.Where(personIdentity => !mListOfSelectedPeople.Contains(personIdentity.XID)))
              mListOfSelectedPeople.Add(personIdentity.XID);
          }
          else
            mListOfSelectedPeople.Clear();
          break;
        case "GO":
          ActionGoClicked();
          break;
      }
    }

    private void ShowFlights()
    {
      var flightsView = new FlightsView(CurrentWebForm, false)
      {
        IsReloadLogbook = true
      };
      flightsView.ShowInMainView();
      // The logbook is reloaded after the filter was parsed, so the flights view opens already
      // filtered to this person.
      flightsView.ReloadLogbook();
    }

    public void PeopleListView_SearchTextTypingEnded()
    {
      // Trimmed before comparing, so typing only spaces does not trigger another search.
      var searchString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
      if (mSearchString != searchString)
      {
        SearchString = searchString;
        LoadPeopleList();
      }
    }

    public void PeopleListView_ActionChanged()
    {
      mSelectedAction = (Person.Action)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
    }

    void ActionGoClicked()
    {
      if (mSelectedAction == Person.Action.NoAction)
      {
        ShowMessage("Dallatix", "Please choose an action");
      }
      else
      {
        var peopleActionView = new PeopleActionView(CurrentWebForm, false)
        {
          ArrayOfSelectedPeople = mListOfSelectedPeople.ToArray(),
          SelectedAction = mSelectedAction
        };
        peopleActionView.Show(false);
      }
    }

    public void PeopleListView_Close()
    {
      CloseModal(true);
    }

    public void PersonUpdated(int pPersonId)
    {
      // Called by PersonView after a save; the cache is cleared because names, order or inactive
      // state may have changed.
      mFilteredElements = null;
      LoadPeopleList();
    }
    #endregion
  }
}
