/*
 * Persists analysis variants in the ANALYSISVARIANTS table of the ANALYSIS storage context. Each
 * variant belongs to an AnalysisGroup and owns a list of AnalysisItem rows. Static helpers read
 * and write every variant's ShouldBeDownloaded flag as a dictionary keyed by Identifier, build a
 * display label, and create or refresh variants from XML. Both XML paths end in FillFromXmlNode,
 * which copies the text fields, replaces all items and saves the variant.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Analysis
{
	[MapTo("ANALYSISVARIANTS", "ANALYSIS")]
	public class AnalysisVariant : CSObject<AnalysisVariant, int>
	{
		public enum StatusVariant
		{
			/// <summary>
			/// UndefinedValue is the first member, so it has value 0 and is what
			/// default(StatusVariant) yields.
			/// </summary>
			UndefinedValue,
			Current,
			CurrentButNoHovering,
			CurrentButNoTakeoffsAndLandings,
			CurrentButNoTakeoffsAndLandingsAndHovering,
			NotCurrent,
			Possibly,
			MeetsRequirement,
			NotEnough,
			Perhaps,
			ExceedsLimit,
			OK,
			Unknown,
			Warning,
			DoNotHold,
			CurrentExpiresSoon,
			Expired,
			OverLimit,
			CloseToLimit,
			OkBelowLimit,
			BelowMinimum,
			OkAboveMinimum,
		}

		[MapTo("ID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } }
		[ManyToOne(
			LocalKey = "ANALYSISGROUPID",
			ForeignKey = "ID")]
		public AnalysisGroup AnalysisGroup {
			get { return (AnalysisGroup)GetField("AnalysisGroup"); }
			set { SetField("AnalysisGroup", value); }
		}
		[MapTo("IDENTIFIER")]
		[NullValue("")]
		public string Identifier {
			get { return (string)GetField("Identifier"); }
			set { SetField("Identifier", value); }
		}
		[MapTo("SHORTTITLE")]
		[NullValue("")]
		public string ShortTitle {
			get { return (string)GetField("ShortTitle"); }
			set { SetField("ShortTitle", value); }
		}
		[MapTo("TITLE")]
		[NullValue("")]
		public string Title {
			get { return (string)GetField("Title"); }
			set { SetField("Title", value); }
		}
		[MapTo("SHOULDBEDOWNLOADED")]
		[NullValue(false)]
		public bool ShouldBeDownloaded {
			get { return (bool)GetField("ShouldBeDownloaded"); }
			set { SetField("ShouldBeDownloaded", value); }
		}
		[MapTo("ISDOWNLOADED")]
		[NullValue(false)]
		public bool IsDownloaded {
			get { return (bool)GetField("IsDownloaded"); }
			set { SetField("IsDownloaded", value); }
		}
		[OneToMany(LocalKey = "ID", ForeignKey = "ANALYSISVARIANTID")]
		public CSList<AnalysisItem> AnalysisItems {
			get { return (CSList<AnalysisItem>)GetField("AnalysisItems"); }
		}

		/// <summary>
		/// Keys are Identifier values; if two variants share an identifier, the one listed later
		/// overwrites the earlier entry.
		/// </summary>
		public static Dictionary<string, bool> ReadShouldBeDownloadedSettings()
		{
			var result = new Dictionary<string, bool>();
			foreach (var av in CSObject<AnalysisVariant, int>.List()) {
				result[av.Identifier] = av.ShouldBeDownloaded;
			}
			return result;
		}

		/// <summary>
		/// Returns ShortTitle, followed by " - " and the group Title when a group is set; for
		/// example, ShortTitle "A" in group "B" gives "A - B". An identifier with no matching row
		/// gives an empty string.
		/// </summary>
		public static string GetVariantGroupDisplayName(string pVariantIdentifier) {
			var result = string.Empty;
			var av = CSObject<AnalysisVariant>.ReadFirst("Identifier=@Identifier", "@Identifier", pVariantIdentifier);
			if (av != null) {
				result = av.ShortTitle;
				if (av.AnalysisGroup != null) {
					result += $" - {av.AnalysisGroup.Title}";
				}
			}
			return result;
		}

		/// <summary>
		/// Only variants whose identifier is a key in the dictionary change, and keys with no
		/// matching variant are ignored. The whole list is saved in one call after the loop.
		/// </summary>
		public static void StoreShouldBeDownloadedSettings(Dictionary<string, bool> pShouldBeDownloadedSettings)
		{
			var avl = CSObject<AnalysisVariant, int>.List();
			foreach (var av in avl) {
				if (pShouldBeDownloadedSettings.ContainsKey(av.Identifier)) {
					av.ShouldBeDownloaded = pShouldBeDownloadedSettings[av.Identifier];
				}
			}
			avl.Save();
		}

		public static void CreateFromXmlNodeList(AnalysisGroup pAnalysisGroup, XmlNodeList pXmlNodeList)
		{
			foreach (XmlNode node in pXmlNodeList) {
				CreateFromXmlNode(pAnalysisGroup, node);
			}
		}

		/// <summary>
		/// The group is assigned before filling, so the new variant is already linked when
		/// FillFromXmlNode saves it.
		/// </summary>
		public static void CreateFromXmlNode(AnalysisGroup pAnalysisGroup, XmlNode pXmlNode)
		{
			var variant = CSObject<AnalysisVariant>.New();
			variant.AnalysisGroup = pAnalysisGroup;
			FillFromXmlNode(variant, pXmlNode);
		}

		/// <summary>
		/// Only an existing variant is marked as downloaded and refilled; no variant is created for
		/// an identifier that has no row.
		/// </summary>
		public static void UpdateFromXmlNode(string pVariantIdentifier, XmlNode pXmlNode)
		{
			var variant = CSObject<AnalysisVariant>.ReadFirst("Identifier=@Identifier", "@Identifier", pVariantIdentifier);
			if (variant != null) {
				variant.IsDownloaded = true;
				FillFromXmlNode(variant, pXmlNode);
			}
		}

		/// <summary>
		/// A missing element leaves the matching property unchanged, and the identifier is stored
		/// upper-cased.
		/// </summary>
		private static void FillFromXmlNode(AnalysisVariant pAnalysisVariant, XmlNode pXmlNode)
		{
			var e = (XmlElement)pXmlNode.SelectSingleNode("shorttitle");
			if (e != null) { pAnalysisVariant.ShortTitle = e.InnerText; }
			e = (XmlElement)pXmlNode.SelectSingleNode("title");
			if (e != null) { pAnalysisVariant.Title = e.InnerText; }
			e = (XmlElement)pXmlNode.SelectSingleNode("identifier");
			if (e != null) { pAnalysisVariant.Identifier = e.InnerText.ToUpperInvariant(); }
			// Existing items are deleted before new ones are created, so afterwards the variant
			// holds only the items from this node, or none when there is no analysisitems element.
			pAnalysisVariant.AnalysisItems.DeleteAll();
			e = (XmlElement)pXmlNode.SelectSingleNode("analysisitems");
			if (e != null) {
				AnalysisItem.CreateFromXmlNodeList(pAnalysisVariant, e.SelectNodes("analysisitem"));
			}
			pAnalysisVariant.Save();
		}
	}
}
