/*
 * Manages the documents attached to a flight in one page with two modes, a list and an add or edit
 * form, switched by mIsAddEditDocument. Editing never touches the flight's document directly. A
 * new LogDocument receives a copy of the chosen entry and the row is remembered as a tag. On a
 * successful save, LogDocumentUpdated copies the data back into that entry or, for tag -1, into a
 * new one. Deletion and saving both re-render the list and notify the collection receiver. Save
 * and cancel go through SaveCancelManager, which this view serves through CanSave, DoSave, IsDirty
 * and DoCancel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Vici.CoolStorage;

using CommonLibrary.Logging;

using Dallatix.Core.DataModels;
using Dallatix.Core;
using Dallatix.Helpers;

namespace Dallatix
{
	internal class DocumentListView : BaseWebView, ISaveCancelManageable
	{
		private ILogDocumentCollectionUpdatedReceiver mLogDocumentCollectionUpdatedReceiver;

		private Flight mFlight;
		private bool mIsEditable;
		private LogDocument mLogDocument;
		private bool mIsAddEditDocument;
		private int lastUserFileSelectedTag;
		/// <summary>
		/// -1 marks an added document; any other value is a tag built from the row being edited.
		/// </summary>
		private int lastLogDocumentUpdatedTag;

		private readonly Dallatix.Classes.SaveCancelManager saveCancelManagerInstance;
		private bool mIsDirty;

		public override string Url
		{
			get { return AssetHelper.DocumentListViewUrl; }
		}

		public override string Path
		{
			get { return AssetHelper.DocumentListViewPath; }
		}

		public ILogDocumentCollectionUpdatedReceiver LogDocumentCollectionUpdatedReceiver
		{
			set { mLogDocumentCollectionUpdatedReceiver = value; }
		}

		public Flight Flight
		{
			set { mFlight = value; }
		}

		public bool IsEditable
		{
			set { mIsEditable = value; }
		}

		public LogDocument LogDocument
		{
			get { return mLogDocument; }
			set { mLogDocument = value; }
		}

		public DocumentListView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
		{
			this.saveCancelManagerInstance = new Dallatix.Classes.SaveCancelManager(this);
		}

		public void DocumentListView_Loaded()
		{
			InitControls();
			SetEditableOption();
		}

		private void InitControls()
		{
			// In form mode the list is not re-rendered; only the preview and description of
			// mLogDocument are refreshed.
			if (mIsAddEditDocument)
			{
				InitDocumentPreview();
				InitDescription();
			}
			else
			{
				InitDocumentList();
			}
		}

		private void InitDocumentList()
		{
			string cellData = DocumentsListGenerator.GetDocumentsList(mFlight, mIsEditable);
			CallJS("documentListView_InitDocumentList", new object[] { cellData }, false);
		}

		private void InitDocumentPreview()
		{
            string tempFile = UserFileHelper.GetImageForUserFile(mLogDocument.UniqueName,
                                                                 mLogDocument.FileName);
            CallJS("documentListView_InitDocumentPreview", new object[] { tempFile.ToFileUrl() }, false);
		}

		private void InitDescription()
		{
			CallJS("descriptionListView_InitDescription", new object[] { mLogDocument.Description }, false);
		}

		private void SetEditableOption()
		{
			CallJS("documentListView_SetEditableOption", new object[] { mIsEditable.ToString().ToLowerInvariant() }, false);
		}

		public void DocumentListView_Close()
		{
			// Closing from the form returns to the list without saving; the modal closes only when
			// closing from the list.
			if (mIsAddEditDocument)
			{
				mIsAddEditDocument = false;
				CallJS("documentListView_ShowDocumentList", null, false);
			}
			else
			{
				CloseModal(true);
			}
		}
		#region ViewController

		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count != 0)
			{
				string action = pActionType["ACTION"];
				switch (action)
				{
					case "DELETE":
						{
							int index = Convert.ToInt32(pActionType["INDEX"]);
							// The entry is removed from the flight's collection in all cases, but
							// it is deleted from storage only when it was already persisted. A
							// new, unsaved entry just disappears.
							LogDocument logDocument = mFlight.LogDocuments[index];
							mFlight.LogDocuments.RemoveAt(index);
							if (logDocument.IsNew == false)
							{
								logDocument.Delete();
							}
							InitDocumentList();
							if (mLogDocumentCollectionUpdatedReceiver != null)
							{
								mLogDocumentCollectionUpdatedReceiver.LogDocumentCollectionUpdated();
							}
							break;
						}
					case "EDIT":
						{
							int index = Convert.ToInt32(pActionType["INDEX"]);
							SetLogDocumentUpdatedTag(TableViewHelper.GetTagForIndexPath(index, 0));
							// A detached copy is edited, so cancelling leaves the flight's entry
							// unchanged.
							mLogDocument = LogDocument.New();
							LogDocument.CopyDataExceptFlight(mFlight.LogDocuments[index], mLogDocument);
							mLogDocument.Flight = mFlight;
							mIsAddEditDocument = true;
							InitControls();
							CallJS("documentListView_ShowDocumentEdit", null, false);
							break;
						}
					case "VIEW":
						{
							ViewDocument(pActionType["UNIQUENAME"]);
							break;
						}
					case "SELECTDOCUMENT":
						{
							SelectDocumentClicked();
							break;
						}
					case "OK":
						{
							// The mode flag is cleared before saving and restored when CanSave
							// still reports a problem, so a rejected save leaves the form open.
							bool wasAddEditDocument = mIsAddEditDocument;
							mIsAddEditDocument = false;
							SaveCancelManagerInstance.TrySave();
							if (wasAddEditDocument && CanSave() != string.Empty) { mIsAddEditDocument = true; }
							break;
						}
					case "CANCEL":
						{
							mIsAddEditDocument = false;
							SaveCancelManagerInstance.TryCancel();
							break;
						}
				}
			}
		}

		private void ViewDocument(string pUniqueName)
		{
			// Nothing opens when no stored location is found for the unique name, and failures
			// while opening are only logged.
			string documentLocation = AppDelegate.Instance.ApplicationDataInstance.GetUserFileLocationForUniqueName(pUniqueName);
			if (string.IsNullOrEmpty(documentLocation) == false)
			{
				try
				{
					if (DocumentsListGenerator.IsImageFile(documentLocation) && Environment.OSVersion.Platform == PlatformID.Win32NT)
					{
						// Images open full screen through the Windows photo viewer; other files,
						// and images outside Windows, open with their associated program.
						Process.Start(new ProcessStartInfo
						{
							FileName = "rundll32.exe",
							Arguments = $@"{Environment.SystemDirectory}\shimgvw.dll,ImageView_Fullscreen {documentLocation}"
						});
					}
					else
					{
						AppDelegate.Instance.OpenUrlInSystemBrowser(documentLocation);
					}
				}
				catch (Exception exception)
				{
					DLogger.WriteLog(exception);
				}
			}
		}

		private void SelectDocumentClicked()
		{
			string filePath = "";
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "JPG Files (*.jpg)|*.jpg|PNG Files (*.png)|*.png|JPEG Files (*.jpeg)|*.jpeg|GIF Files (*.gif)|*.gif|PDF Files (*.pdf)|*.pdf|Word Files (*.docx)|*.docx|All files (*.*)|*.*";
			// A cancelled dialog leaves filePath empty and nothing happens.
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				filePath = openFileDialog.FileName;
			}

			if (string.IsNullOrWhiteSpace(filePath) == false)
			{
                string ss = Dallatix.Helpers.UserFileHelper.SaveImageToUserFiles(filePath);
				// An empty result leaves the document as it was.
				if (ss != string.Empty)
				{
					SetUserFileSelectedTag(0);
                    // The stored path uses the %PHOTODIR% placeholder, the unique name and the
                    // lowercased extension: a picked Scan.PDF stored as abc gives
                    // %PHOTODIR%\abc.pdf.
                    string extension = System.IO.Path.GetExtension(filePath).Trim().TrimStart('.').ToLowerInvariant();
                    UserFileSelected(ss, $@"%PHOTODIR%\{ss}.{extension}");
				}
			}
		}

		public void FieldChanged()
		{
			InitControls();
		}
		#endregion

		#region JS -> C#

		public void DocumentListView_AddNewDocument()
		{
			// Starts form mode on a fresh document with default values; the -1 tag makes
			// LogDocumentUpdated append it.
			SetLogDocumentUpdatedTag(-1);
			mLogDocument = LogDocument.New();
			mLogDocument.PopulateDefaultValues();
			mLogDocument.Flight = mFlight;
			mIsAddEditDocument = true;
		}

		public void DocumentListView_TextChanged()
		{
			mLogDocument.Description = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
		}
		#endregion

		#region Delegated to us
		/// <summary>
		/// Re-runs InitControls so the form preview shows the newly chosen file.
		/// </summary>
		public void UserFileSelected(string pUniqueName, string pStoredFilePath)
		{
			mLogDocument.UniqueName = pUniqueName;
			mLogDocument.FileName = pStoredFilePath;
			FieldChanged();
		}

		public void SetUserFileSelectedTag(int pTag)
		{
			lastUserFileSelectedTag = pTag;
		}
		#endregion

		#region Delegated to
		public void LogDocumentUpdated(LogDocument pLogDocument)
		{
			LogDocument logDocument = null;

			if (lastLogDocumentUpdatedTag < 0)
			{
				// New documents are appended to the flight's collection here, only once the save
				// goes through.
				logDocument = mFlight.LogDocuments.AddNew();
			}
			else
			{
				int[] sectionRow = TableViewHelper.GetSectionRowForTag(lastLogDocumentUpdatedTag);
				// A tag whose row lies past the end of the collection copies nothing, but the list
				// is still re-rendered and the receiver is still notified.
				if (sectionRow[1] < mFlight.LogDocuments.Count)
				{
					logDocument = mFlight.LogDocuments[sectionRow[1]];
				}
			}

			if (logDocument != null)
			{
				LogDocument.CopyDataExceptFlight(pLogDocument, logDocument);
			}
			InitDocumentList();
			if (mLogDocumentCollectionUpdatedReceiver != null)
			{
				mLogDocumentCollectionUpdatedReceiver.LogDocumentCollectionUpdated();
			}
		}

		public void SetLogDocumentUpdatedTag(int pTag)
		{
			lastLogDocumentUpdatedTag = pTag;
		}
		#endregion

		public Dallatix.Classes.SaveCancelManager SaveCancelManagerInstance
		{
			get { return this.saveCancelManagerInstance; }
		}

		/// <summary>
		/// An empty string means the document may be saved; any other value is the message to show.
		/// </summary>
		public string CanSave()
		{
			if (mLogDocument.UniqueName == string.Empty)
			{
				return "Document / file is missing";
			}
			return string.Empty;
		}

		public void DoSave()
		{
			// Writes the edited copy back into the flight and returns the page to the list.
			LogDocumentUpdated(mLogDocument);
			CallJS("documentListView_ShowDocumentList", null, false);
		}

		public bool IsDirty()
		{
			return this.mIsDirty;
		}

		public void DoCancel()
		{
			CallJS("documentListView_ShowDocumentList", null, false);
		}
	}
}
