/*
 * Holds the layout and content settings that a report renderer reads: margins, row sizes, page
 * size, records per page, font size, selected fields, a date range and a flight-time source
 * setting. Margins, row height and cell padding become drawing units through the InPixels
 * properties at 37 per unit. Page width, page height and remarks width are stored already in
 * drawing units. Setting FontSize normalises the string and updates FontSizeInPixels. A static
 * helper builds the account's name and contact block.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core.Logbook;
using Dallatix.Core.Utilities;
using Vici.Core;

namespace Dallatix.Core.Reports
{
	/// <summary>
	/// Each report rendering module must have a configuration object
	/// </summary>
	public abstract class ReportConfiguration
	{
		/// <summary>
		/// Example: the default margin of 0.5 gives 0.5 × 37 = 18.5 pixels through the InPixels
		/// properties.
		/// </summary>
		private const int PixelsInCm = 37;

		// Measurements (in cm)
		public double MarginLeft;
		public double MarginRight;
		public double MarginTop;
		public double MarginBottom;
		public double PageHeight;
        public double PageWidth;
		public double RowHeaderHeight;
		public double RowHeaderSectionHeight;
		public double RowHeight;
		public double CellPadding;
		public int MinCellWidth;

		// Properties
		public int RecordsPerPage;
		/// <summary>
		/// The FontSize setter overwrites this public field, but setting this field directly leaves
		/// FontSize unchanged.
		/// </summary>
		public int FontSizeInPixels;
		public string mFontSize;

		// Settings for Remarks Column Width
		public double RemarksColumnWidth;

		// Field Configuration
		public List<DisplayFieldConfiguration> FieldSettings;
		public List<DisplayFieldConfiguration> CommentsSettings;

		// Dates
		public DateTime mMinDate;
        public DateTime mMaxDate;

        public string SourceForFAACAT;

		#region Constructors

		protected ReportConfiguration()
		{
			// set defaults
			MarginLeft = MarginRight = MarginTop = MarginBottom = 0.5;
            PageWidth = 842;    // in pixels
            PageHeight = 595;   // in pixels
			// The renderer adds RowHeaderHeight straight to pixel Y positions, without conversion.
			RowHeaderHeight = 40;
			RowHeight = 0.5;
			CellPadding = 0.3;
			RecordsPerPage = 15;
			RowHeaderSectionHeight = 15;
			// Assigning through the property also sets FontSizeInPixels to 10, and the next line
			// sets the same value again.
			FontSize = "0";
			FontSizeInPixels = 10;
			MinCellWidth = 10;
			RemarksColumnWidth = 250;	// Width in Pixels

			FieldSettings = new List<DisplayFieldConfiguration>();
			CommentsSettings = new List<DisplayFieldConfiguration>();

			mMinDate = DateTime.Now;
			mMaxDate = DateTime.Now;

            // The value is read once, at construction, and stored as a string in this object.
            SourceForFAACAT = FlightTimeHelper.GetSourceForFAACATUserSetting();
		}

		#endregion

		#region " Property Overrides "

		public double RowHeightInPixels { get { return this.RowHeight * PixelsInCm; } }
		public double CellPaddingInPixels { get { return this.CellPadding * PixelsInCm; } }
		public double MarginLeftInPixels { get { return this.MarginLeft * PixelsInCm; } }
		public double MarginRightInPixels { get { return this.MarginRight * PixelsInCm; } }
		public double MarginTopInPixels { get { return this.MarginTop * PixelsInCm; } }
		public double MarginBottomInPixels { get { return this.MarginBottom * PixelsInCm; } }

		/// <summary>
		/// Keeps the stored value to the nine accepted strings, which the renderer uses as a key
		/// into its records-per-page table. Example: " +3 " is trimmed to "+3" and gives 13 pixels,
		/// while "5" becomes "0" and gives 10.
		/// </summary>
		public string FontSize
		{
			get { return this.mFontSize; }
			set
			{
				mFontSize = ValidateFontSizeString(value);
				switch (mFontSize)
				{
					case "0":
						FontSizeInPixels = 10;
						break;
					case "+1":
						FontSizeInPixels = 11;
						break;
					case "+2":
						FontSizeInPixels = 12;
						break;
					case "+3":
						FontSizeInPixels = 13;
						break;
					case "+4":
						FontSizeInPixels = 14;
						break;
					case "-1":
						FontSizeInPixels = 9;
						break;
					case "-2":
						FontSizeInPixels = 8;
						break;
					case "-3":
						FontSizeInPixels = 7;
						break;
					case "-4":
						FontSizeInPixels = 6;
						break;
					default:
						FontSizeInPixels = 10;
						break;
				}
			}
		}

		#endregion
                
        protected string ValidateFontSizeString(string pString)
        {
            // A null argument throws here, since Trim is called on it.
            string lTrimmed = pString.Trim();
            switch (lTrimmed)
            {
                case "0":
                case "+1":
                case "-1":
                case "+2":
                case "-2":
                case "+3":
                case "-3":
                case "+4":
                case "-4":
                    break;
                default:
                    lTrimmed = "0";
                    break;
            }
            return lTrimmed;
        }

		#region " Helper Functions "

		/// <summary>
		/// Starts with the trimmed full name, then adds the company, address, email, phone and fax,
		/// each on its own line. Any of these that equal the empty string are skipped.
		/// </summary>
		public static string GetRegistrationInfoBlock()
		{
			string lInfo = string.Empty;
            ApplicationData lAccountRecord = ApplicationData.Instance;
			lInfo = (lAccountRecord.FirstName + " " + lAccountRecord.LastName).Trim();

            if (lAccountRecord.Company != string.Empty)
                lInfo += Environment.NewLine + lAccountRecord.Company;

            if (lAccountRecord.Address != string.Empty)
                lInfo += Environment.NewLine + lAccountRecord.Address;

            if (lAccountRecord.UserEmail != string.Empty)
                lInfo += Environment.NewLine + lAccountRecord.UserEmail;

            if (lAccountRecord.Phone != string.Empty)
                lInfo += Environment.NewLine + lAccountRecord.Phone;

            if (lAccountRecord.Fax != string.Empty)
                lInfo += Environment.NewLine + lAccountRecord.Fax;

			return lInfo;
		}

		#endregion
	}
}
