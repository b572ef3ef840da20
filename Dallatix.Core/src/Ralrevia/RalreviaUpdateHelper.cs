/*
 * Keeps a local SQLite content store in sync with a server in two steps.
 * GenerateUpdateRequestDocument builds an XML request carrying the store's group, a version stamp
 * (the newest LASTMOD found locally), and every text constant, binary item and image the program
 * needs, marking the ones that are absent. ApplyRalreviaUpdate reads a downloaded SQLite file into
 * the nested row classes and upserts the rows into RALREVIA inside one transaction, then applies
 * listed deletions. It then clears memoized lookups and, for three particular text constants that
 * arrived, rebuilds the lookup tables derived from them. The request's version is exactly what
 * GetLocalRalreviaDatabaseVersion returns, so applying an update moves the next request's version
 * forward.
 */
using CommonLibrary;
using Dallatix.Core.DataModels.Ralrevia;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.Ralrevia
{
	/// <summary>
	/// Keeps the local RALREVIA store current: builds the update request sent to the server and merges
	/// a downloaded update database into the local one.
	/// </summary>
	public class RalreviaUpdateHelper
	{
		/// <summary>
		/// Row of the GROUPS table; ApplyRalreviaUpdate selects the same column names into it.
		/// </summary>
		public class RalreviaGroup
		{
			public int GROUPID;
			public string GROUPNAME;
			public string GROUPABBR;
			/// <summary>
			/// Nullable so a NULL LASTMOD column can be read and written back unchanged.
			/// </summary>
			public DateTime? LASTMOD;
		}

		/// <summary>
		/// Row of the TESTS table; nullable fields carry NULL columns through the merge.
		/// </summary>
		public class RalreviaTest
		{
			public int TESTID;
			public string TESTNAME;
			public string TESTABBR;
			public int? GROUPID;
			public int? SORTBY;
			public DateTime? LASTMOD;
		}

		/// <summary>
		/// Row of the TEXTCONST table; CONSTNAME decides whether a derived table is rebuilt after
		/// the merge.
		/// </summary>
		public class RalreviaTextConstant
		{
			public int ID;
			public string CONSTNAME;
			public string CONSTVALUE;
			public int? GROUPID;
			public int? TESTID;
			public DateTime? LASTMOD;
		}

		/// <summary>
		/// Row of the BINARYDATA table, including the raw BINDATA payload.
		/// </summary>
		public class RalreviaBinaryData
		{
			public int ID;
			public int? CATEGORY;
			public int? GROUPID;
			public string IMAGENAME;
			public string DESCRIPTION;
			public string FILENAME;
			public int? BINTYPE;
			public byte[] BINDATA;
			public DateTime? LASTMOD;
		}

		/// <summary>
		/// Row of the IMAGES table, including the raw BINIMAGE payload.
		/// </summary>
		public class RalreviaImage
		{
			public int ID;
			public int? PICTYPE;
			public int? GROUPID;
			public int? TESTID;
			public string IMAGENAME;
			public string DESCRIPTION;
			public string FILENAME;
			public byte[] BINIMAGE;
			public DateTime? LASTMOD;
			public int? FIGURESECTIONID;
			public double? PIXELSPERNM;
			public int? SORTBY;
		}

		/// <summary>
		/// Row of the DELETED table; TABLENAME and DELID name a row that the merge removes from the
		/// local store.
		/// </summary>
		public class RalreviaDeleted
		{
			public int ID;
			public int? GROUPID;
			public string TABLENAME;
			public int? DELID;
			public DateTime? DELDATE;
		}

		/// <summary>
		/// Returns the XML request; the caller sends it to the server, which can use the version
		/// and the missing="yes" flags to choose what to send back.
		/// </summary>
		public static XmlDocument GenerateUpdateRequestDocument()
		{
			ApplicationData cfg = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
			StringBuilder buf;

			//get the ORELUPDATEREQUEST template
			XmlDocument doc = new XmlDocument();
			// Fixed skeleton with one container element per section, so each later
			// SelectSingleNode call finds its target.
			buf = new StringBuilder();
			buf.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
			buf.AppendLine(@"<ORELUPDATEREQUEST>");
			buf.AppendLine(@"<GROUP></GROUP>");
			buf.AppendLine(@"<VERSION></VERSION>");
			buf.AppendLine(@"<TEXTCONSTANTS></TEXTCONSTANTS>");
			buf.AppendLine(@"<BINARYDATA></BINARYDATA>");
			buf.AppendLine(@"<IMAGES></IMAGES>");
			buf.AppendLine(@"</ORELUPDATEREQUEST>");
			doc.LoadXml(buf.ToString());

			//set the ralrevia group
			XmlElement eGROUP = (XmlElement)doc.DocumentElement.SelectSingleNode("GROUP");
			string currentRalreviaGroup = cfg.RalreviaGroupAbbreviation;
			// CDATA keeps any markup characters in the group abbreviation from breaking the XML.
			eGROUP.AppendChild(doc.CreateCDataSection(currentRalreviaGroup));

			//set the ralrevia version
			XmlElement eVERSION = (XmlElement)doc.DocumentElement.SelectSingleNode("VERSION");
			DateTime lastLocalRalreviaVersion = GetLocalRalreviaDatabaseVersion();
			// Format is eight date digits, a literal T, then six time digits; when no local store
			// exists this is the fixed floor value from GetLocalRalreviaDatabaseVersion.
			eVERSION.AppendChild(doc.CreateCDataSection(lastLocalRalreviaVersion.ToString(@"yyyyMMdd\THHmmss")));

			//fill in the text constants
			XmlElement eTEXTCONSTANTS;
			XmlElement eITEM;

			// Every public static property of the text constant holder becomes one ITEM, named in
			// upper case.
			var textConstants = typeof(RalreviaHelper.TextConstants).GetProperties(BindingFlags.Public | BindingFlags.Static);
			eTEXTCONSTANTS = (XmlElement)doc.DocumentElement.SelectSingleNode("TEXTCONSTANTS");
			foreach (PropertyInfo pi in textConstants)
			{
				eITEM = doc.CreateElement("ITEM");
				eITEM.AppendChild(doc.CreateCDataSection(pi.Name.ToUpperInvariant()));
				// Flags only a value that is exactly empty; a null value is not flagged.
				if (string.Empty == (string)pi.GetValue(null, null))
				{
					//this is a missing text constant
					eITEM.SetAttribute("missing", "yes");
				}
				eTEXTCONSTANTS.AppendChild(eITEM);
			}

			//fill in the binary data
			var nBinaryDataImageName = typeof(BinaryDataImageNameAttribute);
			// Only properties that carry a BinaryDataImageName attribute with a non-empty name
			// produce an ITEM, and that name is sent as written, not upper-cased.
			var binaryData = typeof(RalreviaHelper.BinaryData).GetProperties(BindingFlags.Public | BindingFlags.Static);
			XmlElement eBINARYDATA;
			eBINARYDATA = (XmlElement)doc.DocumentElement.SelectSingleNode("BINARYDATA");
			foreach (PropertyInfo pi in binaryData)
			{
				string binaryDataImageName = string.Empty;
				var attribs = pi.GetCustomAttributes(nBinaryDataImageName, false);
				if (attribs.Length > 0)
				{
					binaryDataImageName = ((BinaryDataImageNameAttribute)attribs[0]).ImageName;
				}
				if (binaryDataImageName != string.Empty)
				{
					eITEM = doc.CreateElement("ITEM");
					eITEM.AppendChild(doc.CreateCDataSection(binaryDataImageName));
					// As with text constants, an empty property value marks the binary item as
					// missing.
					if (string.Empty == (string)pi.GetValue(null, null))
					{
						//this is a missing image
						eITEM.SetAttribute("missing", "yes");
					}
					eBINARYDATA.AppendChild(eITEM);
				}
			}

			//check for missing images
			string sql = "SELECT IMAGENAME FROM IMAGES WHERE (TESTID=@TestId OR TESTID=0) AND BINIMAGE IS NOT NULL";
			// Upper-cased set of image names that already have image data, either for the
			// configured test or shared (TESTID 0); all image checks below look names up here in
			// upper case, so the match ignores case.
			var imageNames = new HashSet<string>(CSDatabase.Context["RALREVIA"].RunQuery(sql, "@TestId", Dallatix.Core.DataModels.Setting.RalreviaTestId).Select(x => Convert.ToString(x["IMAGENAME"]).ToUpperInvariant()));

			//fill in the images
			var images = typeof(RalreviaHelper.Images).GetProperties(BindingFlags.Public | BindingFlags.Static);
			XmlElement eIMAGES;
			eIMAGES = (XmlElement)doc.DocumentElement.SelectSingleNode("IMAGES");
			foreach (PropertyInfo pi in images)
			{
				eITEM = doc.CreateElement("ITEM");
				// Image property names are sent upper-cased; logo and flag names further down are
				// sent as written and upper-cased only for the lookup.
				string imageName = pi.Name.ToUpperInvariant();
				eITEM.AppendChild(doc.CreateCDataSection(imageName));
				if (!imageNames.Contains(imageName))
				{
					//this is a missing image
					eITEM.SetAttribute("missing", "yes");
				}
				eIMAGES.AppendChild(eITEM);
			}

			// Logo names come from a method rather than from properties; an image is flagged when
			// no row with data exists for it.
			foreach (string imageName in RalreviaHelper.AirlineCompanyLogos.GetRequiredLogoImageNames())
			{
				eITEM = doc.CreateElement("ITEM");
				eITEM.AppendChild(doc.CreateCDataSection(imageName));
				if (!imageNames.Contains(imageName.ToUpperInvariant()))
				{
					//this is a missing image
					eITEM.SetAttribute("missing", "yes");
				}
				eIMAGES.AppendChild(eITEM);
			}

			// Flag images follow the same rule as logos.
			foreach (string imageName in RalreviaHelper.Flags.GetAllFlagImageNames())
			{
				eITEM = doc.CreateElement("ITEM");
				eITEM.AppendChild(doc.CreateCDataSection(imageName));
				if (!imageNames.Contains(imageName.ToUpperInvariant()))
				{
					//this is a missing image
					eITEM.SetAttribute("missing", "yes");
				}
				eIMAGES.AppendChild(eITEM);
			}

			//always add these prefixes
			eITEM = GetPrefixItem(doc, "RPTT_"); eTEXTCONSTANTS.AppendChild(eITEM);
			// Prefix items go after all named items and never carry a missing flag; nine of them
			// go under text constants.
			eITEM = GetPrefixItem(doc, "RPTD_"); eTEXTCONSTANTS.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "RPTDL_"); eTEXTCONSTANTS.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "RPTX_"); eTEXTCONSTANTS.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "RPTBT_"); eTEXTCONSTANTS.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "RPTBTL_"); eTEXTCONSTANTS.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "RPTPT_"); eTEXTCONSTANTS.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "RPTPTL_"); eTEXTCONSTANTS.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "RPTPV_"); eTEXTCONSTANTS.AppendChild(eITEM);

			// Two prefix items go under images.
			eITEM = GetPrefixItem(doc, "RPTI_"); eIMAGES.AppendChild(eITEM);
			eITEM = GetPrefixItem(doc, "REPORT_THUMB_"); eIMAGES.AppendChild(eITEM);

			return doc;
		}

		/// <summary>
		/// Newest LASTMOD across GROUPS, TESTS, TEXTCONST, IMAGES and BINARYDATA, but never earlier
		/// than the starting floor; DELETED is not consulted.
		/// </summary>
		public static DateTime GetLocalRalreviaDatabaseVersion()
		{
			// Floor value returned when the store does not exist, every table is empty, or every
			// LASTMOD is NULL or earlier.
			DateTime lastLocalRalreviaVersion = new DateTime(1990, 1, 1);
			if (DataManager.ExistsRalreviaDb != false)
			{
				DateTime? lv;
				// max over an empty table or all-NULL column yields NULL, which the null check
				// skips.
				lv = CSDatabase.Context["RALREVIA"].GetScalar<DateTime?>(@"SELECT max(LASTMOD) FROM GROUPS");
				if (lv != null && lv.Value > lastLocalRalreviaVersion)
				{
					lastLocalRalreviaVersion = lv.Value;
				}
				lv = CSDatabase.Context["RALREVIA"].GetScalar<DateTime?>(@"SELECT max(LASTMOD) FROM TESTS");
				if (lv != null && lv.Value > lastLocalRalreviaVersion)
				{
					lastLocalRalreviaVersion = lv.Value;
				}
				lv = CSDatabase.Context["RALREVIA"].GetScalar<DateTime?>(@"SELECT max(LASTMOD) FROM TEXTCONST");
				if (lv != null && lv.Value > lastLocalRalreviaVersion)
				{
					lastLocalRalreviaVersion = lv.Value;
				}
				lv = CSDatabase.Context["RALREVIA"].GetScalar<DateTime?>(@"SELECT max(LASTMOD) FROM IMAGES");
				if (lv != null && lv.Value > lastLocalRalreviaVersion)
				{
					lastLocalRalreviaVersion = lv.Value;
				}
				lv = CSDatabase.Context["RALREVIA"].GetScalar<DateTime?>(@"SELECT max(LASTMOD) FROM BINARYDATA");
				if (lv != null && lv.Value > lastLocalRalreviaVersion)
				{
					lastLocalRalreviaVersion = lv.Value;
				}
			}
			return lastLocalRalreviaVersion;
		}

		/// <summary>
		/// Builds an ITEM whose CDATA holds a name prefix and that is marked with prefix="yes"
		/// instead of a name.
		/// </summary>
		private static XmlElement GetPrefixItem(XmlDocument document, string prefix)
		{
			XmlElement eITEM = document.CreateElement("ITEM");
			eITEM.AppendChild(document.CreateCDataSection(prefix));
			eITEM.SetAttribute("prefix", "yes");
			return eITEM;
		}

		/// <summary>
		/// Merges the update database at the given path into RALREVIA, then rebuilds the derived lookup
		/// tables whose source constants arrived in the update. A missing or unreadable file
		/// changes nothing.
		/// </summary>
		public static void ApplyRalreviaUpdate(string pRalreviaUpdateFileName)
		{
			// The arrays stay null unless the whole file is read; null tells the merge below to
			// skip everything.
			RalreviaGroup[] ORELUPDATE_GROUPS = null;
			RalreviaTest[] ORELUPDATE_TESTS = null;
			RalreviaTextConstant[] ORELUPDATE_TEXTCONST = null;
			RalreviaBinaryData[] ORELUPDATE_BINARYDATA = null;
			RalreviaImage[] ORELUPDATE_IMAGES = null;
			RalreviaDeleted[] ORELUPDATE_DELETED = null;

			string sql;
			try
			{
				// A missing file leaves all arrays null, so nothing is changed.
				if (File.Exists(pRalreviaUpdateFileName) != false)
				{
					//register our new context
					CSConfig.SetDB(new CSDataProviderSQLite("Data Source=" + pRalreviaUpdateFileName + ";Pooling=False"), "ORELUPDATE");

					// The file is opened as the separate ORELUPDATE context, so RALREVIA is only
					// written by the merge below.
					sql = "SELECT GROUPID, GROUPNAME, GROUPABBR, LASTMOD FROM GROUPS";
					ORELUPDATE_GROUPS = CSDatabase.Context["ORELUPDATE"].RunQuery<RalreviaGroup>(sql);

					sql = "SELECT TESTID, TESTNAME, TESTABBR, GROUPID, SORTBY, LASTMOD FROM TESTS";
					ORELUPDATE_TESTS = CSDatabase.Context["ORELUPDATE"].RunQuery<RalreviaTest>(sql);

					sql = "SELECT ID, CONSTNAME, CONSTVALUE, GROUPID, TESTID, LASTMOD FROM TEXTCONST";
					ORELUPDATE_TEXTCONST = CSDatabase.Context["ORELUPDATE"].RunQuery<RalreviaTextConstant>(sql);

					sql = "SELECT ID, CATEGORY, GROUPID, IMAGENAME, DESCRIPTION, FILENAME, BINTYPE, BINDATA, LASTMOD FROM BINARYDATA";
					ORELUPDATE_BINARYDATA = CSDatabase.Context["ORELUPDATE"].RunQuery<RalreviaBinaryData>(sql);

					sql = "SELECT ID, PICTYPE, GROUPID, TESTID, IMAGENAME, DESCRIPTION, FILENAME, BINIMAGE, LASTMOD, FIGURESECTIONID, PIXELSPERNM, SORTBY FROM IMAGES";
					ORELUPDATE_IMAGES = CSDatabase.Context["ORELUPDATE"].RunQuery<RalreviaImage>(sql);

					sql = "SELECT ID, GROUPID, TABLENAME, DELID, DELDATE FROM DELETED";
					ORELUPDATE_DELETED = CSDatabase.Context["ORELUPDATE"].RunQuery<RalreviaDeleted>(sql);
				}
			}
			catch (Exception ex)
			{
				// A failure on any table discards whatever was already read, so the merge is
				// all-or-nothing at the read stage too.
				ORELUPDATE_GROUPS = null;
				ORELUPDATE_TESTS = null;
				ORELUPDATE_TEXTCONST = null;
				ORELUPDATE_BINARYDATA = null;
				ORELUPDATE_IMAGES = null;
				ORELUPDATE_DELETED = null;
			}

			// Set while text constants are written; they decide which derived tables are rebuilt
			// once the transaction is over.
			bool processUpdate_AIRLINECOMPANYLOGOLIST = false;
			bool processUpdate_MASTER_AIRCRAFTTYPES_LIST = false;
			bool processUpdate_MASTER_MANUFACTURERS_LIST = false;

			// Every array is non-null only when the file existed and all six reads succeeded.
			if (ORELUPDATE_GROUPS != null && ORELUPDATE_TESTS != null && ORELUPDATE_TEXTCONST != null && ORELUPDATE_BINARYDATA != null && ORELUPDATE_IMAGES != null && ORELUPDATE_DELETED != null)
			{
				// An update with no rows writes nothing, and memoized values are not reset.
				if (ORELUPDATE_GROUPS.Length > 0 || ORELUPDATE_TESTS.Length > 0 || ORELUPDATE_TEXTCONST.Length > 0 || ORELUPDATE_BINARYDATA.Length > 0 || ORELUPDATE_IMAGES.Length > 0 || ORELUPDATE_DELETED.Length > 0)
				{
					try
					{
						//apply the update but protect it with a transaction
						using (CSTransaction t = new CSTransaction(IsolationLevel.ReadCommitted, "RALREVIA"))
						{
							// Each table reuses one parameter collection; parameters are added
							// once and their values are overwritten per row before each execution.
							CSParameterCollection pc;

							if (ORELUPDATE_GROUPS.Length > 0)
							{
								// INSERT OR REPLACE makes a row that clashes on a key with an
								// existing row replace it, so re-applying the same file leaves the
								// same result.
								sql = "INSERT OR REPLACE INTO GROUPS (GROUPID, GROUPNAME, GROUPABBR, LASTMOD) VALUES (@GROUPID, @GROUPNAME, @GROUPABBR, @LASTMOD)";

								pc = new CSParameterCollection();
								pc.Add("@GROUPID");
								pc.Add("@GROUPNAME");
								pc.Add("@GROUPABBR");
								pc.Add("@LASTMOD");
								foreach (RalreviaGroup x in ORELUPDATE_GROUPS)
								{
									pc["@GROUPID"].Value = x.GROUPID;
									pc["@GROUPNAME"].Value = x.GROUPNAME;
									pc["@GROUPABBR"].Value = x.GROUPABBR;
									pc["@LASTMOD"].Value = x.LASTMOD;
									CSDatabase.Context["RALREVIA"].ExecuteNonQuery(sql, pc);
								}
							}
							if (ORELUPDATE_TESTS.Length > 0)
							{
								sql = "INSERT OR REPLACE INTO TESTS (TESTID, TESTNAME, TESTABBR, GROUPID, SORTBY, LASTMOD) VALUES (@TESTID, @TESTNAME, @TESTABBR, @GROUPID, @SORTBY, @LASTMOD)";

								pc = new CSParameterCollection();
								pc.Add("@TESTID");
								pc.Add("@TESTNAME");
								pc.Add("@TESTABBR");
								pc.Add("@GROUPID");
								pc.Add("@SORTBY");
								pc.Add("@LASTMOD");
								foreach (RalreviaTest x in ORELUPDATE_TESTS)
								{
									pc["@TESTID"].Value = x.TESTID;
									pc["@TESTNAME"].Value = x.TESTNAME;
									pc["@TESTABBR"].Value = x.TESTABBR;
									pc["@GROUPID"].Value = x.GROUPID;
									pc["@SORTBY"].Value = x.SORTBY;
									pc["@LASTMOD"].Value = x.LASTMOD;
									CSDatabase.Context["RALREVIA"].ExecuteNonQuery(sql, pc);
								}
							}
							if (ORELUPDATE_TEXTCONST.Length > 0)
							{
								sql = "INSERT OR REPLACE INTO TEXTCONST (ID, CONSTNAME, CONSTVALUE, GROUPID, TESTID, LASTMOD) VALUES (@ID, @CONSTNAME, @CONSTVALUE, @GROUPID, @TESTID, @LASTMOD)";

								pc = new CSParameterCollection();
								pc.Add("@ID");
								pc.Add("@CONSTNAME");
								pc.Add("@CONSTVALUE");
								pc.Add("@GROUPID");
								pc.Add("@TESTID");
								pc.Add("@LASTMOD");
								foreach (RalreviaTextConstant x in ORELUPDATE_TEXTCONST)
								{
									pc["@ID"].Value = x.ID;
									pc["@CONSTNAME"].Value = x.CONSTNAME;
									pc["@CONSTVALUE"].Value = x.CONSTVALUE;
									pc["@GROUPID"].Value = x.GROUPID;
									pc["@TESTID"].Value = x.TESTID;
									pc["@LASTMOD"].Value = x.LASTMOD;
									CSDatabase.Context["RALREVIA"].ExecuteNonQuery(sql, pc);

									//was this text constant updated?
									switch(x.CONSTNAME)
									{
										// The flag is set as the row is written, so it stays true
										// even if a later step fails before Commit.
										case "AIRLINECOMPANYLOGOLIST":
											processUpdate_AIRLINECOMPANYLOGOLIST = true;
											break;
										case "MASTER_AIRCRAFTTYPES_LIST":
											processUpdate_MASTER_AIRCRAFTTYPES_LIST = true;
											break;
										case "MASTER_MANUFACTURERS_LIST":
											processUpdate_MASTER_MANUFACTURERS_LIST = true;
											break;
									}
								}
							}
							if (ORELUPDATE_BINARYDATA.Length > 0)
							{
								sql = "INSERT OR REPLACE INTO BINARYDATA (ID, CATEGORY, GROUPID, IMAGENAME, DESCRIPTION, FILENAME, BINTYPE, BINDATA, LASTMOD) VALUES (@ID, @CATEGORY, @GROUPID, @IMAGENAME, @DESCRIPTION, @FILENAME, @BINTYPE, @BINDATA, @LASTMOD)";

								pc = new CSParameterCollection();
								pc.Add("@ID");
								pc.Add("@CATEGORY");
								pc.Add("@GROUPID");
								pc.Add("@IMAGENAME");
								pc.Add("@DESCRIPTION");
								pc.Add("@FILENAME");
								pc.Add("@BINTYPE");
								pc.Add("@BINDATA");
								pc.Add("@LASTMOD");
								foreach (RalreviaBinaryData x in ORELUPDATE_BINARYDATA)
								{
									pc["@ID"].Value = x.ID;
									pc["@CATEGORY"].Value = x.CATEGORY;
									pc["@GROUPID"].Value = x.GROUPID;
									pc["@IMAGENAME"].Value = x.IMAGENAME;
									pc["@DESCRIPTION"].Value = x.DESCRIPTION;
									pc["@FILENAME"].Value = x.FILENAME;
									pc["@BINTYPE"].Value = x.BINTYPE;
									pc["@BINDATA"].Value = x.BINDATA;
									pc["@LASTMOD"].Value = x.LASTMOD;
									CSDatabase.Context["RALREVIA"].ExecuteNonQuery(sql, pc);
								}
							}
							if (ORELUPDATE_IMAGES.Length > 0)
							{
								sql = "INSERT OR REPLACE INTO IMAGES (ID, PICTYPE, GROUPID, TESTID, IMAGENAME, DESCRIPTION, FILENAME, BINIMAGE, LASTMOD, FIGURESECTIONID, PIXELSPERNM, SORTBY) VALUES (@ID, @PICTYPE, @GROUPID, @TESTID, @IMAGENAME, @DESCRIPTION, @FILENAME, @BINIMAGE, @LASTMOD, @FIGURESECTIONID, @PIXELSPERNM, @SORTBY)";

								pc = new CSParameterCollection();
								pc.Add("@ID");
								pc.Add("@PICTYPE");
								pc.Add("@GROUPID");
								pc.Add("@TESTID");
								pc.Add("@IMAGENAME");
								pc.Add("@DESCRIPTION");
								pc.Add("@FILENAME");
								pc.Add("@BINIMAGE");
								pc.Add("@LASTMOD");
								pc.Add("@FIGURESECTIONID");
								pc.Add("@PIXELSPERNM");
								pc.Add("@SORTBY");
								foreach (RalreviaImage x in ORELUPDATE_IMAGES)
								{
									pc["@ID"].Value = x.ID;
									pc["@PICTYPE"].Value = x.PICTYPE;
									pc["@GROUPID"].Value = x.GROUPID;
									pc["@TESTID"].Value = x.TESTID;
									pc["@IMAGENAME"].Value = x.IMAGENAME;
									pc["@DESCRIPTION"].Value = x.DESCRIPTION;
									pc["@FILENAME"].Value = x.FILENAME;
									pc["@BINIMAGE"].Value = x.BINIMAGE;
									pc["@LASTMOD"].Value = x.LASTMOD;
									pc["@FIGURESECTIONID"].Value = x.FIGURESECTIONID;
									pc["@PIXELSPERNM"].Value = x.PIXELSPERNM;
									pc["@SORTBY"].Value = x.SORTBY;
									CSDatabase.Context["RALREVIA"].ExecuteNonQuery(sql, pc);
								}
							}
							if (ORELUPDATE_DELETED.Length > 0)
							{
								// The DELETED rows are stored locally as well as acted on.
								sql = "INSERT OR REPLACE INTO DELETED (ID, GROUPID, TABLENAME, DELID, DELDATE) VALUES (@ID, @GROUPID, @TABLENAME, @DELID, @DELDATE)";

								pc = new CSParameterCollection();
								pc.Add("@ID");
								pc.Add("@GROUPID");
								pc.Add("@TABLENAME");
								pc.Add("@DELID");
								pc.Add("@DELDATE");
								foreach (RalreviaDeleted x in ORELUPDATE_DELETED)
								{
									pc["@ID"].Value = x.ID;
									pc["@GROUPID"].Value = x.GROUPID;
									pc["@TABLENAME"].Value = x.TABLENAME;
									pc["@DELID"].Value = x.DELID;
									pc["@DELDATE"].Value = x.DELDATE;
									CSDatabase.Context["RALREVIA"].ExecuteNonQuery(sql, pc);
								}

								//apply deletes
								foreach (RalreviaDeleted x in ORELUPDATE_DELETED)
								{
									// Deletions run after all upserts in the same transaction, so
									// a row that is both sent and listed as deleted ends up
									// deleted; only BINARYDATA, IMAGES and TEXTCONST entries act,
									// and the table name is matched after trimming and
									// upper-casing.
									if (x.TABLENAME != null && x.DELID != null)
									{
										switch (x.TABLENAME.Trim().ToUpperInvariant())
										{
											case "BINARYDATA":
												CSDatabase.Context["RALREVIA"].ExecuteNonQuery(@"DELETE FROM BINARYDATA WHERE ID=@ID", "@ID", x.DELID.Value);
												break;
											case "IMAGES":
												CSDatabase.Context["RALREVIA"].ExecuteNonQuery(@"DELETE FROM IMAGES WHERE ID=@ID", "@ID", x.DELID.Value);
												break;
											case "TEXTCONST":
												CSDatabase.Context["RALREVIA"].ExecuteNonQuery(@"DELETE FROM TEXTCONST WHERE ID=@ID", "@ID", x.DELID.Value);
												break;
										}
									}
								}
							}

							// Reached only when every statement above succeeded; an exception
							// skips it and is swallowed by the empty catch.
							t.Commit();
						}
					}
					catch(Exception ex)
					{
					}

					//refresh memoized return values
					RalreviaHelper.ResetMemoization();
					// These resets run whether or not the transaction committed, so later reads
					// rebuild their cached values from the store.
					AircraftCharacteristicValidator.ResetMemoization();
					Dallatix.Core.Earth.TimeZoneHelper.ResetMemoization();
				}

				//process update to memoized return values
				if (processUpdate_AIRLINECOMPANYLOGOLIST)
				{
					// Runs after the memoization reset, so the constants read by these rebuilds
					// come from the updated store.
					ProcessUpdatedConstant_AIRLINECOMPANYLOGOLIST();
				}
				if (processUpdate_MASTER_AIRCRAFTTYPES_LIST)
				{
					ProcessUpdatedConstant_MASTER_AIRCRAFTTYPES_LIST();
				}
				if(processUpdate_MASTER_MANUFACTURERS_LIST)
				{
					ProcessUpdatedConstant_MASTER_MANUFACTURERS_LIST();
				}
			}
		}

		/// <summary>
		/// Rebuilds AIRLINECOMPANYLOGOS from the AIRLINECOMPANYLOGOLIST text constant, one row per
		/// normalized airline name.
		/// </summary>
		private static void ProcessUpdatedConstant_AIRLINECOMPANYLOGOLIST()
		{
			Dictionary<string, string> normalizedNameToImageNameMappings = null;

			try
			{
				//match a pattern similar to ##A|B>>C.png##
				System.Text.RegularExpressions.Regex regexNameImageNames = new System.Text.RegularExpressions.Regex(@"##([^>]+)>>([^#]+)##", System.Text.RegularExpressions.RegexOptions.Compiled);
				// Applied after upper-casing, so it drops spaces, punctuation and any letter
				// outside A to Z.
				System.Text.RegularExpressions.Regex regexNormalize = new System.Text.RegularExpressions.Regex(@"[^A-Z0-9]", System.Text.RegularExpressions.RegexOptions.Compiled);

				normalizedNameToImageNameMappings = new Dictionary<string, string>();
				// Lines are split on LF after CRLF is folded, so both line endings work.
				foreach (string line in RalreviaHelper.TextConstants.AIRLINECOMPANYLOGOLIST.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
				{
					string newline = line.Trim();
					if (newline != string.Empty)
					{
						var m = regexNameImageNames.Match(newline);
						if (m.Success == true)
						{
							string names = m.Groups[1].Value.ToUpperInvariant().Trim();
							string imageName = m.Groups[2].Value.ToUpperInvariant().Trim();

							if (names != string.Empty && imageName != string.Empty)
							{
								// Tracing "##Foo Air|FOOAIR>>foo.png##": names become "FOO AIR"
								// and "FOOAIR", the image "FOO.PNG", and both names normalize to
								// "FOOAIR".
								string[] nameList = names.Split(new char[] { '|' });
								foreach (string name in nameList)
								{
									string normalizedName = regexNormalize.Replace(name, string.Empty);
									// The first mapping of a normalized name wins, so in the trace
									// above the second entry is skipped; names that normalize to
									// nothing are dropped.
									if (normalizedName != string.Empty && normalizedNameToImageNameMappings.ContainsKey(normalizedName) == false)
									{
										normalizedNameToImageNameMappings[normalizedName] = imageName;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				normalizedNameToImageNameMappings = null;
			}

			// A parse failure or an empty result leaves the existing table untouched instead of
			// clearing it.
			if (normalizedNameToImageNameMappings != null && normalizedNameToImageNameMappings.Count > 0)
			{
				try
				{
					var batch = new List<string>();
					batch.Add("DELETE FROM AIRLINECOMPANYLOGOS");
					foreach (var mapping in normalizedNameToImageNameMappings)
					{
						// Single quotes are doubled so names containing them stay valid SQL string
						// literals.
						batch.Add(string.Format("INSERT INTO AIRLINECOMPANYLOGOS(NORMALIZEDNAME, IMAGEBASENAME) VALUES('{0}', '{1}')", mapping.Key.Replace("'", "''"), mapping.Value.Replace("'", "''")));
					}
					CSDatabase.Context["RALREVIA"].RunBatch(batch);
				}
				catch (Exception ex)
				{
				}
			}
		}

		/// <summary>
		/// Rebuilds MASTERAIRCRAFTTYPES, their aliases and MASTERMANUFACTURERS from the
		/// comma-separated MASTER_AIRCRAFTTYPES_LIST constant, whose first line names the columns.
		/// </summary>
		private static void ProcessUpdatedConstant_MASTER_AIRCRAFTTYPES_LIST()
		{
			try
			{
				//split into lines
				var lines = RalreviaHelper.TextConstants.MASTER_AIRCRAFTTYPES_LIST.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

				// An empty constant produces no lines and the tables are left as they are.
				if (lines.Length > 0)
				{
					//split the header line into columns
					var columnHeaders = lines[0].Split(new char[] { ',' }).Select(x => x.Trim().ToUpperInvariant()).ToList();
					int NUMOFCOLUMNS = columnHeaders.Count;
					int idxMANUFACTURER = columnHeaders.IndexOf("MANUFACTURER");
					int idxDESCRIPTION1 = columnHeaders.IndexOf("DESCRIPTION1");
					int idxDESCRIPTION2 = columnHeaders.IndexOf("DESCRIPTION2");
					int idxICAO = columnHeaders.IndexOf("ICAO");
					int idxIATA = columnHeaders.IndexOf("IATA");
					int idxFAA = columnHeaders.IndexOf("FAA");
					int idxSCORE = columnHeaders.IndexOf("SCORE");
					int idxBOOLEANS = columnHeaders.IndexOf("SECONDARYTYPE");
					int idxALIASES = columnHeaders.IndexOf("ALIASES");

					// Names of the bool properties of MasterAircraftType whose MapTo field name
					// starts with "IS"; a header equal to one of these is treated as a per-row
					// flag column.
					var distinguishingCharacteristics = new HashSet<string>();
					{
						var Type = typeof(MasterAircraftType);
						var attributeMapTo = typeof(MapToAttribute);
						foreach (var property in Type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
						{
							if(property.PropertyType == typeof(bool))
							{
								var attribs = property.GetCustomAttributes(attributeMapTo, false);
								if (attribs.Length > 0)
								{
									var fieldName = ((MapToAttribute)attribs[0]).Name;
									if(fieldName.StartsWith(@"IS"))
									{
										distinguishingCharacteristics.Add(fieldName);
									}
								}
							}
						}
					}

					//for each column that contains a distinguishing characteristic we want to know the column index and the datafield name of the column in MASTERAIRCRAFTTYPES
					var distinguishingCharacteristicColumnIndexes = new Dictionary<string, int>();
					// A repeated header name keeps only its first column.
					for (int cidx = 0; cidx < NUMOFCOLUMNS; cidx++)
					{
						if (distinguishingCharacteristics.Contains(columnHeaders[cidx]) == true && distinguishingCharacteristicColumnIndexes.ContainsKey(columnHeaders[cidx]) == false)
						{
							distinguishingCharacteristicColumnIndexes[columnHeaders[cidx]] = cidx;
						}
					}

					// Without these three columns nothing is deleted or inserted.
					if (idxMANUFACTURER >= 0 && idxDESCRIPTION1 >= 0 && idxDESCRIPTION2 >= 0)
					{
						//perform all of the work and then submit as a single batch
						var batch = new List<string>();
						// Children are cleared before their parents, and the whole rebuild is
						// queued so it runs in one RunBatch call.
						batch.Add("DELETE FROM MASTERAIRCRAFTTYPEALIASES");
						batch.Add("DELETE FROM MASTERAIRCRAFTTYPES");
						batch.Add("DELETE FROM MASTERMANUFACTURERS");

						var manufacturerIndexes = new Dictionary<string, int>();
						var manufacturers = new List<string>();
						// Placeholder at index 0, so the first real manufacturer gets ID 1 and IDs
						// equal positions in this list.
						manufacturers.Add("");

						int priMasterAircraftId = 0;
						int priMasterAircraftAliasId = 0;
						for (int lineno = 1; lineno < lines.Length; lineno++)
						{
							//split the line into columns
							var columns = lines[lineno].Split(new char[] { ',' });

							// A row whose comma count differs from the header's is skipped,
							// including a row with a comma inside a value.
							if (columns.Length == NUMOFCOLUMNS)
							{
								// The MANUFACTURER column is cut to 50 characters and re-trimmed,
								// since the cut can leave trailing spaces.
								var model = columns[idxMANUFACTURER].Trim();
								if (model.Length > 50)
								{
									model = model.Substring(0, 50).Trim();
								}
								var description1 = columns[idxDESCRIPTION1].Trim();
								var description2 = columns[idxDESCRIPTION2].Trim();
								// One empty description is filled from the other; with
								// DESCRIPTION1 empty and DESCRIPTION2 "B737", both become "B737".
								if (description1 == string.Empty && description2 != string.Empty)
								{
									description1 = description2;
								}
								else if (description2 == string.Empty && description1 != string.Empty)
								{
									description2 = description1;
								}
								// DESCRIPTION1 becomes MODEL (at most 50 characters) and
								// DESCRIPTION2 becomes ABBREVIATION (at most 25).
								if (description1.Length > 50)
								{
									description1 = description1.Substring(0, 50).Trim();
								}
								if (description2.Length > 25)
								{
									description2 = description2.Substring(0, 25).Trim();
								}
								var icao = string.Empty;
								if (idxICAO >= 0)
								{
									icao = columns[idxICAO].Trim();
									if (icao.Length > 50)
									{
										icao = icao.Substring(0, 50).Trim();
									}
								}
								var iata = string.Empty;
								if (idxIATA >= 0)
								{
									iata = columns[idxIATA].Trim();
									if (iata.Length > 50)
									{
										iata = iata.Substring(0, 50).Trim();
									}
								}
								var faa = string.Empty;
								if (idxFAA >= 0)
								{
									faa = columns[idxFAA].Trim();
									if (faa.Length > 50)
									{
										faa = faa.Substring(0, 50).Trim();
									}
								}

								// A missing SCORE column or a value that is not an integer gives
								// 0.
								int score = 0;
								if (idxSCORE >= 0)
								{
									int ivalue;
									var r = columns[idxSCORE].Trim();
									if (int.TryParse(r, out ivalue) != true)
									{
										ivalue = 0;
									}
									score = ivalue;
								}
								bool secondaryType = false;
								if (idxBOOLEANS >= 0)
								{
									var r = columns[idxBOOLEANS].Trim();
									// Only the exact text "1" after trimming counts as true.
									secondaryType = r == @"1" ? true : false;
								}

								// Rows lacking a manufacturer or both descriptions produce no
								// insert, and their manufacturer is not registered.
								if (model != string.Empty && description1 != string.Empty && description2 != string.Empty)
								{
									//prepare manufacturer
									int priMasterManufacturerId = 0;
									// Manufacturers are matched case-insensitively, and the
									// spelling seen first is the one stored.
									var upperManufacturer = model.ToUpperInvariant();
									if (manufacturerIndexes.ContainsKey(upperManufacturer) == true)
									{
										priMasterManufacturerId = manufacturerIndexes[upperManufacturer];
									}
									else
									{
										priMasterManufacturerId = manufacturers.Count;
										manufacturers.Add(model);
										manufacturerIndexes.Add(upperManufacturer, priMasterManufacturerId);
									}

									//prepare aircraft
									priMasterAircraftId++;
									// IDs are assigned sequentially from 1 in the order rows are
									// accepted; the _NORMALIZED columns hold the same values
									// passed through RemoveNonLettersDigitsToUpper.
									string sql1 = "INSERT INTO MASTERAIRCRAFTTYPES (MASTERAIRCRAFTTYPEID,MASTERMANUFACTURERID,MODEL,ABBREVIATION,ICAO,IATA,FAA,SCORE,SECONDARYTYPE,MODEL_NORMALIZED,ABBREVIATION_NORMALIZED,ICAO_NORMALIZED,IATA_NORMALIZED,FAA_NORMALIZED";
									string sql2 = string.Format("VALUES ({0},{1},'{2}','{3}','{4}','{5}','{6}',{7},{8},'{9}','{10}','{11}','{12}','{13}'",
										priMasterAircraftId,
										priMasterManufacturerId,
										description1.Replace("'", "''"),
										description2.Replace("'", "''"),
										icao.Replace("'", "''"),
										iata.Replace("'", "''"),
										faa.Replace("'", "''"),
										score,
										secondaryType == true ? @"1" : @"0",
										description1.RemoveNonLettersDigitsToUpper(),
										description2.RemoveNonLettersDigitsToUpper(),
										icao.RemoveNonLettersDigitsToUpper(),
										iata.RemoveNonLettersDigitsToUpper(),
										faa.RemoveNonLettersDigitsToUpper()
									);
									// A flag column is added to the insert only when its untrimmed
									// cell is exactly "1"; otherwise the column is left out of the
									// statement.
									foreach (var px in distinguishingCharacteristicColumnIndexes)
									{
										if (columns[px.Value] == @"1")
										{
											sql1 += ",";
											sql1 += px.Key;
											sql2 += ",";
											sql2 += "1";
										}
									}
									batch.Add(sql1 + ") " + sql2 + ")");

									//prepare aircraft aliases
									if (idxALIASES >= 0)
									{
										// Aliases are separated by '|'; each is trimmed, empty
										// ones dropped, cut to 50 characters, and exact duplicates
										// removed, so "A320neo|A320NEO" keeps both.
										var aliases = columns[idxALIASES].Trim();
										if (aliases != string.Empty)
										{
											var normalizedAliases = aliases.Split(new char[] { '|' }).Select(x => x.Trim()).Where(x => x != string.Empty).Select(x => (x.Length > 50) ? x.Substring(0, 50) : x).Distinct().ToArray();
											if (normalizedAliases.Length > 0)
											{
												foreach (var alias in normalizedAliases)
												{
													// Alias IDs run on across all rows, not per aircraft
													// type.
													priMasterAircraftAliasId++;
													string s = string.Format("INSERT INTO MASTERAIRCRAFTTYPEALIASES (MASTERAIRCRAFTTYPEALIASID,MASTERAIRCRAFTTYPEID,ALIAS,ALIAS_NORMALIZED) VALUES ({0},{1},'{2}','{3}')",
														priMasterAircraftAliasId,
														priMasterAircraftId,
														alias.Replace("'", "''"),
														alias.RemoveNonLettersDigitsToUpper()
														);
													batch.Add(s);
												}
											}
										}
									}
								}
							}
						}

						//populate the manufacturers table
						{
							//populate the common manufacturer names hast set
							var commonManufacturers = new HashSet<string>(Dallatix.Core.DataModels.Manufacturer.CommonManufacturerNames.Select(x => x.ToUpperInvariant()));

							//add manufacturers
							foreach (var item in manufacturerIndexes)
							{
								// Manufacturers are inserted after the aircraft rows that
								// reference them, but within the same batch; ISCOMMON is set when
								// the upper-cased name is among the common manufacturer names.
								batch.Add(string.Format("INSERT INTO MASTERMANUFACTURERS (MASTERMANUFACTURERID,MANUFACTURER,ISCOMMON,MANUFACTURER_NORMALIZED) VALUES ({0},'{1}',{2},'{3}')",
								item.Value,
								manufacturers[item.Value].Replace("'", "''"),
								commonManufacturers.Contains(item.Key) == true ? @"1" : @"0",
								manufacturers[item.Value].RemoveNonLettersDigitsToUpper()
								));
							}

							//execute all changes as a giant transaction
							CSDatabase.Context["RALREVIA"].RunBatch(batch);
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Refreshes the cached common manufacturer names and rewrites every ISCOMMON flag from
		/// them.
		/// </summary>
		private static void ProcessUpdatedConstant_MASTER_MANUFACTURERS_LIST()
		{
			try
			{
				Dallatix.Core.DataModels.Manufacturer.ResetCommonManufacturerNames();
				var sqlList = new List<string>();
				// Every flag is cleared first, so a manufacturer that has been dropped from the
				// common list loses its flag.
				sqlList.Add("UPDATE MASTERMANUFACTURERS SET ISCOMMON=0");
				foreach (var mfc in Dallatix.Core.DataModels.Manufacturer.CommonManufacturerNames)
				{
					// Matching compares the stored MANUFACTURER with the listed name by equality.
					// ApplyRalreviaUpdate calls this after the aircraft-type rebuild, so these
					// flags replace the ones that rebuild wrote.
					sqlList.Add(string.Format("UPDATE MASTERMANUFACTURERS SET ISCOMMON=1 WHERE MANUFACTURER='{0}'", mfc.Replace("'", "''")));
				}
				CSDatabase.Context["RALREVIA"].RunBatch(sqlList);
			}
			catch(Exception ex)
			{
			}
		}
	}
}
