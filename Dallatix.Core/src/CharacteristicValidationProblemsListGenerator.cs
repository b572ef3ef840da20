using Dallatix.Core.Ralrevia;

namespace Dallatix.Core
{
	//Generates HTML representation of list of aircraft characteristic validation problems.
	public class CharacteristicValidationProblemsListGenerator
	{
		/// <summary>
		/// Gets the HTML representation for problems list in given characteristics. </summary>
		/// <param name="pMatchedRules">The set of rules (safely to assume indices) that were matched by an underlying aircraft validator. </param>
		/// <param name="pRulesShouldBeFixed">HTML will be constructed so indices will map by position. <code>true</code> value should be given based on desired fix. Can be obtained from <see cref="AircraftCharacteristicValidator.Instance">aircraft validator</see> shared instance. Note that the caller is responsible for setting the booleans only for rules that can be fixed - otherwise will never be taken into account afterwards. </param>
		/// <returns>HTML fragment that describes the list of validation problems. </returns>
		public static string GetCharacteristicsValidationProblemsList(int[] pMatchedRules, bool[] pRulesShouldBeFixed)
		{
			// The same shared instance is used to check whether each rule can be fixed and to get
			// its description.
			AircraftCharacteristicValidator fieldValidator = AircraftCharacteristicValidator.Instance;

			string resultHtml = "<table cellpadding=\"0\" cellspacing=\"0\"><table border=\"1\" bordercolor=\"#E5E5E5\" cellspacing=\"0\" width=\"100%\">";

			// pRulesShouldBeFixed is indexed by the position i, not by the rule number, so it
			// needs at least as many items as pMatchedRules.
			for (int i = 0; i < pMatchedRules.Length; i++) {
				resultHtml += "<tr><td align=\"center\">";
				if (fieldValidator.RuleIsFixableForIndex(pMatchedRules[i])) {
					// The id sent back is the position i and not the rule number; the page reads
					// it as POSITION and maps it back through pMatchedRules.
					resultHtml += "<input type=\"checkbox\" onClick=\"characteristicsValidation_boxChecked(" + i.ToString() + ")\"" + (pRulesShouldBeFixed[i] ? "checked" : "") + ">";
				} else {
					// Rules that cannot be fixed get an alert icon instead of a checkbox, so their
					// flags in pRulesShouldBeFixed are never shown.
					resultHtml += "<img src=\"" + RalreviaHelper.Images.ALERT_24.ToFileUrl() + "\">";
				}
				// Rule descriptions are inserted without encoding, so they are written as HTML.
				resultHtml += "</td><td><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;\">" + fieldValidator.RuleDescriptionForIndex(pMatchedRules[i]) + "</span></td></tr>";
			}

			resultHtml += "</table></table>";

			return resultHtml;
		}


	}
}
