/*
 * Edits a single person in a modal page, with the person chosen through the PersonId setter before
 * the page loads. PersonView_Loaded pushes every field, the company logo or label, the photo, the
 * home airport and a role checkbox list to the page. Page callbacks then write each change
 * straight into mPerson, or into mListOfRoleId for roles, and set mIsDirty. Save and cancel
 * requests go to the SaveCancelManager built in the constructor, which is given this view as its
 * ISaveCancelManageable. DoSave first turns the role ID list into the person's role records, saves
 * the person, notifies the PersonUpdatedReceiver and closes the modal.
 */
using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Services;
using Dallatix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Vici.CoolStorage;
using System.Windows.Forms;

using Newtonsoft.Json;

namespace Dallatix
{
  public class PersonView : BaseWebView, IAirportSelectedReceiver, IUserFileSelectedReceiver,
    ISaveCancelManageable
  {
    #region Variables

    /// <summary>
    /// Told the person's ID after each successful DoSave so the caller can refresh.
    /// </summary>
    private IPersonUpdatedReceiver mPersonUpdatedReceiver;
    private Person mPerson;

    /// <summary>
    /// Marks changes made through this view; IsDirty combines it with the entity's own dirty flags.
    /// </summary>
    private Boolean mIsDirty;

    /// <summary>
    /// Role IDs currently ticked in the page; they reach mPerson.PersonRoles only when DoSave runs.
    /// </summary>
    private List<Int32> mListOfRoleId;
    /// <summary>
    /// Roles in checkbox order; each checkbox value is an index into this list, so it must stay the
    /// same from InitPersonRoles to PersonView_RoleChanged.
    /// </summary>
    private CSList<Role> mRoles;

    #endregion

    #region Properties

    public override string Url
    {
      get { return AssetHelper.PersonViewUrl; }
    }

    public override string Path
    {
      get { return AssetHelper.PersonViewPath; }
    }

    public IPersonUpdatedReceiver PersonUpdatedReceiver
    {
      set { mPersonUpdatedReceiver = value; }
    }

    public Person Person
    {
      set { mPerson = value; }
      get { return mPerson; }
    }

    public Int32 PersonId
    {
      set
      {
        // Zero means a new person with defaults; any other ID is read only when it differs from
        // the person already held, so setting 5 twice reads once. An ID that cannot be read also
        // falls back to a new person.
        if (value == 0)
        {
          mPerson = CSObject<Person>.New().PopulateDefaultValues();
          mPerson.LoadConfiguredDefaults();
        }
        else if (mPerson == null || (mPerson.ID != value))
        {
          mPerson = Person.ReadSafe(value);
          if (mPerson == null)
          {
            mPerson = CSObject<Person>.New().PopulateDefaultValues();
            mPerson.LoadConfiguredDefaults();
          }
        }
      }
    }

    public Int32[] ArrayOfRoleId
    {
      set
      {
        mListOfRoleId = new List<Int32>(value);
        // Loading the role list also resets the view-level dirty flag, so InitPersonRoles clears
        // any mIsDirty set before it.
        mIsDirty = false;
      }
    }
    #endregion

    #region Methods

    void InitPersonDetailLabel()
    {
      var personDetailLabel = mPerson.DisplayName;
      CallJS("personView_InitDetailLabel", new Object[] { personDetailLabel });
    }

    void InitCompanyLogo()
    {
      // Without a company, both the logo and the text label are hidden.
      if (string.IsNullOrEmpty(mPerson.Company))
      {
        CallJS("personView_HideCompanyTextLabel", new object[] { });
        CallJS("personView_HideCompanyLogo", new object[] { });
        return;
      }

      // A logo file found for the company is shown as an image; otherwise the company name is
      // shown as text.
      var filename = RalreviaHelper.AirlineCompanyLogos.ForName(mPerson.Company, "");

      if (!String.IsNullOrEmpty(filename))
      {
        CallJS("personView_ShowCompanyLogo", new object[] { });
        CallJS("personView_HideCompanyTextLabel", new object[] { });
        var imageUrl = filename.ToFileUrl();
        CallJS("personView_InitPersonCompanyLogo", new Object[] { imageUrl });
      }
      else
      {
        CallJS("personView_HideCompanyLogo", new object[] { });
        CallJS("personView_ShowCompanyTextLabel", new object[] { });
        CallJS("personView_InitPersonCompanyLabel", new Object[] { mPerson.Company });
      }
    }

    void InitPilotCodeTextLabel()
    {
      CallJS("personView_InitPilotCodeTextLabel", new object[] { mPerson.Code });
    }

    void InitHomeAirport()
    {
      var personHomeAirport = mPerson.HomeAirport;
      if (personHomeAirport != null)
        CallJS("personView_InitHomeAirport", new Object[] { personHomeAirport.DisplayNameLong ?? String.Empty, personHomeAirport.ID });
      else
        CallJS("personView_InitHomeAirport", new Object[] { String.Empty, 0 });
    }

    void InitInputFields()
    {
      InitFirstName();
      InitLastName();
      InitPilotCode();
      InitCompany();
      InitTitle();
      InitEmail();
      InitWorkPhone();
      InitHomePhone();
      InitMobilePhone();
      InitWorkAddress();
      InitHomeAddress();
      InitNotes();
      InitInactive();
    }

    void InitFirstName()
    {
      CallJS("personView_InitFirstName", new Object[] { mPerson.FirstName });
    }

    void InitLastName()
    {
      CallJS("personView_InitLastName", new Object[] { mPerson.LastName });
    }

    void InitPilotCode()
    {
      CallJS("personView_InitPilotCode", new Object[] { mPerson.Code });
    }

    void InitCompany()
    {
      // Company names are gathered from these sources; the empty first entry lets the page offer
      // "no company".
      var personCompanies = AirlineCompanyService.GetUserAirlineCompanyNames(new[] { "log_airline", "aircraft_airline", "aircrafttype_airline", "person_company" });
      //to insert empty value
      personCompanies.Insert(0, string.Empty);
      CallJS("personView_InitCompany", new Object[] { mPerson.Company, JsonConvert.SerializeObject(personCompanies) });
    }

    void InitTitle()
    {
      CallJS("personView_InitTitle", new Object[] { mPerson.Title });
    }

    void InitEmail()
    {
      CallJS("personView_InitEmail", new Object[] { mPerson.Email });
    }

    void InitWorkPhone()
    {
      CallJS("personView_InitWorkPhone", new Object[] { mPerson.WorkPhone });
    }

    void InitHomePhone()
    {
      CallJS("personView_InitHomePhone", new Object[] { mPerson.HomePhone });
    }

    void InitMobilePhone()
    {
      CallJS("personView_InitMobilePhone", new Object[] { mPerson.MobilePhone });
    }

    void InitWorkAddress()
    {
      CallJS("personView_InitWorkAddress", new Object[] { mPerson.WorkAddress });
    }

    void InitHomeAddress()
    {
      CallJS("personView_InitHomeAddress", new Object[] { mPerson.HomeAddress });
    }

    void InitNotes()
    {
      CallJS("personView_InitNotes", new Object[] { mPerson.Notes });
    }

    void InitInactive()
    {
      CallJS("personView_InitInactive", new Object[] { mPerson.IsInactive.ToString().ToLowerInvariant() });
    }

    public PersonView(BaseWebForm webForm, Boolean pIsModal)
      : base(webForm, pIsModal)
    {
      saveCancelManagerInstance = new SaveCancelManager(this);
    }

    public void PersonView_Loaded()
    {
      InitViewControls();
      InitPersonRoles();
    }

    void InitViewControls()
    {
      InitPersonThumbnail();
      InitPersonDetailLabel();
      InitCompanyLogo();
      InitPilotCodeTextLabel();
      InitHomeAirport();
      InitInputFields();
    }

    void InitPersonThumbnail()
    {
      // Empty names are passed when there is no photo, leaving the helper to choose the file to
      // show.
      var filename = UserFileHelper.GetPhotoForPerson((mPerson.Photo != null) ? mPerson.Photo.UniqueName : String.Empty, (mPerson.Photo != null) ? mPerson.Photo.FileName : String.Empty);

      var imageUrl = filename.ToFileUrl();
      CallJS("personView_InitPersonThumbnail", new Object[] { imageUrl });
    }

    public void InitPersonRoles()
    {
      // Roles are reloaded from the person's saved assignment, dropping any ticks not yet saved.
      ArrayOfRoleId = mPerson.AssignedRoleIds;
      // Roles with an empty name, or a name starting with "Configure me", get no checkbox.
      mRoles = Role.List("Name<>'' AND Name NOT LIKE 'Configure me%'");
      var personRoles = new StringBuilder();
      for (var i = 0; i < mRoles.Count; i++)
      {
        var iChecked = mListOfRoleId.Contains(mRoles[i].ID) ? "checked" : string.Empty;
        // The checkbox value is the index i, not the role ID; PersonView_RoleChanged maps it back
        // through mRoles.
        personRoles.AppendFormat("<input class=\"person_role\" type=\"checkbox\" {0} value=\"{1}\"/>&nbsp;{2}<br/>", iChecked, i, mRoles[i].Name);
      }
      CallJS("personView_AddRoles", new object[] { personRoles.ToString() });
    }

    public void PersonView_InactiveChanged()
    {
      // Toggled without setting mIsDirty.
      mPerson.IsInactive = !mPerson.IsInactive;
    }

    /// <summary>
    /// The page sends the field as a number in declaration order, so FirstName is 0 and Notes is
    /// 11; reordering breaks the mapping.
    /// </summary>
    public enum PersonFields
    {
      FirstName, LastName, Code, Company, Title, Email, WorkPhone, HomePhone,
      MobilePhone, WorkAddress, HomeAddress, Notes
    }

    public void PersonView_TextChanged()
    {
      var personField = (PersonFields)Int32.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
      var value = CurrentWebForm.ParametersHolderArray[1].ToString();
      // Marked dirty before the switch, even when the value is unchanged or the number matches no
      // field.
      mIsDirty = true;

      switch (personField)
      {
        case PersonFields.FirstName:
          mPerson.FirstName = value;
          InitPersonDetailLabel();
          break;
        case PersonFields.LastName:
          mPerson.LastName = value;
          InitPersonDetailLabel();
          break;
        case PersonFields.Code:
          mPerson.Code = value;
          InitPilotCodeTextLabel();
          break;
        case PersonFields.Company:
          var person_company = value ?? string.Empty;
          // Null becomes empty and the name passes through LimitLength(50) before the logo is
          // refreshed.
          mPerson.Company = person_company.LimitLength(50);
          InitCompanyLogo();
          break;
        case PersonFields.Title:
          mPerson.Title = value;
          break;
        case PersonFields.Email:
          mPerson.Email = value;
          break;
        case PersonFields.WorkPhone:
          mPerson.WorkPhone = value;
          break;
        case PersonFields.HomePhone:
          mPerson.HomePhone = value;
          break;
        case PersonFields.MobilePhone:
          mPerson.MobilePhone = value;
          break;
        case PersonFields.HomeAddress:
          mPerson.HomeAddress = value;
          break;
        case PersonFields.WorkAddress:
          mPerson.WorkAddress = value;
          break;
        case PersonFields.Notes:
          mPerson.Notes = value;
          break;
      }
    }

    public void PersonView_ClearPhoto()
    {
      // An empty unique name removes the photo through the same path as a chosen file.
      UserFileSelected(string.Empty, string.Empty);
    }

    public void PersonView_OpenChoosePhotoDialog()
    {
      var sourceFilePath = "";
      var ofd = new OpenFileDialog();
      ofd.Filter = "JPG Files (*.jpg)|*.jpg|PNG Files (*.png)|*.png|JPEG Files (*.jpeg)|*.jpeg|GIF Files (*.gif)|*.gif";

      if (ofd.ShowDialog() == DialogResult.OK)
        sourceFilePath = ofd.FileName;

      if (!String.IsNullOrWhiteSpace(sourceFilePath))
      {
        var storedFileName = UserFileHelper.SaveImageToUserFiles(sourceFilePath);

        // An empty stored name means the copy failed, and the photo stays as it was.
        if (storedFileName != string.Empty)
        {
          SetUserFileSelectedTag(0);
          // For "C:\pics\me.JPG" stored as "ab12", the extension becomes "jpg", the path
          // "%PHOTODIR%\ab12.jpg" and the unique name "AB12".
          var extension = System.IO.Path.GetExtension(sourceFilePath).Trim().TrimStart('.').ToLowerInvariant();
          var storedPath = "%PHOTODIR%\\" + storedFileName + "." + extension;

          UserFileSelected(storedFileName, storedPath);
        }
      }
    }

    public void PersonRoleCollectionUpdated(Int32[] pArrayOfRoleId)
    {
      // Saved role links whose role is not in the new list are deleted; unsaved ones are just
      // removed from the collection. Since && binds tighter than ||, RemoveAll also drops null
      // entries.
      mPerson.PersonRoles
        .DeleteAll(p => p != null && !p.IsNew &&
          (p.Role == null || !pArrayOfRoleId.Contains(p.Role.ID)));
      mPerson.PersonRoles
      .RemoveAll(p => p == null || p.IsNew &&
         (p.Role == null || !pArrayOfRoleId.Contains(p.Role.ID)));

      // A new link is added for each wanted role that has none yet; IDs that Role.ReadSafe cannot
      // read are skipped.
      foreach (var roleId in pArrayOfRoleId)
      {
        if (!mPerson.PersonRoles.Contains((p => p != null && p.Role != null && p.Role.ID == roleId)))
        {
          var role = Role.ReadSafe(roleId);
          if (role != null)
            mPerson.PersonRoles.AddNew().PopulateDefaultValues().Role = role;
        }
      }
    }

    public override void ProcessRequest(Dictionary<string, string> pActionType)
    {
      // Only SELECTAIRPORT is handled; any other action does nothing.
      if (pActionType.Count == 0) return;

      var action = pActionType["ACTION"];
      switch (action)
      {
        case "SELECTAIRPORT":
          SelectHomeAirportClicked();
          break;
      }
    }

    public void PersonView_RoleChanged()
    {
      // Parameter 0 is the checkbox index from InitPersonRoles; the role is ticked if absent and
      // otherwise removed, every copy of it.
      var roleIn = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
      if (!mListOfRoleId.Contains(mRoles[roleIn].ID))
      {
        mListOfRoleId.Add(mRoles[roleIn].ID);
        mIsDirty = true;
      }
      else if (mListOfRoleId.Contains(mRoles[roleIn].ID))
      {
        while (mListOfRoleId.Contains(mRoles[roleIn].ID))
        {
          mListOfRoleId.Remove(mRoles[roleIn].ID);
          mIsDirty = true;
        }
      }
    }

    public void SelectHomeAirportClicked()
    {
      var airportsList = new AirportsListView(CurrentWebForm, true)
      {
        AirportSelectedReceiver = this
      };
      // The chosen airport comes back through AirportSelected.
      airportsList.ShowModal("Select Airport", 750, 550);
    }

    public void PersonView_ClearHomeAirportClicked()
    {
      // Reuses AirportSelected with ID 0, so the home airport becomes whatever Airport.ReadSafe
      // returns for 0 and the page is refreshed.
      AirportSelected(0);
    }

    public void PersonView_Save()
    {
      SaveCancelManagerInstance.TrySave();
    }

    public void PersonView_Cancel()
    {
      SaveCancelManagerInstance.TryCancel();
    }

    public void PersonView_Close()
    {
      // Closing goes through the manager's cancel path rather than closing directly.
      PersonView_Cancel();
    }

    public void PersonView_CancelChangesClicked()
    {
      // This closes without going through the manager.
      DoCancel();
    }

    public void PersonView_SaveChangesClicked()
    {
      SaveCancelManagerInstance.TrySave();
    }
    #endregion

    #region AirportSelected Receiver

    public void AirportSelected(int pAirportId)
    {
      mPerson.HomeAirport = Airport.ReadSafe(pAirportId);
      mIsDirty = true;
      InitHomeAirport();
    }

    Int32 lastAirportSelectedTag;
    public void SetAirportSelectedTag(int pTag)
    {
      lastAirportSelectedTag = pTag;
    }
    #endregion

    #region UserFileSelected Receiver

    public void UserFileSelected(string pUniqueName, string pStoredFilePath)
    {
      // A blank name becomes empty; any other name is trimmed and upper-cased.
      pUniqueName = String.IsNullOrWhiteSpace(pUniqueName) ? string.Empty : pUniqueName.Trim().ToUpperInvariant();

      if (pUniqueName == string.Empty)
      {
        mPerson.Photo = null;
      }
      else
      {
        // The existing photo record is reused, and a new one is created only when the person has
        // none.
        if (mPerson.Photo == null) mPerson.Photo = CSObject<EtcPhoto>.New();
        mPerson.Photo.UniqueName = pUniqueName;
        mPerson.Photo.FileName = pStoredFilePath;
      }
      mIsDirty = true;
      InitPersonThumbnail();
    }

    Int32 lastUserFileSelectedTag;
    public void SetUserFileSelectedTag(int pTag)
    {
      lastUserFileSelectedTag = pTag;
    }
    #endregion

    #region ISaveCancelManageable Members

    readonly SaveCancelManager saveCancelManagerInstance;
    public SaveCancelManager SaveCancelManagerInstance
    {
      get
      {
        return saveCancelManagerInstance;
      }
    }

    /// <summary>
    /// An empty string allows saving; only both names empty blocks it, and null names pass the
    /// check.
    /// </summary>
    public string CanSave()
    {
      if (mPerson != null)
      {
        // Validation: Person missing First and Last name.
        if (mPerson.FirstName == string.Empty && mPerson.LastName == string.Empty)
          return "Please specify first name and/or last name";
      }
      return string.Empty;
    }

    public void DoSave()
    {
      // Roles are applied before Save so they are stored with the person, and the receiver is
      // called after Save so it gets the saved ID.
      PersonRoleCollectionUpdated(mListOfRoleId.ToArray());
      mPerson.Save();
      if (mPersonUpdatedReceiver != null)
        mPersonUpdatedReceiver.PersonUpdated(mPerson.ID);
      CloseModal(true);
    }

    public bool IsDirty()
    {
      // A new person's own dirty flag is ignored; it counts as changed only through roles, the
      // photo or mIsDirty.
      if (mPerson != null &&
        (mPerson.IsDirty && !mPerson.IsNew ||
        mPerson.PersonRoles.Contains(p => p != null && p.IsDirty) ||
        (mPerson.Photo != null && mPerson.Photo.IsDirty) ||
        mIsDirty)) return true;
      return false;
    }

    public void DoCancel()
    {
      CloseModal(true);
    }
    #endregion
  }
}
