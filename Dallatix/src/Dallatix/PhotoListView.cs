/*
 * Drives an HTML photo list for a flight through CallJS, switching between a list mode and a
 * single-photo editor mode held in mIsAddEditPhoto. Page actions arrive in ProcessRequest keyed by
 * ACTION. Edits and additions work on a separate LogPhoto in mLogPhoto. On save, that LogPhoto's
 * data is copied back into mFlight.LogPhotos at the slot recorded in lastLogPhotoUpdatedTag. A
 * negative tag appends a new entry instead. Save and cancel go through the SaveCancelManager built
 * in the constructor, and the view supplies CanSave, DoSave and DoCancel. After the collection
 * changes, the optional receiver is notified.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Helpers;
using Vici.CoolStorage;
using Dallatix.Classes;
using CommonLibrary.Logging;

namespace Dallatix
{
	class PhotoListView : BaseWebView, ILogPhotoUpdatedReceiver, ISaveCancelManageable
	{
		private ILogPhotoCollectionUpdatedReceiver mLogPhotoCollectionUpdatedReceiver;
		private Flight mFlight;
		private bool mIsEditable;
		/// <summary>
		/// True while the page shows the single-photo editor rather than the list; InitControls,
		/// PhotoListView_Close and the OK action all branch on it.
		/// </summary>
		private bool mIsAddEditPhoto;
		private LogPhoto mLogPhoto;
		/// <summary>
		/// -1 marks the edited photo as new so LogPhotoUpdated appends it; any other value is a
		/// TableViewHelper tag whose row is the index in mFlight.LogPhotos.
		/// </summary>
		private int lastLogPhotoUpdatedTag;
		private int lastUserFileSelectedTag;
		private readonly SaveCancelManager saveCancelManagerInstance;
		private bool mIsDirty;

		public override string Url
		{
			get { return AssetHelper.PhotoListViewUrl; }
		}
		public override string Path
		{
			get { return AssetHelper.PhotoListViewPath; }
		}
		public ILogPhotoCollectionUpdatedReceiver LogPhotoCollectionUpdatedReceiver
		{
			set { mLogPhotoCollectionUpdatedReceiver = value; }
		}
		public Flight Flight
		{
			set { mFlight = value; }
		}
		public bool IsEditable
		{
			set { mIsEditable = value; }
		}
		public LogPhoto LogPhoto
		{
			get { return mLogPhoto; }
			set { mLogPhoto = value; }
		}

		public PhotoListView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
		{
			saveCancelManagerInstance = new SaveCancelManager(this);
		}

		public void PhotoListView_Loaded()
		{
			InitControls();
			SetEditableOption();
		}
		/// <summary>
		/// The editor branch reads mLogPhoto, so that field must be set before mIsAddEditPhoto is
		/// true.
		/// </summary>
		private void InitControls()
		{
			if (mIsAddEditPhoto)
			{
				InitImagePreview();
				InitDescription();
				InitUsageTag();
			}
			else
			{
				InitPhotoList();
			}
		}
		private void InitPhotoList()
		{
			string photoListHTML = PhotosListGenerator.GetPhotosList(mFlight, mIsEditable);
			CallJS("photoListView_InitPhotoList", new object[] { photoListHTML }, false);
		}
		private void InitImagePreview()
		{
			string fullImageName = UserFileHelper.GetImageForUserFile(mLogPhoto.UniqueName, mLogPhoto.FileName);
			CallJS("photoListView_InitPhotoPreview", new object[] { fullImageName.ToFileUrl() }, false);
		}
		private void InitUsageTag()
		{
			CallJS("photoListView_InitUsageTag", new object[] { mLogPhoto.UsageTag }, false);
		}
		private void InitDescription()
		{
			CallJS("photoListView_InitDescription", new object[] { mLogPhoto.Description }, false);
		}
		/// <summary>
		/// Lower-casing turns "True"/"False" into the JavaScript literals "true"/"false".
		/// </summary>
		private void SetEditableOption()
		{
			CallJS("photoListView_SetEditableOption", new object[] { mIsEditable.ToString().ToLowerInvariant() }, false);
		}

		/// <summary>
		/// In editor mode this only returns to the list; the working copy is never copied into the
		/// flight, so unsaved edits are dropped.
		/// </summary>
		public void PhotoListView_Close()
		{
			if (mIsAddEditPhoto)
			{
				mIsAddEditPhoto = false;
				CallJS("photoListView_ShowPhotoList", null, false);
			}
			else
			{
				CloseModal(true);
			}
		}

		/// <summary>
		/// An empty dictionary is ignored; a non-empty one must contain ACTION or the lookup
		/// throws, and unknown actions do nothing.
		/// </summary>
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count > 0)
			{
				switch (pActionType["ACTION"])
				{
					case "DELETE":
						// INDEX is parsed with Convert.ToInt32, so a non-numeric value throws
						// FormatException.
						int indexOfLogPhotoToDelete = Convert.ToInt32(pActionType["INDEX"]);
						LogPhoto oldLogPhoto = mFlight.LogPhotos[indexOfLogPhotoToDelete];
						mFlight.LogPhotos.RemoveAt(indexOfLogPhotoToDelete);
						// A photo that is still new has no stored record, so only persisted photos
						// are deleted from storage.
						if (!oldLogPhoto.IsNew) { oldLogPhoto.Delete(); }
						InitPhotoList();
						if (mLogPhotoCollectionUpdatedReceiver != null) { mLogPhotoCollectionUpdatedReceiver.LogPhotoCollectionUpdated(); }
						break;
					case "EDIT":
						int indexOfLogPhotoToEdit = Convert.ToInt32(pActionType["INDEX"]);
						// The row index is stored as a tag in section 0 so LogPhotoUpdated can
						// recover the same slot through GetSectionRowForTag.
						int newValueForTag = TableViewHelper.GetTagForIndexPath(indexOfLogPhotoToEdit, 0);
						SetLogPhotoUpdatedTag(newValueForTag);
						// Editing a fresh copy leaves the original in mFlight.LogPhotos untouched
						// until DoSave copies the changes back.
						mLogPhoto = CSObject<LogPhoto>.New();
						LogPhoto.CopyDataExceptFlight(mFlight.LogPhotos[indexOfLogPhotoToEdit], mLogPhoto);
						mLogPhoto.Flight = mFlight;
						mIsAddEditPhoto = true;
						InitControls();
						CallJS("photoListView_ShowPhotoEdit", null, false);
						break;
					case "VIEW":
						string uniqueName = pActionType["UNIQUENAME"];
						ViewPhoto(uniqueName);
						break;
					case "SELECTPHOTO":
						SelectPhotoClicked();
						break;
					case "OK":
						// If the editor was open and CanSave still reports an error, the flag is
						// restored so the editor stays open; for example, with no image chosen
						// CanSave returns "Photo / image is missing" and mIsAddEditPhoto becomes
						// true again.
						bool wasAddEditPhoto = mIsAddEditPhoto;
						mIsAddEditPhoto = false;
						SaveCancelManagerInstance.TrySave();
						if (wasAddEditPhoto && CanSave() != string.Empty) { mIsAddEditPhoto = true; }
						break;
					case "CANCEL":
						mIsAddEditPhoto = false;
						SaveCancelManagerInstance.TryCancel();
						break;
				}
			}
		}

		/// <summary>
		/// A null or empty stored path does nothing; on Windows the file opens in the shimgvw
		/// fullscreen viewer through rundll32, and start failures are logged rather than thrown.
		/// </summary>
		private void ViewPhoto(string pUniqueName)
		{
			string fullFilePath = AppDelegate.Instance.ApplicationDataInstance.GetUserFileLocationForUniqueName(pUniqueName);
			if (!string.IsNullOrEmpty(fullFilePath))
			{
				try
				{
					// Outside Windows the photo opens with its associated program.
					if (Environment.OSVersion.Platform != PlatformID.Win32NT)
					{
						AppDelegate.Instance.OpenUrlInSystemBrowser(fullFilePath);
						return;
					}
					ProcessStartInfo startInfo = new ProcessStartInfo();
					startInfo.FileName = "rundll32.exe";
					startInfo.Arguments = string.Format(@"{0}\shimgvw.dll,ImageView_Fullscreen {1}", Environment.SystemDirectory, fullFilePath);
					Process photoViewer = new Process();
					photoViewer.StartInfo = startInfo;
					photoViewer.Start();
				}
				catch (Exception ex)
				{
					DLogger.WriteLog(ex);
				}
			}
		}
		/// <summary>
		/// A cancelled dialog leaves the path empty and nothing changes; an empty unique name back
		/// from SaveImageToUserFiles also leaves the photo unchanged.
		/// </summary>
		private void SelectPhotoClicked()
		{
			string fullPhotoPath = "";
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = @"JPG Files (*.jpg)|*.jpg|PNG Files (*.png)|*.png|JPEG Files (*.jpeg)|*.jpeg|GIF Files (*.gif)|*.gif";
			DialogResult dialogResult = openFileDialog.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				fullPhotoPath = openFileDialog.FileName;
			}

			if (!string.IsNullOrWhiteSpace(fullPhotoPath))
			{
				string uniqueName = UserFileHelper.SaveImageToUserFiles(fullPhotoPath);
				if (uniqueName != string.Empty)
				{
					SetUserFileSelectedTag(0);

					// Example: picking C:\pics\Beach.JPG with unique name abc gives extn "jpg" and
					// stored path "%PHOTODIR%\abc.jpg".
					string extn = System.IO.Path.GetExtension(fullPhotoPath).Trim().TrimStart('.').ToLowerInvariant();
					UserFileSelected(uniqueName, string.Format("%PHOTODIR%\\{0}.{1}", uniqueName, extn));
				}
			}
		}

		public void FieldChanged()
		{
			InitControls();
		}
		/// <summary>
		/// Only prepares state, with no JavaScript call; the -1 tag makes a later save append the
		/// photo to the flight.
		/// </summary>
		public void PhotoListView_AddNewPhoto()
		{
			SetLogPhotoUpdatedTag(-1);

			mLogPhoto = CSObject<LogPhoto>.New();
			mLogPhoto.PopulateDefaultValues();
			mLogPhoto.Flight = mFlight;
			mIsAddEditPhoto = true;
		}
		/// <summary>
		/// The new value is read from the first slot of the form's ParametersHolderArray and
		/// trimmed.
		/// </summary>
		public void PhotoListView_UpdateUsageTag()
		{
			mLogPhoto.UsageTag = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
		}
		public void PhotoListView_TextChanged()
		{
			mLogPhoto.Description = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
		}

		/// <summary>
		/// If the tag's row is no longer below the collection count, nothing is copied, but the
		/// list is still redrawn and the receiver still notified.
		/// </summary>
		public void LogPhotoUpdated(LogPhoto pLogPhoto)
		{
			LogPhoto oldLogPhoto = null;
			if (lastLogPhotoUpdatedTag < 0)
			{
				oldLogPhoto = mFlight.LogPhotos.AddNew();
			}
			else
			{
				int[] sectionRow = TableViewHelper.GetSectionRowForTag(lastLogPhotoUpdatedTag);
				if (sectionRow[1] < mFlight.LogPhotos.Count)
				{
					oldLogPhoto = mFlight.LogPhotos[sectionRow[1]];
				}
			}

			if (oldLogPhoto != null)
			{
				LogPhoto.CopyDataExceptFlight(pLogPhoto, oldLogPhoto);
			}

			InitPhotoList();
			if (mLogPhotoCollectionUpdatedReceiver != null) { mLogPhotoCollectionUpdatedReceiver.LogPhotoCollectionUpdated(); }
		}
		public void SetLogPhotoUpdatedTag(int pTag)
		{
			lastLogPhotoUpdatedTag = pTag;
		}

		public void UserFileSelected(string pUniqueName, string pStoredFilePath)
		{
			mLogPhoto.UniqueName = pUniqueName;
			mLogPhoto.FileName = pStoredFilePath;
			FieldChanged();
		}
		public void SetUserFileSelectedTag(int pTag)
		{
			lastUserFileSelectedTag = pTag;
		}
		public SaveCancelManager SaveCancelManagerInstance
		{
			get { return saveCancelManagerInstance; }
		}
		/// <summary>
		/// An empty return means the photo can be saved; only the image's unique name is checked.
		/// </summary>
		public string CanSave()
		{
			if (mLogPhoto.UniqueName == string.Empty)
			{
				return "Photo / image is missing";
			}
			return string.Empty;
		}
		/// <summary>
		/// Copies the working LogPhoto into the flight's collection, then returns the page to the
		/// list.
		/// </summary>
		public void DoSave()
		{
			LogPhotoUpdated(mLogPhoto);
			mIsAddEditPhoto = false;
			CallJS("photoListView_ShowPhotoList", null, false);
		}
		public bool IsDirty()
		{
			return mIsDirty;
		}
		public void DoCancel()
		{
			mIsAddEditPhoto = false;
			CallJS("photoListView_ShowPhotoList", null, false);
		}
	}
}
