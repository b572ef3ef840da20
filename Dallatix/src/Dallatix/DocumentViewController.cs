/*
 * Edits one LogDocument in a view loaded from the DocumentView nib. It shows the file's image and
 * description, lets the user pick a replacement file, and saves or cancels through a
 * SaveCancelManager that calls back CanSave, DoSave, IsDirty and DoCancel. LogDocument and Window
 * must be set before AwakeFromNib, which passes mWindow to the manager and reads the document.
 * Edits go straight into the LogDocument, so the original values are captured at startup and
 * DoCancel writes them back.
 */
using System;
using System.Drawing;
using System.Linq;
using Dallatix.Core.DataModels;
using MonoMac;
using MonoMac.Foundation;
using MonoMac.AppKit;


namespace Dallatix
{
	[Register ("DocumentViewController")]
	public class DocumentViewController : NSViewController, ISaveCancelManageable
	{
		#region "Members"
			/// <summary>
			/// Optional; DoSave skips the notification when it is null.
			/// </summary>
			private ILogDocumentUpdatedReceiver mLogDocumentUpdatedReceiver;
			private LogDocument mLogDocument;
			private NSWindow mWindow;
			private int lastUserFileSelectedTag;
			private SaveCancelManager mSaveCancelManager;
			private string mOriginalUniqueName;
			private string mOriginalFileName;
			private string mOriginalDescription;
			private bool mIsDirty = false;
		#endregion
		
		#region Constructors
			// Called when created from unmanaged code
			public DocumentViewController (IntPtr handle) : base (handle)
			{
				Initialize ();
			}
			
			// Called when created directly from a XIB file
			[Export ("initWithCoder:")]
			public DocumentViewController (NSCoder coder) : base (coder)
			{
				Initialize ();
			}
			
			// Call to load from the XIB/NIB file
			public DocumentViewController () : base ("DocumentView", NSBundle.MainBundle)
			{
				Initialize ();
			}
			
			// Shared initialization code
			private void Initialize ()
			{
			}
		#endregion
		
		#region "Getters and Setters"
			public ILogDocumentUpdatedReceiver LogDocumentUpdatedReceiver
			{
				set{mLogDocumentUpdatedReceiver = value;}
			}
			
			public LogDocument LogDocument
			{
				get
				{
					return mLogDocument;
				}
				
				set
				{
					mLogDocument = value;
				}
			}
						
			public NSWindow Window
			{
				set{mWindow = value;}
			}
		#endregion
			
		#region	Lacks a uxib
			new public DocumentView View {
				get {return (DocumentView)base.View;}
			}
		
			public override void AwakeFromNib ()
			{
				// The manager must exist before InitControls wires the OK and Cancel buttons to
				// it.
				mSaveCancelManager = new SaveCancelManager (this, mWindow);
				InitControls ();
			}
			
		#endregion
		
		#region "Controls InitControls method"
			private void InitControls ()
			{
				mSelectNewDocument.Activated += delegate
				{
					OpenChooseDocumentDialog ();
				};
				
				// Captured before any handler can change the document, so DoCancel restores the
				// state the document had when the view loaded.
				mOriginalUniqueName = mLogDocument.UniqueName;
				mOriginalFileName = mLogDocument.FileName;
				mOriginalDescription = mLogDocument.Description;
				
				mDocument.Image = UserFileHelper.GetImageForUserFile (mLogDocument.UniqueName, mLogDocument.FileName);
			    mDescription.StringValue = mLogDocument.Description;
			    
			    mOkButton.Activated += delegate
				{
					mSaveCancelManager.TrySave ();
				};
				
				mCancelButton.Activated += delegate
				{
					mSaveCancelManager.TryCancel ();
				};
				
				// The description is written into the LogDocument on every change; cancelling
				// restores the original values.
				mDescription.Changed += delegate
				{
					mLogDocument.Description = mDescription.StringValue;
				};
			}
			
			public void FieldChanged ()
			{
				mDocument.Image = UserFileHelper.GetImageForUserFile (mLogDocument.UniqueName, mLogDocument.FileName);
				mDescription.StringValue = mLogDocument.Description;
			}
			
