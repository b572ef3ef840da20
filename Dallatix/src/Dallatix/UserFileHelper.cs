/*
 * Picks images for stored user files and person photos, and saves images into the user files
 * folder. Both lookup methods resolve ApplicationData from the TinyIoC container on each call,
 * normalise their inputs and try the location resolved from the unique name. If that location is
 * empty, they fall back to the stored path with %PHOTODIR% replaced, then choose a result by file
 * extension. An actual picture is loaded only from a resolved location; every other outcome
 * returns one of the placeholder images. Saving writes the image under a new GUID name and returns
 * that name, or empty on failure.
 */
using System;
using Dallatix.Core;

namespace Dallatix
{
	public static class UserFileHelper
	{
		/// <summary>
		/// Placeholder images, each created on first use by its property and then reused for every
		/// later caller.
		/// </summary>
		private static MonoMac.AppKit.NSImage mThumbnailMissingFile;
		private static MonoMac.AppKit.NSImage mThumbnailUnsupportedFileType;
		private static MonoMac.AppKit.NSImage mThumbnailPdf;
		private static MonoMac.AppKit.NSImage mNoPerson;
		
		public static MonoMac.AppKit.NSImage ThumbnailMissingFile
		{
			get
			{
				if (mThumbnailMissingFile == null)
				{
					mThumbnailMissingFile = new MonoMac.AppKit.NSImage(ResourceHelper.GetImagePath("UserFileThumbnails/missing_72x72.png"));
				}
				return mThumbnailMissingFile;
			}
		}
		
		public static MonoMac.AppKit.NSImage ThumbnailUnsupportedFileType
		{
			get
			{
				if (mThumbnailUnsupportedFileType == null)
				{
					mThumbnailUnsupportedFileType = new MonoMac.AppKit.NSImage(ResourceHelper.GetImagePath("UserFileThumbnails/unsupported_72x72.png"));
				}
				return mThumbnailUnsupportedFileType;
			}
		}

		public static MonoMac.AppKit.NSImage ThumbnailPdf
		{
			get
			{
				if (mThumbnailPdf == null)
				{
					mThumbnailPdf = new MonoMac.AppKit.NSImage(ResourceHelper.GetImagePath("UserFileThumbnails/pdf_72x72.png"));
				}
				return mThumbnailPdf;
			}
		}

		public static MonoMac.AppKit.NSImage NoPerson
		{
			get
			{
				if (mNoPerson == null)
				{
					mNoPerson = new MonoMac.AppKit.NSImage(ResourceHelper.GetFullPath("Content/no_photo_person.png"));
				}
				return mNoPerson;
			}
		}

		public static MonoMac.AppKit.NSImage GetImageForUserFile(string pUniqueName, string pStoredFilePath)
		{
			// The missing-file thumbnail is returned unless a later branch picks something else,
			// including when user files are not supported.
			MonoMac.AppKit.NSImage lImage = UserFileHelper.ThumbnailMissingFile;
			
			ApplicationData lApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
			
			if (lApplicationData.AreUserFilesSupported)
			{
				// The unique name is trimmed and upper-cased before the location lookup.
				pUniqueName   = (pUniqueName   ?? string.Empty).Trim().ToUpperInvariant();
				pStoredFilePath = (pStoredFilePath ?? string.Empty).Trim();//Dont't use ToUpperInvariant or you will get a case sensitive issue
				
				// What's the correct location for this filename? Because it might have changed...
				string lLocation = lApplicationData.GetUserFileLocationForUniqueName(pUniqueName);
				
				// If the returned location is adequate use it, otherwise use the stored path
				String lFullPath = (lLocation != string.Empty) ? lLocation : pStoredFilePath.ReplaceCI("%PHOTODIR%", lApplicationData.UserFilesFolder);
				
				// Do we have a file extension?
				String lFileExtension = (lFullPath != string.Empty) ? System.IO.Path.GetExtension(lFullPath).Trim().TrimStart('.').ToLowerInvariant() : string.Empty;
				
				// The fallback path only supplies the extension, e.g. ".PNG" becomes "png"; a path
				// without an extension keeps the missing-file thumbnail. Example: with no resolved
				// location, a stored path of %PHOTODIR%/a.JPG gives "jpg", and even if jpg is
				// supported the missing-file thumbnail stays.
				if (lFileExtension != string.Empty)
				{
					// And is the file a supported type?
					if (lApplicationData.IsUserFileTypeSupportedByExtension(lFileExtension))
					{
						if (lLocation != string.Empty)
						{
							// Only jpg, jpeg, png and gif are loaded as images; if loading throws,
							// the missing-file thumbnail is used. pdf gets the pdf icon, and any
							// other supported extension gets the unsupported icon.
							switch (lFileExtension)
							{
							case "jpg":
							case "jpeg":
							case "png":
							case "gif":
								try
								{
									lImage = new MonoMac.AppKit.NSImage(lLocation);
								}
								catch (System.Exception lException)
								{
									lImage = ThumbnailMissingFile;
								}
								break;
							case "pdf":
								lImage = ThumbnailPdf;
								break;
							default:
								lImage = ThumbnailUnsupportedFileType;
								break;
							}
						}
					}
					else
					{
						// An extension that ApplicationData does not support gets the unsupported
						// icon even when no location was resolved.
						lImage = ThumbnailUnsupportedFileType;
					}
				}
			}
			return lImage;
		}

