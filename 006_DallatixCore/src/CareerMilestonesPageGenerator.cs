/*
 * Builds the HTML for the career milestones page. GetCareerMilestonesPage copies its filter and
 * display arguments into static fields, then reads CareerMilestonesContainerHtml. That getter uses
 * those fields to query milestones through CoolStorage, removes expired and superseded entries in
 * memory, and renders a table with edit, delete and associate links plus an optional select
 * column. When nothing is left after filtering, NoMilestonesToShowHtml supplies either a filter
 * hint or a first-use welcome. GetMilestoneImageForType maps each row's type name to an icon URL,
 * and the static fields must be assigned before the container getter runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Web;
using Vici.CoolStorage;

using Dallatix.Core.Network;


using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using TinyIoC;

namespace Dallatix.Core
{
    public class CareerMilestonesPageGenerator
    {
        private static ApplicationData mApplicationData;
        /// <summary>
        /// Filter and display options read by CareerMilestonesContainerHtml. They are static, so
        /// they are shared by all callers and replaced on every call to GetCareerMilestonesPage.
        /// </summary>
        private static string mAuthority;
        private static string mType;
        private static DateTime? mFromDate;
        private static DateTime? mToDate;

        /// <summary>
        /// Display switches: sort direction, whether expired and superseded milestones stay in the
        /// list, and whether each row gets a select link.
        /// </summary>
        private static bool mMostRecentFirst;
        private static bool mShowExpired;
        private static bool mShowSuperceeded;
        private static bool mIsSelectMode;

        /// <summary>
        /// Placeholder shown when the filtered list is empty. It checks the unfiltered milestone
        /// count to tell an empty store apart from filters that excluded everything.
        /// </summary>
        private static string NoMilestonesToShowHtml
        {
            get
            {
                StringBuilder lBuilder = new StringBuilder();

                lBuilder.Append("<table style=\"border-spacing: 0px; border-style:solid; border-color:#D3E5FF; border-collapse: collapse; border-top-width: 1px; border-right-width: 1px; border-bottom-width: 1px; border-left-width: 1px;\"cellspacing=\"1\" cellpadding=\"5\"><tr>");

                // If any milestone is stored, the filters removed them all, so the text points the
                // user at the filter controls. Otherwise a welcome with an introductory list is
                // shown.
                if (Milestone.List().CountFast > 0)
                {
                    lBuilder.Append("<td><br/><br/><br/><p>No career milestones match the filter conditions that you have selected. Please check the filter conditions at top and try again.</p>");
                    lBuilder.Append("<p>Be sure not to overlook the 'show expired' filter which could cause this message to display unexpectedly.</p><br/><br/><br/></td>");
                }
                else
                {
                    lBuilder.Append("<td>");
                    lBuilder.Append("<img align='center' src='leftpilottall1.png'>");
                    lBuilder.Append("</td>");
                    lBuilder.Append("<td>");
                    lBuilder.Append("<h1 align='left'>Welcome to <font color='#000066'>Career Milestones</font>!</h1>");
                    lBuilder.Append("<p>This is a unified place where you can keep track of items such as: </p>");
                    lBuilder.Append("<ul><li>Pilot Certificates, Licenses, and Endorsements</li>");
                    lBuilder.Append("<li>Flight Tests</li>");
                    lBuilder.Append("<li>Written / Theory Tests</li>");
                    lBuilder.Append("<li>IFR Revalidations / Instrument Proficiency Checks</li></ul>");
                    lBuilder.Append("<p>and other imporant events in your flying career.</p>");
                    lBuilder.Append("<p>To add your first career milestone, click the 'Add a New Career Milestone' button at top.</p>");
                    lBuilder.Append("</td>");

                }
                lBuilder.Append("</tr></table>");
                return lBuilder.ToString();
            }
        }

        /// <summary>
        /// Builds the whole page body from the static filter fields, so GetCareerMilestonesPage
        /// must set them first. Filtering and ordering in the query come first, then in-memory
        /// removal of expired and superseded items, then rendering.
        /// </summary>
        private static string CareerMilestonesContainerHtml
        {
            get
            {
                StringBuilder lBuilder = new StringBuilder();

                lBuilder.Append("<div style=\"background-color: #D3E5FF;text-align:center;border-radius:10px;padding:10px;margin-top:10px;margin-bottom:10px;\">");
                lBuilder.Append("<center>");

                //Page Title
                lBuilder.Append(@"<p align='center' style=""font-size:18px;font-weight:bold;font-family:Segoe UI, Helvetica, Arial;color:#486FA9"">Career Milestones</p>");

                //Table of items


                CSFilter lFilter = new CSFilter();

                // Each condition is added only when its option is set. Only an empty string skips
                // the authority or type condition, and a null date skips its date condition. With
                // SQL LIKE the value matches exactly unless it carries wildcards such as %.
                if (mAuthority != String.Empty)
                {
                    lFilter = lFilter.And("Agency LIKE @Authority", "@Authority", mAuthority);
                }
                if (mType != String.Empty)
                {
                    lFilter = lFilter.And("TypeName LIKE @Type", "@Type", mType);
                }
                if (mFromDate != null)
                {
                    lFilter = lFilter.And("AssociatedDate >= @FromDate", "@FromDate", (DateTime)mFromDate);
                }
                // The upper bound is checked against ExpiresDate, not AssociatedDate, so the range
                // runs from when a milestone was recorded to when it expires.
                if (mToDate != null)
                {
                    lFilter = lFilter.And("ExpiresDate <= @ToDate", "@ToDate", (DateTime)mToDate);

                }

                CSList<Milestone> lMilestones;
                // The trailing minus on the sort field gives descending order, which puts the
                // newest AssociatedDate first.
                if (!mMostRecentFirst)
                {
                    lMilestones = Milestone.OrderedList("AssociatedDate").FilteredBy(lFilter);
                }
                else
                {
                    lMilestones = Milestone.OrderedList("AssociatedDate-").FilteredBy(lFilter);
 
                }

                //Remove expired?
                if (!mShowExpired)
                {
                    // After each removal the index is reset so the scan restarts at 0 and no entry
                    // is skipped in the shifted list. A milestone counts as expired only when its
                    // expiry is before today. With today 10 March, an expiry of 9 March is removed
                    // and one of 10 March stays. Milestones with no expiry always stay.
                    for (int i = 0; i < lMilestones.CountFast; i++)
                    {
                        if (lMilestones[i].ExpiresDate != null)
                        {
                            if (lMilestones[i].ExpiresDate < DateTime.Today)
                            {
                                lMilestones.RemoveAt(i);
                                i = -1; //start again
                            }
                        }
                    }
                }
                // A milestone is hidden as superseded when any milestone in the full, unfiltered
                // list points at it through Extends1, Extends2 or Extends3. Because the
                // referencing milestone comes from the full list, the older one stays hidden even
                // when the newer one is filtered out itself. As above, a removal restarts the
                // inner scan at 0.
                if (!mShowSuperceeded)
                {
                    CSList<Milestone> lAllMilestones = Milestone.List();
                    for (int i = 0; i < lAllMilestones.CountFast; i++)
                    {
                        for (int j = 0; j < lMilestones.CountFast; j++)
                        {
                            if ((lAllMilestones[i].Extends1 != null && lMilestones[j].ID == lAllMilestones[i].Extends1.ID) ||
                                (lAllMilestones[i].Extends3 != null && lMilestones[j].ID == lAllMilestones[i].Extends3.ID) ||
                                (lAllMilestones[i].Extends2 != null && lMilestones[j].ID == lAllMilestones[i].Extends2.ID))
                            {
                                lMilestones.RemoveAt(j);
                                j = -1; //start again
                            }
                        }
                    }
                }

                if (lMilestones.CountFast > 0) 
                { 
                    lBuilder.Append("<table cellspacing=\"1\" cellpadding=\"5\" rules=\"all\" border=\"1\">");
                    lBuilder.Append("<tr style=\"background-color:#FFFFFF; font-family:Segoe UI, Helvetica, Arial;font-size:11pt\">");
                    // Select mode adds an extra leading column, and each row below adds a matching
                    // cell, so the header and the rows stay aligned.
                    if (mIsSelectMode)
                    {
                        lBuilder.Append(@"<th scope=""col""></th>");
                    }
                    lBuilder.Append(@"<th scope=""col"">Actions</th>");
                    lBuilder.Append(@"<th scope=""col"">Date</th>");
                    lBuilder.Append(@"<th scope=""col"">Expires*</th>");
                    lBuilder.Append(@"<th scope=""col"">Agency</th>");
                    lBuilder.Append(@"<th scope=""col"">Type / Description</th>");
                    lBuilder.Append(@"</tr>");

                    for (int i = 0; i < lMilestones.CountFast; i++)
                    {
                        // Rows with an expiry before today get the first colour and all others the
                        // second. Expired rows only reach this point when expired items are shown.
                        string lColour = string.Empty;
                        if (lMilestones[i].ExpiresDate != null)
                        {
                            lColour = (lMilestones[i].ExpiresDate < DateTime.Today ) ? "#FFC0C0" : "#DEFFE0";
                        }
                        else
                        {
                            lColour = "#DEFFE0";
                        }

                        lBuilder.Append(@"<tr style=""background-color:" + lColour + @";font-family:Segoe UI, Helvetica, Arial;font-size:11pt"">");
                        if (mIsSelectMode)
                        {
                            lBuilder.AppendFormat(@"<td align=""center"">{0}</td>", HtmlGenerator.GetRolloverImage(string.Format(@"careerMilestonesPage.html?ACTION=SELECTED&MILESTONEID={0}", lMilestones[i].ID), "select.png", "select_over.png", "Select"));
                        }
                        // The edit, delete and associate links all target
                        // careerMilestonesPage.html with the milestone ID and an ACTION value, so
                        // that page handles the chosen action.
                        lBuilder.AppendFormat(@"<td>{0}&nbsp;&nbsp;{1}&nbsp;&nbsp;{2}</td>", HtmlGenerator.GetRolloverImage(@"careerMilestonesPage.html?ACTION=EDIT&MILESTONEID=" + lMilestones[i].ID, RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit"), HtmlGenerator.GetRolloverImage(@"careerMilestonesPage.html?ACTION=DELETE&MILESTONEID=" + lMilestones[i].ID, RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete"), HtmlGenerator.GetRolloverImage(@"careerMilestonesPage.html?ACTION=ASSOCIATE&MILESTONEID=" + lMilestones[i].ID, RalreviaHelper.Images.ASSOCIATE_WITH_FLIGHT.ToFileUrl(), RalreviaHelper.Images.ASSOCIATE_WITH_FLIGHT.ToFileUrl(), "Delete"));
                        string lAssociatedDate = lMilestones[i].AssociatedDate != null ? ((DateTime)lMilestones[i].AssociatedDate).ToShortDateString() : string.Empty;
                        lBuilder.AppendFormat(@"<td align=""center"">{0}</td>", lAssociatedDate);
                        string lExpiresDate = lMilestones[i].ExpiresDate != null ? ((DateTime)lMilestones[i].ExpiresDate).ToShortDateString() : string.Empty;
                        lBuilder.AppendFormat(@"<td align=""center"">{0}</td>", lExpiresDate);
                        // When a logo is known for the agency name, the cell shows the logo image.
                        // When the lookup returns an empty string, the agency text is HTML-encoded
                        // and shown instead.
                        string lAgencyLogoName = RalreviaHelper.AirlineCompanyLogos.ForName(lMilestones[i].Agency); 
                        string lAgencyContents = lAgencyLogoName != String.Empty ? string.Format(@"<td><img height=""24px"" src=""{0}""</td>", HttpUtility.HtmlAttributeEncode(lAgencyLogoName.ToFileUrl())) : string.Format(@"<td>{0}</td>", HttpUtility.HtmlEncode(lMilestones[i].Agency));
                        lBuilder.Append(lAgencyContents);
                        string lImageFileName = GetMilestoneImageForType(lMilestones[i].TypeName);
                        // The user-entered type, licence number and description are HTML-encoded.
                        // The icon URL comes from GetMilestoneImageForType.
                        lBuilder.AppendFormat(@"<td nowrap align=""left"">{0} {1}<br/>{2}&nbsp;&nbsp;&nbsp;<img align=""right"" src=""{3}""/></td>", HttpUtility.HtmlEncode(lMilestones[i].TypeName), HttpUtility.HtmlEncode(lMilestones[i].LicenseNumber), HttpUtility.HtmlEncode(lMilestones[i].Description), lImageFileName);
                        lBuilder.Append("</tr>");
                    }
                    lBuilder.Append("</table>");
                }
                else
                {
                    lBuilder.Append(NoMilestonesToShowHtml);
                }
                // This footnote matches the asterisk on the Expires header and is added in both
                // the table case and the empty case.
                lBuilder.Append("<font size=\"-2\">* be careful with dates close to the expiration, as this could be affected by time zone issues, including those between your location and our servers.</font>");
                lBuilder.Append("</center>");
                lBuilder.Append("</div>");

                return lBuilder.ToString();
            }
        }


        /// <summary>
        /// Public entry point. It stores every argument in the static fields, resolves
        /// ApplicationData from the TinyIoC container, and returns the container HTML built from
        /// those fields.
        /// </summary>
        public static string GetCareerMilestonesPage(string pAuthority, string pType, DateTime? pFromDate, DateTime? pToDate, bool pMostRecentFirst, bool pShowExpired, bool pShowSuperceeded, bool pIsSelectMode)
        {
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            mAuthority = pAuthority;
            mType = pType;
            mFromDate = pFromDate;
            mToDate = pToDate;
            mMostRecentFirst = pMostRecentFirst;
            mShowExpired = pShowExpired;
            mShowSuperceeded = pShowSuperceeded;
            mIsSelectMode = pIsSelectMode;

            StringBuilder lBuilder = new StringBuilder();

            lBuilder.Append(CareerMilestonesContainerHtml);

            return lBuilder.ToString();
        }

        /// <summary>
        /// Returns the icon file URL for a milestone type. Matching ignores case through
        /// ToUpperInvariant, so "flight test" and "Flight Test" give the same icon. Any type not
        /// listed falls back to the event icon. pType must not be null, since ToUpperInvariant is
        /// called on it.
        /// </summary>
        public static string GetMilestoneImageForType(string pType)
        {
            string result = string.Empty;
            switch (pType.ToUpperInvariant())
            {
                case "ANNUAL FLIGHT REVIEW": { result = RalreviaHelper.Images.MT_ANNUALFLIGHTREVIEW; break; }
                case "BIENNIAL FLIGHT REVIEW": { result = RalreviaHelper.Images.MT_BIENNIALFLIGHTREVIEW; break; }
                case "CERTIFICATE": { result = RalreviaHelper.Images.MT_CERTIFICATE; break; }
                case "EMPLOYMENT CHANGE": { result = RalreviaHelper.Images.MT_EMPLOYMENTCHANGE; break; }
                case "ENDORSEMENT": { result = RalreviaHelper.Images.MT_EMPLOYMENTCHANGE; break; }
                case "EVENT": { result = RalreviaHelper.Images.MT_EVENT; break; }
                case "FLIGHT REVIEW": { result = RalreviaHelper.Images.MT_FLIGHTREVIEW; break; }
                case "FLIGHT TEST": { result = RalreviaHelper.Images.MT_FLIGHTTEST; break; }
                case "INSTRUMENT COMPETENCY CHECK": { result = RalreviaHelper.Images.MT_INSTRUMENTCOMPETENCYCHECK; break; }
                case "INSTRUMENT PROFICIENCY CHECK": { result = RalreviaHelper.Images.MT_INSTRUMENTPROFICIENCYCHECK; break; }
                case "LICENSE": { result = RalreviaHelper.Images.MT_INSTRUMENTPROFICIENCYCHECK; break; }
                case "LINE CHECK": { result = RalreviaHelper.Images.MT_LINECHECK; break; }
                case "LOFT": { result = RalreviaHelper.Images.MT_LOFT; break; }
                case "MCC TRAINING": { result = RalreviaHelper.Images.MT_MCCTRAINING; break; }
                case "MEDICAL FLIGHT TEST": { result = RalreviaHelper.Images.MT_MEDICALFLIGHTTEST; break; }
                case "PRACTICAL TEST": { result = RalreviaHelper.Images.MT_PRACTICALTEST; break; }
                case "RATING": { result = RalreviaHelper.Images.MT_RATING; break; } 
                case "RE-CERTIFICATION TEST": { result = RalreviaHelper.Images.MT_RECERTIFICATIONTEST; break; }
                case "RECURRENT TRAINING": { result = RalreviaHelper.Images.MT_RECURRENTTRAINING; break; }
                case "RENEWAL": { result = RalreviaHelper.Images.MT_RENEWAL; break; }
                case "RESULTS RECEIVED": { result = RalreviaHelper.Images.MT_RESULTSRECEIVED; break; }
                case "REVALIDATION": { result = RalreviaHelper.Images.MT_REVALIDATION; break; } 
                case "SEMI-ANNUAL FLIGHT REVIEW": { result = RalreviaHelper.Images.MT_SEMIANNUALFLIGHTREVIEW; break; } 
                case "SIGN-OFF": { result = RalreviaHelper.Images.MT_SIGNOFF; break; }
                case "STATUS CHANGE": { result = RalreviaHelper.Images.MT_STATUSCHANGE; break; } 
                case "WINGS PROGRAM": { result = RalreviaHelper.Images.MT_WINGSPROGRAM; break; }
                case "WRITTEN EXAM": { result = RalreviaHelper.Images.MT_WRITTENEXAM; break; }
                default: { result = RalreviaHelper.Images.MT_EVENT; break; }
            }

            // Every branch yields an image name, which is turned into a file URL here.
            return result.ToFileUrl();         
        }

    }

    
}
