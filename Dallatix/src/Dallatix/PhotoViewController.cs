/*
 * Edits one LogPhoto in a view loaded from the PhotoView nib. It shows the image and description,
 * lets the user pick a replacement image, and saves or cancels through a SaveCancelManager that
 * calls back CanSave, DoSave, IsDirty and DoCancel. LogPhoto and Window must be set before
 * AwakeFromNib, which passes mWindow to the manager and reads the photo. Edits are written into
 * the LogPhoto at once, so the original values are saved at startup for DoCancel to restore.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoMac;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	[Register ("PhotoViewController")]
	public class PhotoViewController : NSViewController, ISaveCancelManageable
	{
		#region "Members"
			/// <summary>
			/// Optional; DoSave sends no notification when it is null.
			/// </summary>
			private ILogPhotoUpdatedReceiver mLogPhotoUpdatedReceiver;
			private LogPhoto mLogPhoto;
			private NSWindow mWindow;
			private int lastUserFileSelectedTag;
			private SaveCancelManager mSaveCancelManager;
			private bool mIsDirty = false;
			private string mOriginalUniqueName;
			private string mOriginalFileName;
			private string mOriginalDescription;
		#endregion
			
		#region Constructors
			// Called when created from unmanaged code
			public PhotoViewController (IntPtr handle) : base (handle)
			{
				Initialize ();
			}
			
			// Called when created directly from a XIB file
			[Export ("initWithCoder:")]
			public PhotoViewController (NSCoder coder) : base (coder)
			{
				Initialize ();
			}
			
			// Call to load from the XIB/NIB file
			public PhotoViewController () : base ("PhotoView", NSBundle.MainBundle)
			{
				Initialize ();
			}
			
			// Shared initialization code
			private void Initialize ()
			{
			}
		#endregion
		
		#region "Getters and Setters"
			public ILogPhotoUpdatedReceiver LogPhotoUpdatedReceiver
			{
				set{mLogPhotoUpdatedReceiver = value;}
			}
			
			public LogPhoto LogPhoto
			{
				get
				{
					return mLogPhoto;
				}
				
				set
				{
					mLogPhoto = value;
				}
			}
			
			public NSWindow Window
			{
				set{mWindow = value;}
			}
		#endregion
			
		#region	Lacks a uxib
			new public PhotoView View {
				get {return (PhotoView)base.View;}
			}
		
			public override void AwakeFromNib ()
			{
				// Created first because InitControls wires the OK and Cancel buttons to this
				// manager.
				mSaveCancelManager = new SaveCancelManager (this, mWindow);
				InitControls ();
			}
			
		#endregion
		
		#region "Controls InitControls method"
			private void InitControls ()
			{
				mSelectNewPhoto.Activated += delegate
				{
					OpenChoosePhotoDialog ();
				};
				
				// Taken before any handler runs, so cancelling returns the photo to its state when
				// the view loaded.
				mOriginalUniqueName = mLogPhoto.UniqueName;
				mOriginalFileName = mLogPhoto.FileName;
				mOriginalDescription = mLogPhoto.Description;
				
				mImage.Image = UserFileHelper.GetImageForUserFile (mLogPhoto.UniqueName, mLogPhoto.FileName);
			    mDescription.StringValue = mLogPhoto.Description;
			    
			    mOkButton.Activated += delegate
				{
					mSaveCancelManager.TrySave ();
				};
				
				mCancelButton.Activated += delegate
				{
					mSaveCancelManager.TryCancel ();
				};
				
				// The description is written into the LogPhoto on every change; cancelling restores
				// the original values.
				mDescription.Changed += delegate
				{
					mLogPhoto.Description = mDescription.StringValue;
				};
			}
			
			public void FieldChanged ()
			{
				mImage.Image = UserFileHelper.GetImageForUserFile (mLogPhoto.UniqueName, mLogPhoto.FileName);
				mDescription.StringValue = mLogPhoto.Description;
			}
			
			private void OpenChoosePhotoDialog ()
			{
				NSOpenPanel openDialog = new NSOpenPanel ();	
				openDialog.CanChooseFiles = true;
				openDialog.CanChooseDirectories = true;
				// Only image extensions are offered. A dismissed panel or a URL without a path
				// leaves the photo untouched.
				openDialog.BeginSheet ("", "", new string[] {"jpg", "jpeg", "gif", "bmp", "png", "tif", "tiff"}, View.Window, () =>
				{
					if (openDialog.Url != null && !string.IsNullOrEmpty (openDialog.Url.Path))
					{
						NSUrl lFilePath = openDialog.Url;
						NSImage lImage = new NSImage (lFilePath.Path);
						
						// An empty name from the save means no copy was made, and the photo is
						// left as it was.
						string lUniqueName = UserFileHelper.SaveImageToUserFiles (lImage);
						if (lUniqueName != string.Empty)
						{
							SetUserFileSelectedTag(0);
							// The extension is always .jpg regardless of the source format. For
							// example, unique name A1 is stored as %PHOTODIR%\A1.jpg.
							UserFileSelected (lUniqueName, string.Format (@"%PHOTODIR%\{0}.jpg", lUniqueName));
						}
					}
				});
			}
			
			/// <summary>
			/// Public so other pickers can assign an image. Both fields are written before
			/// FieldChanged rebuilds the image from them.
			/// </summary>
			public void UserFileSelected (string pUniqueName, string pStoredFilePath)
			{
				mLogPhoto.UniqueName = pUniqueName;
				mLogPhoto.FileName = pStoredFilePath;
				FieldChanged (); //reinit fields
			}
			
			public void SetUserFileSelectedTag (int pTag)
			{
				lastUserFileSelectedTag = pTag;
			}
		#endregion
			
		#region "SaveCancelManager delegate methods"
			/// <summary>
			/// Returns the reason saving is refused, or an empty string to allow it. A null
			/// UniqueName differs from string.Empty and is allowed.
			/// </summary>
			public string CanSave ()
			{
				if (mLogPhoto.UniqueName == string.Empty)
				{
					return "Photo / image is missing";
				}
				return string.Empty;
			}
			
			public void DoSave ()
			{
				if (mLogPhotoUpdatedReceiver != null)
				{
					// The same LogPhoto instance that the view edited is handed on.
					mLogPhotoUpdatedReceiver.LogPhotoUpdated (mLogPhoto);
				}
				View.RemoveFromSuperview ();
			}
			
			public bool IsDirty ()
			{
				return mIsDirty;
			}
			
			public void DoCancel ()
			{
				// Puts back all three original values, undoing description edits made through the
				// Changed handler.
				mLogPhoto.UniqueName = mOriginalUniqueName;
				mLogPhoto.FileName = mOriginalFileName;
				mLogPhoto.Description = mOriginalDescription;
				View.RemoveFromSuperview ();
			}
		#endregion
		
		#region "Designer Outlets"
			[Outlet]
			private NSButton mSelectNewPhoto { get; set; }
			
			[Outlet]
			private NSImageView mImage { get; set; }
			
			[Outlet]
			private NSTextField mDescription { get; set; }
			
			[Outlet]
			private NSButton mOkButton { get; set; }
			
			[Outlet]
			private NSButton mCancelButton { get; set; }
		#endregion
			
		#region "Designer Ouletts Release Method"
			/// <summary>
			/// Each connected outlet is disposed and set to null, so repeating the call has no
			/// further effect.
			/// </summary>
			private void ReleaseDesignerOutlets ()
			{
				if (mSelectNewPhoto != null)
				{
					mSelectNewPhoto.Dispose ();
					mSelectNewPhoto = null;
				}
				
				if (mImage != null)
				{
					mImage.Dispose ();
					mImage = null;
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