		/// <summary>
		/// Same lookup as GetImageForUserFile, except that every outcome other than a successfully
		/// loaded jpg, jpeg, png or gif yields the no-person image, including pdf and a load that
		/// throws.
		/// </summary>
		public static MonoMac.AppKit.NSImage GetPhotoForPerson(string pUniqueName, string pStoredFilePath)
		{
			MonoMac.AppKit.NSImage lImage = UserFileHelper.NoPerson;
			
			ApplicationData lApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
			
			if (lApplicationData.AreUserFilesSupported)
			{
				pUniqueName   = (pUniqueName   ?? string.Empty).Trim().ToUpperInvariant();
				pStoredFilePath = (pStoredFilePath ?? string.Empty).Trim();//Dont't use ToUpperInvariant or you will get a case sensitive issue
				
				// What's the correct location for this filename? Because it might have changed...
				string lLocation = lApplicationData.GetUserFileLocationForUniqueName(pUniqueName);
				
				// If the returned location is adequate use it, otherwise use the stored path
				String lFullPath = (lLocation != string.Empty) ? lLocation : pStoredFilePath.ReplaceCI("%PHOTODIR%", lApplicationData.UserFilesFolder);
				
				// Do we have a file extension?
				String lFileExtension = (lFullPath != string.Empty) ? System.IO.Path.GetExtension(lFullPath).Trim().TrimStart('.').ToLowerInvariant() : string.Empty;
				
				if (lFileExtension != string.Empty)
				{
					// And is the file a supported type?
					if (lApplicationData.IsUserFileTypeSupportedByExtension(lFileExtension))
					{
						if (lLocation != string.Empty)
						{
							switch (lFileExtension)
							{
							case "jpg":
							case "jpeg":
							case "png":
							case "gif":
								try
								{
									lImage = new MonoMac.AppKit.NSImage(lLocation);
								}
								catch (System.Exception lException)
								{
									lImage = NoPerson;
								}
								break;
							default:
								lImage = NoPerson;
								break;
							}
						}
					}
					else
					{
						lImage = NoPerson;
					}
				}
			}
			return lImage;
		}

		public static string SaveImageToUserFiles(MonoMac.AppKit.NSImage pImage)
		{
			// Returns the 32-digit upper-case hex GUID used as the file name, without an
			// extension. The result is empty when the image is null, when the write reports an
			// error, or when anything throws.
			string lUniqueFileName = string.Empty;//Same as unique name without the extension
			if (pImage != null)
			{
				try
				{
					Guid lNewGuid = Guid.NewGuid();
					lUniqueFileName = lNewGuid.ToString("N").ToUpperInvariant();
					
					ApplicationData lApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
					string lUserFileLocation = lApplicationData.GetFullPathInUserFilesFolder(lUniqueFileName + ".jpg");
					
					// The image's TIFF representation is what gets written, atomically, to the
					// GUID-named path.
					MonoMac.Foundation.NSData lImageData = pImage.AsTiff();
					MonoMac.Foundation.NSError lError = null;
					lImageData.Save(lUserFileLocation, MonoMac.Foundation.NSDataWritingOptions.Atomic, out lError);
					
					if (lError != null)
					{
						lUniqueFileName = string.Empty;
					}
					else
					{
						// ApplicationData's handling of the new file runs only after a save that
						// reported no error.
						lApplicationData.SpecialTreatmentForFileCreatedInDataFolder(lUserFileLocation);
					}
	            }
	            catch (System.Exception pException)
	            {
	                lUniqueFileName = string.Empty;
	            }
	        }
			
			return lUniqueFileName;
		}
	}
}
