/*
 * Builds the HTML for the aircraft type list. It emits a header row, then one row per matching
 * aircraft type with Select and Edit buttons. After those come one row per matching master
 * aircraft type, shown in grey, with only a Select button. Both searches take the same
 * manufacturer and search string, and the ISMASTER value in each Select link tells the page which
 * kind of type the TYPEID refers to.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia.RalreviaHelper;
using System.Collections.Generic;
using System.Text;

namespace Dallatix.Core
{
	public class AircraftTypeListGenerator
	{
		private static string mTableHeader;

		public AircraftTypeListGenerator()
		{
		}

		/// <summary>
		/// The header has no varying parts, so it is built once and cached for the life of the
		/// process.
		/// </summary>
		public static string TableHeader
		{
			get
			{
				if (mTableHeader == null)
				{
					mTableHeader = FormTableHeaderFields();
				}

				return mTableHeader;
			}
		}

		/**
		 * FormTableHeaderFields Builds the aircraft type list header
		 * @return the header row HTML.
		 */
		private static string FormTableHeaderFields()
		{
			string _tableHeader = "<tr bgcolor=\"#002E5F\"><td height=\"35\"></td><td align=\"center\" height=\"35\"><font color=\"#ffffff\" face=\"helvetica\">Manufacturer & Model</td>" +
			"<td height=\"35\"></td><tr>";

			return _tableHeader;
		}

		/// <summary>
		/// The table and header are emitted even when both searches return nothing; this method
		/// shows no empty-list message.
		/// </summary>
		public static string GetAircraftTypeList(string pManufacturerName, string pSearchString, bool pShowSecondaryType)
		{
			StringBuilder _aircraftTypeList = new StringBuilder();

			//Table's header
			_aircraftTypeList.Append("<table cellpadding=\"0\" cellspacing=\"0\">");

			_aircraftTypeList.Append("<table border=\"1\" bordercolor=\"#FFFFFF\" cellspacing=\"0\" width=\"100%\">");

			//List's header
			_aircraftTypeList.Append(TableHeader);

			//Main Loop : adding up the rows to the list
			AircraftType.ListEntry[] _elements = AircraftType.ListEntry.Search(pManufacturerName, pSearchString);
			for (int i = 0; i < _elements.Length; i++)
			{
				string rowColorHTML = ((i % 2) != 0) ? "#FBFBFB" : "#FFFFFF";

				//Start with a new row
				_aircraftTypeList.AppendFormat("<tr bgcolor=\"{0}\">", rowColorHTML);

				string _href = string.Format("typesListPage?ACTION=SELECT&TYPEID={0}&ISMASTER=FALSE", _elements[i].AIRCRAFTTYPEID);
				string _onRollImage = StringExtensions.ToFileUrl(Images.BUTTON_SELECT_24_ROLLED);
				string _offRollImage = StringExtensions.ToFileUrl(Images.BUTTON_SELECT_24_NORMAL);
				string _select = HtmlGenerator.GetRolloverImage(_href, _offRollImage, _onRollImage, "Select");
				_aircraftTypeList.AppendFormat("<td align=\"center\">{0}</td>", _select);

				_aircraftTypeList.AppendFormat("<td width=\"100%\"><font size=4 face=helvetica>{0}</font></td>", _elements[i].FormattedManufacturerModel);

				_href = string.Format("typesListPage.html?ACTION=EDIT&TYPEID={0}", _elements[i].AIRCRAFTTYPEID);
				_onRollImage = StringExtensions.ToFileUrl(Images.LOG_EDIT_ROLLED);
				_offRollImage = StringExtensions.ToFileUrl(Images.LOG_EDIT_NORMAL);
				string _edit = HtmlGenerator.GetRolloverImage(_href, _onRollImage, _offRollImage, "Edit");
				_aircraftTypeList.AppendFormat("<td align=\"center\">{0}</td>", _edit);

				_aircraftTypeList.Append("<tr>");
			}

			// pShowSecondaryType is passed only to the master type search; the local type search
			// does not take it.
			Dallatix.Core.DataModels.Ralrevia.MasterAircraftType.ListEntry[] _masterTypes = Dallatix.Core.DataModels.Ralrevia.MasterAircraftType.ListEntry.Search(pManufacturerName, pSearchString, pShowSecondaryType);
			for (int i = 0; i < _masterTypes.Length; i++)
			{
				// Row colours restart at white for the master section, because this loop counts
				// its own index from 0.
				string rowColorHTML = ((i % 2) != 0) ? "#FBFBFB" : "#FFFFFF";

				//Start with a new row
				_aircraftTypeList.AppendFormat("<tr bgcolor=\"{0}\">", rowColorHTML);

				string _href = string.Format("typesListPage?ACTION=SELECT&TYPEID={0}&ISMASTER=TRUE", _masterTypes[i].MASTERAIRCRAFTTYPEID);
				string _onRollImage = StringExtensions.ToFileUrl(Images.BUTTON_SELECT_24_ROLLED);
				string _offRollImage = StringExtensions.ToFileUrl(Images.BUTTON_SELECT_24_NORMAL);
				string _select = HtmlGenerator.GetRolloverImage(_href, _onRollImage, _offRollImage, "Select");
				_aircraftTypeList.AppendFormat("<td align=\"center\">{0}</td>", _select);

				_aircraftTypeList.AppendFormat("<td width=\"100%\"><font size=\"4\" color=\"darkgrey\" face=\"helvetica\">{0}</font></td>", _masterTypes[i].FormattedManufacturerModel);

				// The empty cell keeps master rows at the same three columns as the header, in
				// place of the Edit button that local types have.
				_aircraftTypeList.Append("<td align=\"center\">");
				_aircraftTypeList.Append("</td>");

				_aircraftTypeList.Append("<tr>");
			}

			//Terminate the list
			_aircraftTypeList.Append("</table></table>");

			return _aircraftTypeList.ToString();
		}
	}
}
