using System;
using System.IO;
using CommonLibrary.Logging;
using Dallatix.Core;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Helpers
{
	/// <summary>
	/// User files (photos and documents) as file paths for the web views: where a stored file is,
	/// which picture stands for it, and copying a picked file into the user files folder.
	/// </summary>
	public static class UserFileHelper
	{
		public static bool IsImageFile(string pFilePath)
		{
			switch (Path.GetExtension(pFilePath ?? string.Empty).Trim().TrimStart('.').ToLowerInvariant())
			{
				case "jpg":
				case "jpeg":
				case "png":
				case "gif":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The file itself for a present image, the PDF icon for a present PDF, else the no-thumbnail
		/// picture.
		/// </summary>
		public static string GetImageForUserFile(string pUniqueName, string pStoredFilePath)
		{
			string lLocation = ApplicationData.Instance.GetUserFileLocationForUniqueNameIfPresentAndSupported(pUniqueName);
			if (lLocation == string.Empty)
			{
				return RalreviaHelper.Images.NO_THUMBNAIL_128;
			}
			if (IsImageFile(lLocation))
			{
				return lLocation;
			}
			return Path.GetExtension(lLocation).Equals(".pdf", StringComparison.OrdinalIgnoreCase)
				? RalreviaHelper.Images.FILETYPE_ICON_PDF_SMALL
				: RalreviaHelper.Images.NO_THUMBNAIL_128;
		}

		/// <summary>The person's photo when it is a present image, else the no-photo picture.</summary>
		public static string GetPhotoForPerson(string pUniqueName, string pStoredFilePath)
		{
			string lLocation = ApplicationData.Instance.GetUserFileLocationForUniqueNameIfPresentAndSupported(pUniqueName);
			return (lLocation != string.Empty && IsImageFile(lLocation)) ? lLocation : RalreviaHelper.Images.NO_PHOTO_PERSON;
		}

		/// <summary>
		/// Copies the file into the user files folder as a new 32-character upper-case GUID name with
		/// the file's own lower-case extension, and returns that name without the extension; empty on
		/// any failure.
		/// </summary>
		public static string SaveImageToUserFiles(string pFilePath)
		{
			try
			{
				string lUniqueFileName = Guid.NewGuid().ToString("N").ToUpperInvariant();
				string lExtension = Path.GetExtension(pFilePath).Trim().TrimStart('.').ToLowerInvariant();
				string lUserFileLocation = ApplicationData.Instance.GetFullPathInUserFilesFolder(lUniqueFileName + "." + lExtension);
				File.Copy(pFilePath, lUserFileLocation);
				ApplicationData.Instance.SpecialTreatmentForFileCreatedInDataFolder(lUserFileLocation);
				return lUniqueFileName;
			}
			catch (Exception lException)
			{
				DLogger.WriteLog(lException);
				return string.Empty;
			}
		}
	}
}
