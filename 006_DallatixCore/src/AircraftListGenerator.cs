/*
 * Builds the HTML for the aircraft list page: a header row, then one row per aircraft entry with
 * flag, registration, manufacturer, model and airline. Each row also carries action links that
 * point back to aircraftListPage.html with an ACTION parameter. A static select-mode flag decides
 * whether the table offers check boxes, filter links and delete buttons, or only a Select button
 * per row. Because the flag is shared static state, the header has to be built after the flag is
 * set, and GetAircraftList sets it first.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia.RalreviaHelper;
using System.Collections.Generic;

namespace Dallatix.Core
{
	public class AircraftListGenerator
	{
		/// <summary>
		/// Set on each GetAircraftList call and read by the header builder; it keeps the last
		/// call's value between calls.
		/// </summary>
		private static bool mIsSelectMode;
		private static string mTableHeader;

		public AircraftListGenerator()
		{
		}

		/// <summary>
		/// Rebuilt on every read rather than cached, since its columns depend on the current select
		/// mode.
		/// </summary>
		public static string TableHeader
		{
			get
			{
				mTableHeader = FormTableHeaderFields();
				return mTableHeader;
			}
		}

		/// <summary>
		/// In select mode the check-all box, the See Flights column and the last empty column are
		/// left out, matching the cells each row omits in that mode.
		/// </summary>
		private static string FormTableHeaderFields()
		{
			string _tableHeader =
				"<tr bgcolor=\"#002E5F\">" +
					(!mIsSelectMode ? "<td class=\"list_header\"><input type=\"checkbox\" name=\"checkAllAircraft\" onClick=\"aircraftList_checkAll(document.myform.select, document.myform.checkAllAircraft.checked)\">" : "<td class=\"list_header\" ></td>") +
					"<td class=\"list_header\" align=\"center\" height=\"25\"><font color=\"#ffffff\" face=\"helvetica\">Registration</td>" +
					"<td class=\"list_header\" align=\"center\" height=\"25\"><font color=\"#ffffff\" face=\"helvetica\">Manufacturer</td>" +
					"<td class=\"list_header\" align=\"center\" height=\"25\"><font color=\"#ffffff\" face=\"helvetica\">Model</td>" +
					"<td class=\"list_header\" align=\"center\" height=\"25\"><font color=\"#ffffff\" face=\"helvetica\">Airline</td>" +
					(!mIsSelectMode ? "<td class=\"list_header\" align=\"center\" height=\"25\"><font color=\"#ffffff\" face=\"helvetica\">See Flights</td>" : "") +
					"<td class=\"list_header\" height=\"25\"></td>" +
					(!mIsSelectMode ? "<td class=\"list_header\" height=\"25\"></td>" : "") +
			"</tr>";

			return _tableHeader;
		}

		public static string GetAircraftList(Aircraft.ListEntry[] pFilteredElements, bool pIsSelectMode)
		{
			string _aircraftList = string.Empty;

			mIsSelectMode = pIsSelectMode;

			// An empty array gives a plain No results message and no table.
			if (pFilteredElements.Length > 0)
			{
				//Table's header
				_aircraftList += "<table class=\"table_list_style\" cellpadding=\"1\" cellspacing=\"1\">";

				//Normally table HTML attribute "cellpadding" and "cellspacing" can be combined into one class "table_list_style"
				//so that these two attributes to be assigned at once for a table object
				//However for the moment it does not work
				//So I am temporarily assigning "cellpadding" and "cellspacing" values for the tables in the list in a HTML way
				_aircraftList += "<table class=\"table_list_style\" width=\"100%\" border=\"0\" style=\"width:100%;\">";

				//List's header
				_aircraftList += TableHeader;

				AircraftCharacteristicValidator acv = AircraftCharacteristicValidator.Instance;

				//Main Loop : adding up the rows to the list
				for (int i = 0; i < pFilteredElements.Length; i++)
				{
					string _flag = string.Empty;
					string _flagImageHTML = string.Empty;
					// Flag choice: an entry that summarizes several aircraft gets the summary
					// icon, or nothing if that image path is empty. Other entries get the country
					// flag derived from the registration, falling back to the unspecified flag.
					// Simulator, PCATD and military entries always get the unspecified flag.
					if (pFilteredElements[i].ISSUMMARIZESSEVERAL) {
						if (Images.SUMMARIZES_SEVERAL_24x24 != string.Empty) {
							_flagImageHTML = "<img height=\"24px\" width=\"24px\" src=\"" + StringExtensions.ToFileUrl(Images.SUMMARIZES_SEVERAL_24x24) + "\">";
						}
					} else if (!pFilteredElements[i].ISSIMULATOR && !pFilteredElements[i].ISPCATD && !pFilteredElements[i].ISMILITARY) {
						string _flagBaseName = Country.GetFlagFileBaseNameForAircraftRegistration(pFilteredElements[i].REGISTRATION);
						_flag = Flags.ForBaseName(_flagBaseName);
						_flag = (_flag != string.Empty ? _flag : Flags.GetUnspecifiedFlagName());
						_flagImageHTML = "<img height=\"24px\" width=\"24px\" src=\"" + StringExtensions.ToFileUrl(_flag) + "\"/>";
					} else {
						_flagImageHTML = "<img height=\"24px\" width=\"24px\" src=\"" + StringExtensions.ToFileUrl(Flags.GetUnspecifiedFlagName()) + "\">";
					}

					string mcIconHTML = (pFilteredElements[i].ISMULTICREW) ? "<img src=\"" + StringExtensions.ToFileUrl(Images.MULTICREW_ICON_24) + "\">" : "";

					string simIconHTML = (pFilteredElements[i].ISSIMULATOR) ? "<img src=\"" + StringExtensions.ToFileUrl(Images.SIM_ICON_24) + "\">" : "";

					// The registration info link is shown only when there is no simulator icon, so
					// only for entries that are not simulators.
					string regInfoIconHTML = (string.IsNullOrEmpty(simIconHTML)) ? HtmlGenerator.GetRolloverImage(
						"aircraftListPage.html?ACTION=REGINFO&AIRCRAFTID=" + pFilteredElements[i].AIRCRAFTID + "&REGISTRATION=" + EscapeQueryValue(pFilteredElements[i].REGISTRATION),
						StringExtensions.ToFileUrl(Images.SELECTAIRCRAFT_REGISTRATION_ICON),
						StringExtensions.ToFileUrl(Images.SELECTAIRCRAFT_REGISTRATION_ICON),
						"Registration info") : "";

					// Odd rows get the grey colour, so rows alternate, starting with white at
					// index 0.
					string rowColorHTML = (i % 2 != 0) ? "#FBFBFB" : "#FFFFFF";

					string airlineLogo = AirlineCompanyLogos.ForName(pFilteredElements[i].AIRLINENAME);
					// If no logo is found for the airline name, the name itself is shown,
					// HTML-encoded.
					string airlineLogoHTML = !airlineLogo.Equals(string.Empty) ? "<img height=\"24px\" src = \"" + StringExtensions.ToFileUrl(airlineLogo) + "\"/>" : "<font size=\"3\" face=\"helvetica\">"+ System.Net.WebUtility.HtmlEncode(pFilteredElements[i].AIRLINENAME)+"</font>";

					// The manufacturer is looked up in the same logo table as airlines, with the
					// same text fallback.
					airlineLogo = AirlineCompanyLogos.ForName(pFilteredElements[i].MANUFACTURER);
					string manufacturerNameHTML = !airlineLogo.Equals(string.Empty) ? "<img height=\"24px\" src = \"" + StringExtensions.ToFileUrl(airlineLogo) + "\"/>" : "<font size=\"3\" face=\"helvetica\">" + System.Net.WebUtility.HtmlEncode(pFilteredElements[i].MANUFACTURER)+"</font>";

					// The Air filter link uses the TextLookup value for the airline name, or an
					// empty value when the lookup returns null.
					string airlineName = (TextLookup.GetForString(pFilteredElements[i].AIRLINENAME) != null) ? TextLookup.GetForString(pFilteredElements[i].AIRLINENAME).Value : "";

					//Start with a new row
					_aircraftList +=
						"<tr bgcolor=" + rowColorHTML + ">" +
						(!mIsSelectMode ? "<td><input type=\"checkbox\" name=\"select\" onClick=\"aircraftList_boxChecked(" + pFilteredElements[i].AIRCRAFTID + ")\"></td>" :
							("<td align=\"center\">" +
								HtmlGenerator.GetRolloverImage(
								"aircraftListPage.html?ACTION=SELECTED&AIRCRAFTID=" + pFilteredElements[i].AIRCRAFTID,
								"select.png",
								"select_over.png",
								"Select") + "</td>")) +
						"<td>" +
						"<table class=\"table_list_style\"><tr>" +
							"<td>" + _flagImageHTML + "</td>" +
							"<td nowrap=\"nowrap\"><b><font size=\"5\" face=\"helvetica\">" + System.Net.WebUtility.HtmlEncode(pFilteredElements[i].REGISTRATION) + "</font></b></td>" +
							"<td width=\"100%\" align=\"right\"><font size=\"4\" face=\"helvetica\">" + regInfoIconHTML + "</font></td>" +
							"<td width=\"100%\" align=\"right\">" + simIconHTML + "</td>" +
						"</tr></table>" +
						"<td  align=\"center\" nowrap=\"nowrap\">" + manufacturerNameHTML + "</td>" +

						"<td><table class=\"table_list_style\"><tr>" +
							"<td nowrap=\"nowrap\"><font size=\"3\" face=\"helvetica\">" + System.Net.WebUtility.HtmlEncode(pFilteredElements[i].MODEL) + "</font></td>" +
							"<td width=\"100%\" align=\"right\">" + mcIconHTML + "</td>" +
						 "</tr></table></td>" +

						"<td  align=\"center\">" +
							airlineLogoHTML + "</td>" +
						(!mIsSelectMode ?
						"<td align=\"center\" nowrap>" +
							"&nbsp;<a class=\"SelectButton2\" href=aircraftListPage.html?ACTION=SEELISTMAN&MANNAME=" + EscapeQueryValue(pFilteredElements[i].MANUFACTURER) + ">Man</a>" +
							"&nbsp;<a class=\"SelectButton2\" href=aircraftListPage.html?ACTION=SEELISTMDL&MODELNAME=" + EscapeQueryValue(pFilteredElements[i].MODEL) + ">Mdl</a>" +
							"&nbsp;<a class=\"SelectButton2\" href=aircraftListPage.html?ACTION=SEELISTAIR&AIRLINENAME=" + System.Uri.EscapeDataString(airlineName) + ">Air</a>" +
							"&nbsp;<a class=\"SelectButton2\" href=aircraftListPage.html?ACTION=SEELISTREG&REGNAME=" + EscapeQueryValue(pFilteredElements[i].REGISTRATION) + ">Reg</a>" +
							"&nbsp;</td>" : "") +

						"<td align=\"center\">" +
							HtmlGenerator.GetRolloverImage(
						"aircraftListPage.html?ACTION=EDIT&AIRCRAFTID=" + pFilteredElements[i].AIRCRAFTID,
								StringExtensions.ToFileUrl(Images.LOG_EDIT_ROLLED),
								StringExtensions.ToFileUrl(Images.LOG_EDIT_NORMAL),
								"Edit") + "</td>" +

						(!mIsSelectMode ?
							"<td align=\"center\">" +
							HtmlGenerator.GetRolloverImage("aircraftListPage.html?ACTION=DELETE&AIRCRAFTID=" + pFilteredElements[i].AIRCRAFTID,
								StringExtensions.ToFileUrl(Images.LOG_DELETE_ROLLED),
								StringExtensions.ToFileUrl(Images.LOG_DELETE_NORMAL),
								"Delete") + "</td>" : "") +

					"<tr>";
				}

				// Closes both nested tables opened before the header.
				_aircraftList += "</table></table>";
			}
			else
			{
				_aircraftList = "<center></br></br><h3><font face=\"helvetica\">No results</font></h3></center>";
			}
			return _aircraftList;
		}

		/// <summary>
		/// Query values are percent-encoded and null becomes an empty string, so a missing
		/// registration or name still produces a complete link.
		/// </summary>
		private static string EscapeQueryValue(string pValue)
		{
			return System.Uri.EscapeDataString(pValue ?? string.Empty);
		}
	}
}