			private void OpenChooseDocumentDialog ()
			{
				NSOpenPanel openDialog = new NSOpenPanel ();	
				openDialog.CanChooseFiles = true;
				openDialog.CanChooseDirectories = true;
				// Directories as well as files may be chosen. The callback checks Url and its
				// path, so a dismissed panel or an empty path changes nothing.
				openDialog.BeginSheet ("", "", new string[] {"jpg", "jpeg", "gif", "bmp", "png", "tif", "tiff", "pdf"}, View.Window, () =>
				{
					if (openDialog.Url != null && !string.IsNullOrEmpty (openDialog.Url.Path))
					{
						NSUrl lFilePath = openDialog.Url;
						NSImage lImage = new NSImage (lFilePath.Path);
						
						// An empty unique name is treated as a failed save and leaves the document
						// unchanged.
						string lUniqueName = UserFileHelper.SaveImageToUserFiles (lImage);
						if (lUniqueName != string.Empty)
						{
							SetUserFileSelectedTag(0);
							// The stored path always ends in .jpg, whatever the picked file's
							// type. For example, unique name A1 gives %PHOTODIR%\A1.jpg, and the
							// verbatim string keeps the backslash literal.
							UserFileSelected (lUniqueName, string.Format (@"%PHOTODIR%\{0}.jpg", lUniqueName));
						}
					}
				});
			}
			
			/// <summary>
			/// Public so callers other than the picker can set the file. It writes both fields
			/// before FieldChanged redraws the image from them.
			/// </summary>
			public void UserFileSelected (string pUniqueName, string pStoredFilePath)
			{
				mLogDocument.UniqueName = pUniqueName;
				mLogDocument.FileName = pStoredFilePath;
				FieldChanged (); //reinit fields
			}
			
			public void SetUserFileSelectedTag (int pTag)
			{
				lastUserFileSelectedTag = pTag;
			}
		#endregion
			
		#region "SaveCancelManager delegate methods"
			/// <summary>
			/// An empty return means the document may be saved; otherwise the text gives the
			/// reason. A null UniqueName is not equal to string.Empty, so it passes this check.
			/// </summary>
			public string CanSave ()
			{
				if (mLogDocument.UniqueName == string.Empty)
				{
					return "Document / file is missing";
				}
				return string.Empty;
			}
			
			public void DoSave ()
			{
				if (mLogDocumentUpdatedReceiver != null)
				{
					// The receiver gets the same LogDocument instance the view has been editing.
					mLogDocumentUpdatedReceiver.LogDocumentUpdated (mLogDocument);
				}
				View.RemoveFromSuperview ();
			}
			
			public bool IsDirty ()
			{
				return mIsDirty;
			}
			
			public void DoCancel ()
			{
				// Restores all three fields, including a description that the Changed handler may
				// have overwritten.
				mLogDocument.UniqueName = mOriginalUniqueName;
				mLogDocument.FileName = mOriginalFileName;
				mLogDocument.Description = mOriginalDescription;
				View.RemoveFromSuperview ();
			}
		#endregion
		
		#region "Designer Outlets"
			[Outlet]
			private NSButton mSelectNewDocument { get; set; }
			
			[Outlet]
			private NSImageView mDocument { get; set; }
			
			[Outlet]
			private NSTextField mDescription { get; set; }
			
			[Outlet]
			private NSButton mOkButton { get; set; }
			
			[Outlet]
			private NSButton mCancelButton { get; set; }
		#endregion
			
		#region "Designer Ouletts Release Method"
			/// <summary>
			/// Disposes each connected outlet and nulls it; a second call finds them null and does
			/// nothing.
			/// </summary>
			private void ReleaseDesignerOutlets ()
			{
				if (mSelectNewDocument != null)
				{
					mSelectNewDocument.Dispose ();
					mSelectNewDocument = null;
				}
				
				if (mDocument != null)
				{
					mDocument.Dispose ();
					mDocument = null;
				}
				
				if (mDescription != null)
				{
					mDescription.Dispose ();
					mDescription = null;
				}
				
				if (mOkButton != null)
				{
					mOkButton.Dispose ();
					mOkButton = null;
				}
				
				if (mCancelButton != null)
				{
					mCancelButton.Dispose ();
					mCancelButton = null;
				}
			}
		#endregion
	}
}
