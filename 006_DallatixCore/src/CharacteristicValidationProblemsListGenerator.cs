/*
 * Turns a list of matched aircraft characteristic rule indexes into HTML table rows, one per rule.
 * Fixable rules get a toggle checkbox and the rest get an alert icon.
 */
namespace Dallatix.Core
{
  public class CharacteristicValidationProblemsListGenerator
  {
    public CharacteristicValidationProblemsListGenerator() { }
    
    public static string GetCharacteristicsValidationProblemsList(int[] pMatchedRules, bool[] pRulesShouldBeFixed)
    {
      AircraftCharacteristicValidator lValidator = AircraftCharacteristicValidator.Instance;
      string lContents = "<table cellpadding=\"0\" cellspacing=\"0\"><table border=\"1\" bordercolor=\"#E5E5E5\" cellspacing=\"0\" width=\"100%\">";
      for (int lCtr = 0; lCtr < pMatchedRules.Length; lCtr++)
      {
        lContents += "<tr><td align=\"center\">";
        bool lRuleIsFixable = lValidator.RuleIsFixableForIndex(pMatchedRules[lCtr]);
        // The checkbox reports the row position lCtr, not the rule index, to
        // characteristicsValidation_boxChecked. pRulesShouldBeFixed is read at that same position,
        // so it needs at least as many entries as pMatchedRules.
        if(lRuleIsFixable) lContents += "<input type=\"checkbox\" onClick=\"characteristicsValidation_boxChecked(" + lCtr + ")\"" + (!pRulesShouldBeFixed[lCtr] ? "" : "checked") + ">";
        else lContents += "<img src=\"alert24.png\">";
        lContents += "</td><td><font size=\"4\" face=\"helvetica\">" + lValidator.RuleDescriptionForIndex(pMatchedRules[lCtr]) + "</font></td></tr>";
      }
      lContents += "</table></table>";

      return lContents;
    }
  }
}
