/*
 * Builds one complete HTML string for a settings page whose controls report each click or
 * selection change to a script object at window.SettingsWindowController, while also sitting
 * inside a POST form. GetSettings joins head pieces (a stylesheet and two script blocks), a body
 * tag, a marker tag, the form wrapping the option markup from SettingsHtml, and a closing script
 * that runs tpfReorder once. SettingsHtml reads current values from Setting and passes them
 * through small helpers: choice rows are built first, OutputRadio wraps them in an inner table,
 * NewOption places that in a two-cell row, and the rows are grouped by paired
 * SetupSectionTableStart and SetupSectionTableEnd calls. Every section starts hidden and opens or
 * closes when its header is clicked.
 */
using System;
using System.Configuration;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Managers;
namespace Dallatix.Core
{
  public class SettingsPageGenerator
  {
    /// <summary>
    /// Every member is static and the class holds no state, so GetSettings can be called without an
    /// instance; this constructor only makes one possible.
    /// </summary>
    public SettingsPageGenerator(){}
    
    /// <summary>
    /// Each call rebuilds the page from scratch, because SettingsHtml is a computed property that
    /// reads Setting every time it is used. The order of the pieces matters: togglevisibility,
    /// tpfChangeOrder and tpfReorder are defined in the head before any markup refers to them.
    /// OnPageLoadJS comes after the form, so when it calls tpfReorder the rows it searches for have
    /// already been parsed.
    /// </summary>
    public static string GetSettings()
    {
      string strReturn = string.Empty;

      // The Environment.NewLine separators only keep the emitted source readable; HTML treats them
      // as whitespace, so the page renders the same without them.
      strReturn = "<HTML><HEAD>" + Environment.NewLine + HtmlLinkStylesheet + Environment.NewLine + ToggleVisibilityJS + Environment.NewLine + SettingsOrderJS + Environment.NewLine + "</HEAD>" + Environment.NewLine + ConstBodyTag + Environment.NewLine + TopOfPage + Environment.NewLine + "<FORM METHOD=\"POST\">" + Environment.NewLine + SettingsHtml + Environment.NewLine + "</FORM>" + Environment.NewLine + OnPageLoadJS + Environment.NewLine + "</BODY></HTML>";
      return strReturn;
    }
    
    /// <summary>
    /// Defines normal, visited and hover looks for three link classes: LogLinkStyleA,
    /// YellowOverLink and dallatixmenuheader. The rules sit inside an HTML comment marker (&lt;!--
    /// ... --&gt;) so that a browser that does not understand the style element does not print the
    /// CSS as page text.
    /// </summary>
    private static string HtmlLinkStylesheet
    {
      get { return "<style type=\"text/css\">"
      + Environment.NewLine + "<!--"
      + Environment.NewLine + "a.LogLinkStyleA:hover { font-family:Verdana; font-size:10pt; font-style:normal; letter-spacing:normal; text-decoration:none; text-transform:none; color:#000066; ; background-color: #FFFF99}"
      + Environment.NewLine + "a.LogLinkStyleA {  font-family: Verdana, Helvetica, sans-serif; font-size: 10pt; color: #FFFFCC; text-decoration: none; background-color: #666699}"
      + Environment.NewLine + "a.LogLinkStyleA:visited {  font-family:  Verdana, Helvetica, sans-serif; font-size: 10pt; color: #FFFFCC; text-decoration: none; background-color: #666699}"
      + Environment.NewLine + "a.YellowOverLink:hover { font-family: Verdana; font-size:7pt; font-style:normal; letter-spacing:normal; text-decoration:none; text-transform:none; color:#000033; ; background-color: #FFFF99}"
      + Environment.NewLine + "a.YellowOverLink {  font-family:  Verdana, Helvetica, sans-serif; font-size: 7pt; color: #000033; text-decoration: none; background-color: #FFFFFF}"
      + Environment.NewLine + "a.YellowOverLink:visited {  font-family:  Verdana, Helvetica, sans-serif; font-size: 7pt; color: #000033; text-decoration: none; background-color: #FFFFFF}"
      + Environment.NewLine + "a.dallatixmenuheader:hover { font-family:Arial; font-size:11pt; font-style:normal; font-weight:bold; letter-spacing:normal; text-decoration:none; text-transform:none; color:#000066; ; background-color: #FFFFCC}"
      + Environment.NewLine + "a.dallatixmenuheader {  font-family: Arial, Helvetica, sans-serif; font-size: 11pt; font-weight: bold; color: #000033; text-decoration: none}//-->"
      + Environment.NewLine + "</style>"; }
    }

    /// <summary>
    /// Emits togglevisibility(targetId), which flips an element's inline display between none and
    /// the empty string. Setting it to the empty string removes the inline value, so the element
    /// falls back to its normal display instead of being forced to block. Section headers from
    /// NewSettingSection pass their DIV id. Because SetupSectionTableStart writes every DIV with
    /// display:none, the first click on a header opens its section and the next click closes it
    /// again.
    /// </summary>
    private static string ToggleVisibilityJS
    {
      get { return "<script language=javascript>"
      + Environment.NewLine + "<!--"
      + Environment.NewLine + "function togglevisibility( targetId ){"
      + Environment.NewLine + "var target = document.getElementById( targetId );"
      + Environment.NewLine + "if (target.style.display == \"none\"){"
      + Environment.NewLine + "target.style.display = \"\";"
      + Environment.NewLine + "} else {"
      + Environment.NewLine + "target.style.display = \"none\";"
      + Environment.NewLine + "}"
      + Environment.NewLine + "}"
      + Environment.NewLine + "//-->"
      + Environment.NewLine + "</script>"; }
    }

    /// <summary>
    /// Emits tpfChangeOrder(pWhich, pUp) for rows that each hold an input whose id starts with
    /// FAATPF_ORDER and whose value is that row's position. It finds input FAATPF_ORDER+pWhich,
    /// climbs parent nodes to its TR, and looks for an order input in the previous and next sibling
    /// nodes. It swaps values with the neighbour above when pUp is true, or below when it is false,
    /// and then calls tpfReorder to move the rows. Example: if row A holds 2 and the row above
    /// holds 1, moving A up leaves A at 1 and the other row at 2.
    /// </summary>
    private static string SettingsOrderJS
    {
      // tpfReorder takes the element with id TPFTable and treats the parent of its first TR as the
      // row container; it returns without changes if either is absent. It detaches every child
      // node and files each TR in trs_sorted at the index given by its order input's value. TRs
      // with no such input and non-TR nodes are not put back. The filed rows are appended in
      // ascending index, skipping gaps, and two rows with the same order value keep only the later
      // one. Finally every btnUp and btnDown image is shown, then the first up button and the last
      // down button are hidden, since the top row cannot move up and the bottom row cannot move
      // down.
      get { return "<script language=javascript>"
      + Environment.NewLine + "<!--"
      + Environment.NewLine + "function tpfChangeOrder(pWhich,pUp){"
      + Environment.NewLine + "var thisEl=document.getElementById('FAATPF_ORDER'+pWhich);"
      + Environment.NewLine + "var previousEl=null;var nextEl=null;"
      + Environment.NewLine + "var thisTR=thisEl;while(thisTR.tagName.toLowerCase()!='tr')"
      + Environment.NewLine + "thisTR=thisTR.parentNode;var elColl;"
      + Environment.NewLine + "var previousTR=thisTR.previousSibling;"
      + Environment.NewLine + "if(previousTR!=null)"
      + Environment.NewLine + "{elColl=previousTR.getElementsByTagName('input');"
      + Environment.NewLine + "for(var i=0;i<elColl.length;i++){"
      + Environment.NewLine + "if(elColl[i].id.indexOf('FAATPF_ORDER')==0){"
      + Environment.NewLine + "previousEl=elColl[i];break;"
      + Environment.NewLine + "}}}var nextTR=thisTR.nextSibling;"
      + Environment.NewLine + "if(nextTR!=null){"
      + Environment.NewLine + "elColl=nextTR.getElementsByTagName('input');"
      + Environment.NewLine + "for(var i=0;i<elColl.length;i++){"
      + Environment.NewLine + "if(elColl[i].id.indexOf('FAATPF_ORDER')==0){"
      + Environment.NewLine + "nextEl=elColl[i];break;}}}"
      + Environment.NewLine + "var swapVar;if(pUp&&previousEl!=null){"
      + Environment.NewLine + "swapVar=previousEl.value;"
      + Environment.NewLine + "previousEl.value=thisEl.value;thisEl.value=swapVar;}"
      + Environment.NewLine + "if(!pUp&&nextEl!=null){"
      + Environment.NewLine + "swapVar=nextEl.value;nextEl.value=thisEl.value;thisEl.value=swapVar;}"
      + Environment.NewLine + "tpfReorder();}"
      + Environment.NewLine + "function tpfReorder(){"
      + Environment.NewLine + "var tpfTable=document.getElementById('TPFTable');"
      + Environment.NewLine + "var tpfTBody=null;if(tpfTable!=null){var trs=tpfTable.getElementsByTagName('tr');"
      + Environment.NewLine + "if(trs.length>0)tpfTBody=trs[0].parentElement;}"

      + Environment.NewLine + "if(tpfTBody==null)return;var aTR,aHid,elColl;var trs_sorted=[];"
      + Environment.NewLine + "while(tpfTBody.hasChildNodes()){aTR=tpfTBody.removeChild(tpfTBody.firstChild);"
      + Environment.NewLine + "if(aTR.tagName.toLowerCase()=='tr'){elColl=aTR.getElementsByTagName('input');"
      + Environment.NewLine + "elHid=null;for(var i=0;i<elColl.length;i++){"
      + Environment.NewLine + "if(elColl[i].id.indexOf('FAATPF_ORDER')==0){elHid=elColl[i];break;}}"
      + Environment.NewLine + "if(elHid!=null){trs_sorted[elHid.value]=aTR;}}}"
      + Environment.NewLine + "for(var i=0;i<trs_sorted.length;i++){if(trs_sorted[i]!=null){tpfTBody.appendChild(trs_sorted[i]);}}"
      + Environment.NewLine + "var firstUp,lastDown;elColl=tpfTBody.getElementsByTagName('img');for(var i=0;i<elColl.length;i++){"
      + Environment.NewLine + "if(elColl[i].className=='btnUp'){elColl[i].style.visibility='visible';if(firstUp==null)firstUp=elColl[i];}"
      + Environment.NewLine + "if(elColl[i].className=='btnDown'){elColl[i].style.visibility='visible';lastDown=elColl[i];}}"
      + Environment.NewLine + "if(firstUp!=null)firstUp.style.visibility='hidden';if(lastDown!=null)lastDown.style.visibility='hidden';}"
      + Environment.NewLine + "//-->"
      + Environment.NewLine + "</script>"; }
    }

    private static string ConstBodyTag
    {
      // A white page background; the grey option tables from the helpers below are laid over it.
      get { return "<BODY BGCOLOR=#FFFFFF>"; }
    }

    private static string TopOfPage
    {
      // This tag is not standard HTML, so browsers render nothing for it; it stays in the page
      // source directly after the body tag.
      get { return "<IAMTHESETUPSCREEN>"; }
    }

    /// <summary>
    /// Produces six collapsible sections in this order: basic entry, terminology, times and dates,
    /// airline options, web synchronization, and a text-only owner information section. Most
    /// options repeat the same steps. The stored value is read, one exact-match flag is computed
    /// for each choice, and a row is built per choice with the flag deciding whether it starts
    /// checked. The rows are then wrapped by OutputRadio and added with NewOption.
    /// </summary>
    private static string SettingsHtml
    {
      get
      {
        string strReturn = "";

        // The image source is relative, so it resolves against whatever base address the page is
        // loaded from.
        strReturn += "<CENTER><TABLE CELLPADDING=1><TR><TD><IMG SRC=dallatixdalogo.jpg></TD></TR></TABLE></CENTER>";
        // This link and the helpdesk link further down both point at a relative settingsPage.html
        // address carrying an ACTION query value, so clicking one navigates within the page's own
        // base rather than straight to an outside site.
        strReturn += "<p>This setup screen provides a rather limited number of options for you. The vast bulk of the setup options that affect how your logbook look and function are available to you in the setup screen of your logbook-web.example account.</p><p>We suggest that you modify your options there instead if possible. <a href=settingsPage.html?ACTION=VISITDALLATIXWEB>Click here to visit your setup screen at logbook-web.example</a>. You will need to synchronize this copy of Dallatix for Mac with DallatixWeb so that changes there will be reflected here.</p>";

        // The first argument is the visible header text and the second becomes the DIV id that the
        // header's click toggles. Section ids must differ, because getElementById returns only the
        // first element with a given id.
        strReturn += SetupSectionTableStart("Basic Entry Settings", "BasicEntrySettings");

        // These two buffers are reused by every option below. Each option must start its first row
        // with plain assignment, not +=, so that the previous option's rows are dropped before new
        // ones are added.
        string optionDescription;
        string optionItself;

        optionDescription = "Start a new flight with the same aircraft as your last flight?";
        // Radios that share a NAME form one group in which the browser keeps only one checked.
        // Because the two flags here are complements, exactly one radio starts checked. The 0 or 1
        // passed as the index is what Clicked_ receives; the YES or NO VALUE only matters if the
        // form is posted.
        optionItself = AddRadioTableOption("STARTSAMEAIRCRAFT", "YES", Setting.STARTSAMEAIRCRAFT, 0, "Yes, start each new flight with the same aircraft as my previous flight");
        optionItself += AddRadioTableOption("STARTSAMEAIRCRAFT", "NO", !Setting.STARTSAMEAIRCRAFT, 1, "No, just start off with the 'aircraft' field blank.");
        // Wrapping the rows in their own table lets them sit as a nested table inside the
        // right-hand cell that NewOption creates.
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        optionDescription = "Number of log entries per page";
        string pageOptions = string.Empty;
        // x runs from 0 to 99 and x + 1 turns that into the shown values 1 to 100. For example, if
        // NUMBEROFENTRIESPERPAGE is 25, only the option for 25 is marked SELECTED. A stored value
        // outside 1 to 100 marks none, and the browser then shows the first option, 1.
        for (int x = 0; x < 100; x++)
        {
          pageOptions += AddOption("" + (x + 1), "" + (x + 1), x + 1 == Setting.NUMBEROFENTRIESPERPAGE);
        }
        // Passing false keeps this a single-choice list. Its onchange hands the host the name
        // NUMBEROFENTRIESPERPAGE and the chosen VALUE as a string, for example "25".
        pageOptions = OutputSelect(pageOptions, "NUMBEROFENTRIESPERPAGE", false);
        strReturn += NewOption(optionDescription, pageOptions);
        
        optionDescription = "Set day takeoff/landing defaults for new flight";
        // Indexes here are 1 and 2; Clicked_ uses these numbers, together with the group name, to
        // tell the two choices apart.
        optionItself = AddRadioTableOption("DEFAULT_TAKEOFF_AND_LANDING_TO_1", "YES", Setting.DEFAULT_TAKEOFF_AND_LANDING_TO_1, 1, "Yes, I want to set 1 day takeoff and 1 day landing by default when I add new flight.");
        optionItself += AddRadioTableOption("DEFAULT_TAKEOFF_AND_LANDING_TO_1", "NO", !Setting.DEFAULT_TAKEOFF_AND_LANDING_TO_1, 2, "No, thanks.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        // Closes the DIV and table opened by the SetupSectionTableStart call for Basic Entry
        // Settings; every Start must be followed by one End before the next section starts.
        strReturn += SetupSectionTableEnd();
        
        strReturn += SetupSectionTableStart("Terminology Setup", "TerminologySetup");
        
        optionDescription = "Use the term 'airplane' or 'aeroplane'?";
        // The second argument passed to GetSettingValue depends on CountryCompileMode: it is
        // Airplane when the mode equals "FAA" and Aeroplane for any other mode. string.Equals is
        // an exact, case-sensitive comparison, so any value other than exactly "Airplane" checks
        // the second radio.
        string ts_airplaneoraeroplane = Setting.GetSettingValue("TS_AIRPLANEORAEROPLANE", Setting.CountryCompileMode == "FAA" ? "Airplane" : "Aeroplane");
        bool ts_airplaneoraeroplane_airplane_selected = ts_airplaneoraeroplane.Equals("Airplane");
        optionItself = AddRadioTableOption("TS_AIRPLANEORAEROPLANE", "YES", ts_airplaneoraeroplane_airplane_selected, 1, "Use the term 'airplane'.");
        optionItself += AddRadioTableOption("TS_AIRPLANEORAEROPLANE", "NO", !ts_airplaneoraeroplane_airplane_selected, 2, "Use the term 'aeroplane'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        
        optionDescription = "Use the spelling 'carburator' or 'carburettor'?";
        // As with the previous option, CountryCompileMode picks the default spelling: Carburator
        // for "FAA" and Carburettor otherwise.
        string ts_carburatororcarburettor = Setting.GetSettingValue("TS_CARBURATORORCARBURETTOR", Setting.CountryCompileMode == "FAA" ? "Carburator" : "Carburettor");
        bool ts_carburatororcarburettor_carburator_selected = ts_carburatororcarburettor.Equals("Carburator");
        optionItself = AddRadioTableOption("TS_CARBURATORORCARBURETTOR", "YES", ts_carburatororcarburettor_carburator_selected, 1, "Use 'carburator'. This spelling is more common in the USA.");
        optionItself += AddRadioTableOption("TS_CARBURATORORCARBURETTOR", "NO", !ts_carburatororcarburettor_carburator_selected, 2, "Use 'carburettor'. This spelling is more common in the UK, Canada, South Africa, Australia, New Zealand, and elsewhere.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'constant speed propeller' or 'variable pitch propeller'?";
        // This default is fixed and does not depend on CountryCompileMode. The key passed to
        // GetSettingValue is repeated as the radio group NAME, so both strings must stay identical
        // character for character for the host to receive the same key it stores.
        string ts_constantspeedorvariablepitch = Setting.GetSettingValue("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "Constant Speed Propeller");
        bool ts_constantspeedorvariablepitch_constant_selected = ts_constantspeedorvariablepitch.Equals("Constant Speed Propeller");
        optionItself = AddRadioTableOption("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "YES", ts_constantspeedorvariablepitch_constant_selected, 1, "Use the term 'constant speed propeller'.");
        optionItself += AddRadioTableOption("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "NO", !ts_constantspeedorvariablepitch_constant_selected, 2, "Use the term 'variable pitch propeller'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'reciprocating engine' or 'piston engine'?";
        // The key is used as it stands in both places below; changing it in one place only would
        // break the link between the stored value and the radio group.
        string ts_reciprocatingorpiston = Setting.GetSettingValue("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "Reciprocating Engine");
        bool ts_reciprocatingorpiston_reciprocating_selected = ts_reciprocatingorpiston.Equals("Reciprocating Engine");
        optionItself = AddRadioTableOption("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "YES", ts_reciprocatingorpiston_reciprocating_selected, 1, "Use the term 'reciprocating engine'.");
        optionItself += AddRadioTableOption("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "NO", !ts_reciprocatingorpiston_reciprocating_selected, 2, "Use the term 'piston engine'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'ballistic parachute' or 'integral parachute'?";
        string ts_ballisticorintegral = Setting.GetSettingValue("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "Ballistic Parachute");
        bool ts_ballisticorintegral_ballistic_selected = ts_ballisticorintegral.Equals("Ballistic Parachute");
        optionItself = AddRadioTableOption("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "YES", ts_ballisticorintegral_ballistic_selected, 1, "Use the term 'ballistic parachute'.");
        optionItself += AddRadioTableOption("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "NO", !ts_ballisticorintegral_ballistic_selected, 2, "Use the term 'integral parachute'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'glider' or 'sailplane'?";
        // For this option and the next few two-choice options, exactly one radio starts checked,
        // because the second flag is the negation of the first.
        string ts_gliderorsailplane = Setting.GetSettingValue("TS_GLIDERORSAILPLANE", "Glider");
        bool ts_gliderorsailplane_glider_selected = ts_gliderorsailplane.Equals("Glider");
        optionItself = AddRadioTableOption("TS_GLIDERORSAILPLANE", "YES", ts_gliderorsailplane_glider_selected, 1, "Use the term 'glider'.");
        optionItself += AddRadioTableOption("TS_GLIDERORSAILPLANE", "NO", !ts_gliderorsailplane_glider_selected, 2, "Use the term 'sailplane'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'corporate' or 'business' when referring to, for example, corporate/business jets?";
        string ts_corporateorbusiness = Setting.GetSettingValue("TS_CORPORATEORBUSINESS", "Corporate");
        bool ts_corporateorbusiness_corporate_selected = ts_corporateorbusiness.Equals("Corporate");
        optionItself = AddRadioTableOption("TS_CORPORATEORBUSINESS", "YES", ts_corporateorbusiness_corporate_selected, 1, "Use the term 'corporate'.");
        optionItself += AddRadioTableOption("TS_CORPORATEORBUSINESS", "NO", !ts_corporateorbusiness_corporate_selected, 2, "Use the term 'business'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'airship' or 'dirigible' when referring to rigid, semi-rigid, and blimp type lighter than air airships/dirigibles?";
        string ts_airshipordirigible = Setting.GetSettingValue("TS_AIRSHIPORDIRIGIBLE", "Airship");
        bool ts_airshipordirigible_airship_selected = ts_airshipordirigible.Equals("Airship");
        optionItself = AddRadioTableOption("TS_AIRSHIPORDIRIGIBLE", "YES", ts_airshipordirigible_airship_selected, 1, "Use the term 'airship' in such situations.");
        optionItself += AddRadioTableOption("TS_AIRSHIPORDIRIGIBLE", "NO", !ts_airshipordirigible_airship_selected, 2, "Use the term 'dirigible' in such situations.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'airship', 'dirigible', or 'zeppelin' when referring to rigid and semi-rigid airships/dirigibles/zeppilins?";
        // This option has three choices, so each gets its own exact-match flag instead of a
        // negation. A stored value matching none of the three strings, including one that differs
        // only in case, leaves no radio checked.
        string ts_airshipordirigibleorzeppelin = Setting.GetSettingValue("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "Airship");
        bool ts_airshipordirigibleorzeppelin_airship_selected = ts_airshipordirigibleorzeppelin.Equals("Airship");
        bool ts_airshipordirigibleorzeppelin_dirigible_selected = ts_airshipordirigibleorzeppelin.Equals("Dirigible");
        bool ts_airshipordirigibleorzeppelin_zeppelin_selected = ts_airshipordirigibleorzeppelin.Equals("Zeppelin");
        optionItself = AddRadioTableOption("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "YES", ts_airshipordirigibleorzeppelin_airship_selected, 1, "Use the term 'airship' in such situations.");
        // The second and third radios both carry VALUE "NO", so a posted form cannot tell them
        // apart; only the index 2 or 3 passed to Clicked_ distinguishes them.
        optionItself += AddRadioTableOption("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "NO", ts_airshipordirigibleorzeppelin_dirigible_selected, 2, "Use the term 'dirigible' in such situations.");
        optionItself += AddRadioTableOption("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", "NO", ts_airshipordirigibleorzeppelin_zeppelin_selected, 3, "Use the term 'zeppelin' in such situations.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'blimp' or 'dirigible' when referring to non-rigid blimps?";
        string ts_blimporairship = Setting.GetSettingValue("TS_BLIMPORDIRIGIBLE", "Blimp");
        bool ts_blimporairship_blimp_selected = ts_blimporairship.Equals("Blimp");
        optionItself = AddRadioTableOption("TS_BLIMPORDIRIGIBLE", "YES", ts_blimporairship_blimp_selected, 1, "Use the term 'blimp'.");
        optionItself += AddRadioTableOption("TS_BLIMPORDIRIGIBLE", "NO", !ts_blimporairship_blimp_selected, 2, "Use the term 'dirigible'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "Use the term 'EMS', 'ambulance', or 'air ambulance' for airborne EMS/Ambulance?";
        // Same three-way pattern as above. "Air ambulance" must match exactly, with a lowercase
        // second word.
        string ts_emsoramb = Setting.GetSettingValue("TS_EMSORAMBULANCEORAIRAMBULANCE", "EMS");
        bool ts_emsoramb_ems_selected = ts_emsoramb.Equals("EMS");
        bool ts_emsoramb_ambulance_selected = ts_emsoramb.Equals("Ambulance");
        bool ts_emsoramb_airambulance_selected = ts_emsoramb.Equals("Air ambulance");
        optionItself = AddRadioTableOption("TS_EMSORAMBULANCEORAIRAMBULANCE", "YES", ts_emsoramb_ems_selected, 1, "Use the term 'EMS'.");
        optionItself += AddRadioTableOption("TS_EMSORAMBULANCEORAIRAMBULANCE", "NO", ts_emsoramb_ambulance_selected, 2, "Use the term 'ambulance'.");
        optionItself += AddRadioTableOption("TS_EMSORAMBULANCEORAIRAMBULANCE", "NO", ts_emsoramb_airambulance_selected, 3, "Use the term 'air ambulance'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        optionDescription = "How to refer to referring to object carrying aircraft operations?";
        // Five exact-match flags, one for each stored string. Since each flag compares against a
        // different string, at most one radio starts checked. For example, a stored "Air freight"
        // checks index 2, while "Air Freight" checks none.
        string ts_cargoorfreight = Setting.GetSettingValue("TS_CARGOORFREIGHT", "Cargo");
        bool ts_cargoorfreight_cargo_selected = ts_cargoorfreight.Equals("Cargo");
        bool ts_cargoorfreight_air_freight_selected = ts_cargoorfreight.Equals("Air freight");
        bool ts_cargoorfreight_air_cargo_selected = ts_cargoorfreight.Equals("Air cargo");
        bool ts_cargoorfreight_freight_selected = ts_cargoorfreight.Equals("Freight");
        bool ts_cargoorfreight_freighter_selected = ts_cargoorfreight.Equals("Freighter");
        optionItself = AddRadioTableOption("TS_CARGOORFREIGHT", "YES", ts_cargoorfreight_cargo_selected, 1, "Use the term 'cargo'.");
        optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", ts_cargoorfreight_air_freight_selected, 2, "Use the term 'air freight'.");
        optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", ts_cargoorfreight_air_cargo_selected, 3, "Use the term 'air cargo'.");
        optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", ts_cargoorfreight_freight_selected, 4, "Use the term 'freight'.");
        optionItself += AddRadioTableOption("TS_CARGOORFREIGHT", "NO", ts_cargoorfreight_freighter_selected, 5, "Use the term 'freighter'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        strReturn += SetupSectionTableEnd();

        strReturn += SetupSectionTableStart("Times and Dates", "TimesAndDates");

        optionDescription = "How should 'one hour and twenty four minutes', 'thirty minutes', and 'one minute' (of flight time, for example) be displayed?";
        // The stored format is compared against seven enum members, one per radio. The labels show
        // how 84 minutes, 30 minutes and 1 minute would look in each format; for instance, index 7
        // shows them as plain minute counts, 84, 30 and 1.
        optionItself = AddRadioTableOption("FLIGHTTIME_FORMAT", "YES", Setting.FLIGHTTIME_FORMAT == Enum_TimeUnitFormat.T1Point5AndPoint5AndPoint05, 1, "1:24, 0:30, and 0:01");
        optionItself += AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Setting.FLIGHTTIME_FORMAT == Enum_TimeUnitFormat.ZeroT1Point5AndZeroPoint5AndZeroPoint0, 2, "1:24, :30, and :01");
        optionItself += AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Setting.FLIGHTTIME_FORMAT == Enum_TimeUnitFormat.T1Point4AndT0Point5AndT0Point01, 3, "1.4, 0.5, and 0.1");
        optionItself += AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Setting.FLIGHTTIME_FORMAT == Enum_TimeUnitFormat.T1Point4AndPoint5AndPoint01, 4, "1.4, .5, and .1");
        optionItself += AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Setting.FLIGHTTIME_FORMAT == Enum_TimeUnitFormat.T1Point40AndT0Point50AndT0Point01, 5, "1.40, 0.50, and 0.01");
        optionItself += AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Setting.FLIGHTTIME_FORMAT == Enum_TimeUnitFormat.T1Point40AndPoint50AndPoint01, 6, "1.40, .50, and .01");
        optionItself += AddRadioTableOption("FLIGHTTIME_FORMAT", "NO", Setting.FLIGHTTIME_FORMAT == Enum_TimeUnitFormat.DurationMinutes, 7, "84, 30, and 1 (minutes)");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        optionDescription = "How should Coordinated Universal Time (Zulu, GMT) be abbreviated?";
        // Three exact-match flags for UTC, Z and GMT; any other stored text leaves the group with
        // nothing checked.
        string utcformat = Setting.GetSettingValue("UTCFORMAT", "UTC");
        bool utcformat_utc_selected = utcformat.Equals("UTC");
        bool utcformat_z_selected = utcformat.Equals("Z");
        bool utcformat_gmt_selected = utcformat.Equals("GMT");
        optionItself = AddRadioTableOption("UTCFORMAT", "YES", utcformat_utc_selected, 1, "UTC");
        optionItself += AddRadioTableOption("UTCFORMAT", "NO", utcformat_z_selected, 2, "Z");
        optionItself += AddRadioTableOption("UTCFORMAT", "NO", utcformat_gmt_selected, 3, "GMT");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        
        optionDescription = "Time 'Minutes' Granularity";
        // The values are compared as strings, not numbers, so a stored "05" matches none of the
        // four choices and none is checked.
        string minutegranularity = Setting.GetSettingValue("MINUTEGRANULARITY", "1");
        bool minutegranularity_1_selected = minutegranularity.Equals("1");
        bool minutegranularity_5_selected = minutegranularity.Equals("5");
        bool minutegranularity_10_selected = minutegranularity.Equals("10");
        bool minutegranularity_15_selected = minutegranularity.Equals("15");
        optionItself = AddRadioTableOption("MINUTEGRANULARITY", "YES", minutegranularity_1_selected, 1, "1 Minute (:01, :01, :02, 03...)");
        optionItself += AddRadioTableOption("MINUTEGRANULARITY", "NO", minutegranularity_5_selected, 2, "5 Minutes (:00, :05, :10, :15...)");
        optionItself += AddRadioTableOption("MINUTEGRANULARITY", "NO", minutegranularity_10_selected, 3, "10 Minutes (:00, :10, :20, :30...)");
        optionItself += AddRadioTableOption("MINUTEGRANULARITY", "NO", minutegranularity_15_selected, 4, "15 Minutes (:00, :15, :30, :45...)");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        optionDescription = "Allow entry of flight time in minutes?";
        optionItself = string.Empty;
        // A single checkbox row. It uses the same TR and TD layout as the radio rows, which is why
        // OutputRadio can wrap it just as well.
        optionItself += AddCheckbox("ALLOWMINUTEENTRY", Setting.ALLOWMINUTEENTRY, "Regardless of what you choose above, flight time entry boxes in this program are flexible. They will recognize any of the above data formats if you type them in. However, this is a problem for round hours, as the program doesn't know whether to treat an entry of just '2' as '2 minutes' or '2 hours.' If you want this to mean '2 hours', as most people do, leave this box unchecked. Only check the box at left if you'd prefer for such an entry to mean '2 minutes.'");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        optionDescription = "Assume time of day values are:";
        // The empty string is both the default passed in and the value that checks the first
        // choice. A value other than "", "UTC" or "LOCAL" checks nothing.
        string timetypeassume = Setting.GetSettingValue("TIMETYPEASSUME", "");
        bool timetypeassume_notset_selected = timetypeassume.Equals("");
        bool timetypeassume_zulu_selected = timetypeassume.Equals("UTC");
        bool timetypeassume_local_selected = timetypeassume.Equals("LOCAL");
        optionItself = AddRadioTableOption("TIMETYPEASSUME", "YES", timetypeassume_notset_selected, 1, "Don't make any assumptions - I will enter this as needed each time");
        optionItself += AddRadioTableOption("TIMETYPEASSUME", "NO", timetypeassume_zulu_selected, 2, "Z (GMT, UTC) values");
        optionItself += AddRadioTableOption("TIMETYPEASSUME", "NO", timetypeassume_local_selected, 3, "LOCAL values");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        
        strReturn += SetupSectionTableEnd();

        strReturn += SetupSectionTableStart("Airline Options", "AirlineOptions");

        optionDescription = "Display a column for (Airline) Flight Number (ie UA800, BA001, etc)?";
        optionItself = AddRadioTableOption("RECORDAIRLINEFLIGHTNUMBER", "YES", Setting.RECORDAIRLINEFLIGHTNUMBER, 1, "Yes, I want to record my (airline) flight numbers.");
        optionItself += AddRadioTableOption("RECORDAIRLINEFLIGHTNUMBER", "NO", !Setting.RECORDAIRLINEFLIGHTNUMBER, 2, "No, thanks.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        optionDescription = "Auto-remember routing data for given flight numbers? (Only applies if (Airline) Flight Number column is displayed)";
        // Three stored strings map to the three rows: YES to index 1, NOTFORRETURNORCOPYFLIGHT to
        // index 2 and NO to index 3.
        string rememberAirlineFlightRoute = Setting.GetSettingValue("REMEMBERAIRLINEFLIGHTROUTE", "YES");
        bool rememberAirlineFlightRoute_yes_selected = rememberAirlineFlightRoute.Equals("YES");
        bool rememberAirlineFlightRoute_notroutereturnflights_selected = rememberAirlineFlightRoute.Equals("NOTFORRETURNORCOPYFLIGHT");
        bool rememberAirlineFlightRoute_no_selected = rememberAirlineFlightRoute.Equals("NO");
        optionItself = AddRadioTableOption("REMEMBERAIRLINEFLIGHTROUTE", "YES", rememberAirlineFlightRoute_yes_selected, 1, "Yes, Dallatix should try to remember which flight numbers are associated with which routes (can be over-ridden).");
        optionItself += AddRadioTableOption("REMEMBERAIRLINEFLIGHTROUTE", "NO", rememberAirlineFlightRoute_notroutereturnflights_selected, 2, "Dallatix should try to remember which flight numbers are associated with which routes, but it will NOT overwrite routes in flights created using 'Create a new flight as a copy of this flight' or 'Create a return flight' features.");
        optionItself += AddRadioTableOption("REMEMBERAIRLINEFLIGHTROUTE", "NO", rememberAirlineFlightRoute_no_selected, 3, "No thanks - I'll enter this manually each time.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        optionDescription = "Record (Airline, etc.) Duty Times?";
        // RECORDDUTYTIME is read directly as a string property of Setting instead of through
        // GetSettingValue. Here the radio VALUEs (YES, TIMEONLY, NO) match the strings being
        // compared, unlike the other groups, which reuse NO.
        optionItself = AddRadioTableOption("RECORDDUTYTIME", "YES", Setting.RECORDDUTYTIME.Equals("YES"), 1, "Yes, I want to record my DUTY times by entering the time (of day) I start my duty and and the time (of day) I finish my duty and have Dallatix compute the difference.");
        optionItself += AddRadioTableOption("RECORDDUTYTIME", "TIMEONLY", Setting.RECORDDUTYTIME.Equals("TIMEONLY"), 2, "Yes, I want to record my DUTY times, but I want to do it simply by entering the DUTY time duration for a given flight.");
        optionItself += AddRadioTableOption("RECORDDUTYTIME", "NO", Setting.RECORDDUTYTIME.Equals("NO"), 3, "No, I do not wish to record DUTY times.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        
        optionDescription = "Use the following preference order for quick fill of logbook times";
        // The three letters are stored codes, and each code is paired with a label by its index.
        // Each label follows its code's letters: T is Departure/Arrival, B is Block, D is Duty.
        string sfdPreferenceOrder = Setting.GetSettingValue("SFDPREFERENCEORDER", "TBD");
        // Six flags, one for each ordering of the three letters. For example, a stored "BDT"
        // checks index 4, whose label lists Block, then Duty, then Departure/Arrival.
        bool sfdPreferenceOrder_tbd_selected = sfdPreferenceOrder.Equals("TBD");
        bool sfdPreferenceOrder_tdb_selected = sfdPreferenceOrder.Equals("TDB");
        bool sfdPreferenceOrder_btd_selected = sfdPreferenceOrder.Equals("BTD");
        bool sfdPreferenceOrder_bdt_selected = sfdPreferenceOrder.Equals("BDT");
        bool sfdPreferenceOrder_dtb_selected = sfdPreferenceOrder.Equals("DTB");
        bool sfdPreferenceOrder_dbt_selected = sfdPreferenceOrder.Equals("DBT");
        optionItself = AddRadioTableOption("SFDPREFERENCEORDER", "YES", sfdPreferenceOrder_tbd_selected, 1, "Departure/Arrival -> Block -> Duty");
        optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", sfdPreferenceOrder_tdb_selected, 2, "Departure/Arrival -> Duty -> Block");
        optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", sfdPreferenceOrder_btd_selected, 3, "Block -> Departure/Arrival -> Duty");
        optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", sfdPreferenceOrder_bdt_selected, 4, "Block -> Duty -> Departure/Arrival");
        optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", sfdPreferenceOrder_dtb_selected, 5, "Duty -> Departure/Arrival -> Block");
        optionItself += AddRadioTableOption("SFDPREFERENCEORDER", "NO", sfdPreferenceOrder_dbt_selected, 6, "Duty -> Block -> Departure/Arrival");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        optionDescription = "Show a logbook field for aircraft Airline, Operator, or Company?";
        string airlinefieldname = Setting.GetSettingValue("AIRLINEFIELDNAME", "Airline");
        // An empty stored value means the field is not shown and checks the first choice. The
        // default passed in is "Airline", which would check the second choice.
        bool airlinefieldname_none_selected = airlinefieldname.Equals("");
        bool airlinefieldname_airline_selected = airlinefieldname.Equals("Airline");
        bool airlinefieldname_operator_selected = airlinefieldname.Equals("Operator");
        bool airlinefieldname_company_selected = airlinefieldname.Equals("Company");
        optionItself = AddRadioTableOption("AIRLINEFIELDNAME", "YES", airlinefieldname_none_selected, 1, "No, don't show this field.");
        optionItself += AddRadioTableOption("AIRLINEFIELDNAME", "NO", airlinefieldname_airline_selected, 2, "Yes, show this field and call it 'Airline'.");
        optionItself += AddRadioTableOption("AIRLINEFIELDNAME", "NO", airlinefieldname_operator_selected, 3, "Yes, show this field and call it 'Operator'.");
        optionItself += AddRadioTableOption("AIRLINEFIELDNAME", "NO", airlinefieldname_company_selected, 4, "Yes, show this field and call it 'Company'.");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);
        
        strReturn += SetupSectionTableEnd();
        
        strReturn += SetupSectionTableStart("DallatixWeb", "DallatixWeb");
        
        optionDescription = "Automatic Synchronization";
        optionItself = string.Empty;
        // The two checkboxes are independent, so both, one or neither may start checked. Both send
        // index '1' to Clicked_, so the host tells them apart by option name alone.
        optionItself += AddCheckbox("WEB_SYNCHSTARTUP", Setting.WEB_SYNCHSTARTUP, "Synchronize with DallatixWeb at startup");
        optionItself += AddCheckbox("WEB_SYNCHSHUTDOWN", Setting.WEB_SYNCHSHUTDOWN, "Synchronize with DallatixWeb at shutdown");
        optionItself = OutputRadio(optionItself);
        strReturn += NewOption(optionDescription, optionItself);

        strReturn += SetupSectionTableEnd();
        
        // This text is already built as a full-width row and is handed to NewOption below as its
        // content.
        string logbookcoverownerInfo = "<TR VALIGN=TOP><TD BGCOLOR=\"#FFFFFF\" COLSPAN=\"2\"><p style=\"font-family:Verdana,Arial;font-size:12px;\">It is not possible for you to directly change the owner/user information (name, address, email, etc.) as it appears on the logbook cover and elsewhere in the software.  This is because this information is connected to the security mechanisms of the software itself.  However, our team will be happy to update your information based on a reasonable and clearly explained request. </p>";
        logbookcoverownerInfo += " <p style=\"font-family:Verdana,Arial;font-size:12px;\">To update the information presented on this logbook cover, please write us a note via our helpdesk that CLEARLY and UNAMBIGUOUSLY tells us which information you want changed and what you want it changed to along with a brief explanation of why this update is requested.  Our team processes such requests in the normal work flow and then the updated information becomes available in Dallatix itself shortly thereafter. </p>";
        logbookcoverownerInfo += "<p style=\"font-family:Verdana,Arial;font-size:12px;\">Our helpdesk can be reached at <A HREF=settingsPage.html?ACTION=HELPDESK>http://www.logbook-vendor.example/helpdesk</A>.</p></TD></TR>";
        strReturn += SetupSectionTableStart("Logbook Cover / Owner Information", "LogbookCoverOwnerInformation");
        // The empty description makes NewOption take its single-cell branch, which spans both
        // columns.
        strReturn += NewOption("", logbookcoverownerInfo);
        strReturn += SetupSectionTableEnd();

        
        // The result is the concatenation of all six sections in the order they were added.
        return strReturn;
      }
    }

    /// <summary>
    /// Writes the clickable header from NewSettingSection, then opens a hidden DIV and a table and
    /// leaves both open so that the following NewOption rows land inside them. pDivId is inserted
    /// as is into the DIV id and into the header's onclick, so it must not contain double quotes or
    /// apostrophes.
    /// </summary>
    private static string SetupSectionTableStart(string pSectionDisplayName, string pDivId)
    {
      string strReturn = string.Empty;
      strReturn += NewSettingSection(pSectionDisplayName, pDivId);
      // display:none makes every section start collapsed; togglevisibility clears this when the
      // header is clicked.
      strReturn += "<DIV style=\"display:none\" ID=\"" + pDivId + "\">" + Environment.NewLine + Environment.NewLine + "<TABLE CELLPADDING=8 CELLSPACING=1 WIDTH=\"100%\" bgcolor=\"#EEEEEE\">";
      return strReturn;
    }

    /// <summary>
    /// Closes the table and then the DIV, in the reverse of the order SetupSectionTableStart opened
    /// them. The blank lines only space out the emitted source.
    /// </summary>
    private static string SetupSectionTableEnd()
    {
      string strReturn = string.Empty;
      strReturn += Environment.NewLine + "</TABLE></DIV>" + Environment.NewLine + Environment.NewLine;
      return strReturn;
    }

    /// <summary>
    /// The header is its own one-row table placed before, and outside, the DIV. This keeps it
    /// visible while its section is collapsed, so it can still be clicked to reopen the section.
    /// </summary>
    private static string NewSettingSection(string pSectionDisplayName, string pDivId)
    {
      string strReturn = string.Empty;
      // The inline mouseover and mouseout handlers switch the text between two dark blues for a
      // hover effect, and cursor:pointer marks the cell as clickable.
      strReturn += "<TABLE CELLPADDING=8 CELLSPACING=1 WIDTH=\"100%\" bgcolor=\"#EEEEEE\"><TR style=\"background:#fcfcfc url('setup_section_header_bg.jpg') repeat-x;\"><TD style=\"text-align:left;cursor:pointer;font-family: Arial, Helvetica, sans-serif;font-size:11pt;font-style:normal;font-weight:bold;color:#000033;\" onclick=\"togglevisibility('" + pDivId + "');\"onmouseover=\"this.style.color='#000066';\" onmouseout=\"this.style.color='#000033';\">" + pSectionDisplayName + "</TD></TR></TABLE>" + Environment.NewLine;
      return strReturn;
    }
    
    /// <summary>
    /// Emits one table row with the radio input in the first cell and its label in the second. ID
    /// is set to the same string as NAME, so every radio in a group carries that id.
    /// </summary>
    private static string AddRadioTableOption(string pOptionName, string pOptionValue, bool pIsSelected, int pIndex, string pTextToGoWith)
    {
      string strReturn = string.Empty;
      strReturn += "<TR><TD>";
      strReturn += "<INPUT TYPE=\"RADIO\" NAME=\"" + pOptionName + "\" ID=\"" + pOptionName + "\" VALUE=\"" + pOptionValue + "\"";
      // CHECKED is the attribute a browser uses to preselect a radio input. When the flag is
      // false, neither attribute is written and the radio starts unchecked.
      if (pIsSelected) { strReturn += " SELECTED CHECKED "; }
      
      // pIndex is turned into text by the concatenation and wrapped in quotes, so Clicked_
      // receives it as a string, such as '3' for the third choice.
      strReturn += " onclick=\"window.SettingsWindowController.Clicked_('" + pOptionName + "', '" + pIndex + "');\"></TD><TD><FONT FACE=\"Verdana, Arial\" SIZE=\"-1\" COLOR=\"#000000\">" + pTextToGoWith + "</FONT></TD></TR>" + Environment.NewLine;
      return strReturn;
    }

    /// <summary>
    /// Builds one option row in one of two layouts. With a description, the row has a grey 30%
    /// label cell and a white 70% control cell. With a blank description, the control alone spans
    /// both columns.
    /// </summary>
    private static string NewOption(string optionDescription, string optionItself)
    {
      string strReturn = "";
      strReturn += Environment.NewLine + Environment.NewLine;
      strReturn += "<TR VALIGN=\"TOP\">";
      // Trimming first means a description made only of spaces also takes the full-width branch.
      if (optionDescription.Trim().Equals(string.Empty))
      {
				strReturn += "<TD BGCOLOR=\"#FFFFFF\" COLSPAN=\"2\">" + optionItself + "</TD>";
      }
      else
      {
        strReturn += "<TD VALIGN=\"TOP\" BGCOLOR=\"#CCCCCC\" WIDTH=\"30%\"><FONT FACE=\"Verdana,Arial\" SIZE=\"-1\" COLOR=\"#000000\">" + optionDescription + "</FONT></TD>";
        strReturn += "<TD BGCOLOR=\"#FFFFFF\" WIDTH=\"70%\">" + optionItself + "</TD>";
      }
      strReturn += "</TR>";
      return strReturn;
    }

    /// <summary>
    /// Wraps any rows, radio or checkbox, in a small table, so the result can sit inside a single
    /// cell. The leading newline only affects the emitted source.
    /// </summary>
    private static string OutputRadio(string pText)
    {
      string strReturn = string.Empty;
      strReturn += Environment.NewLine;
      strReturn += "<TABLE CELLPADDING=1>" + Environment.NewLine + pText + Environment.NewLine + "</TABLE>";
      return strReturn;
    }

    /// <summary>
    /// pValue is written without quotes, which works for the numeric values used here. A value
    /// containing a space would be cut off at that space by the browser.
    /// </summary>
    private static string AddOption(string pText, string pValue, bool pIsSelected)
    {
      string strReturn = string.Empty;
      strReturn = "<OPTION VALUE=" + pValue;
      if (pIsSelected)
      {
        strReturn += " SELECTED CHECKED ";
      }
      // pText is what the user sees; pValue is what onchange passes on. In the caller above, both
      // hold the same number.
      strReturn += ">" + pText + "</OPTION>" + Environment.NewLine;
      return strReturn;
    }

    /// <summary>
    /// The host receives the select's name and current value whenever the selection changes.
    /// Passing pIsMultiselect as true adds the MULTIPLE attribute.
    /// </summary>
    private static string OutputSelect(string selectTable, string pName, bool pIsMultiselect)
    {
      string strReturn = string.Empty;
      // The same string is used for both ID and NAME, unquoted, so this.name in the onchange
      // handler is that option key.
      strReturn += "<SELECT ID=" + pName + " NAME=" + pName;
      if (pIsMultiselect)
      {
        strReturn += " MULTI MULTISELECT MULTIPLE";
      }
      // For a single-choice list, this.value is the VALUE of the currently chosen option.
      strReturn += " onchange=\"window.SettingsWindowController.Changed_(this.name, this.value);\">" + Environment.NewLine + selectTable + Environment.NewLine + "</SELECT>";
      return strReturn;
    }
    
    /// <summary>
    /// Builds a row with the same two-cell layout as AddRadioTableOption, placing the checkbox in
    /// the first cell and its description in the second.
    /// </summary>
    private static string AddCheckbox(string pOptionName, bool pIsChecked, string pTextToGoWith)
    {
      string strReturn = string.Empty;
      strReturn += "<TR><TD>";
      strReturn += HtmlCheckbox(pOptionName, pIsChecked);
      strReturn += "</TD><TD><FONT FACE=Verdana,Arial SIZE=-1 COLOR=#000000>" + pTextToGoWith + "</TD></TR>" + Environment.NewLine;
      return strReturn;
    }

    private static string HtmlCheckbox(string pOptionName, bool pIsChecked)
    {
      string strReturn = string.Empty;
      strReturn += "<INPUT TYPE=CHECKBOX ID=" + pOptionName;
      // The option key goes into ID and into the Clicked_ call. NAME holds TRUE or FALSE according
      // to the state when the page was built, and it stays the same when the box is clicked.
      if (pIsChecked) { strReturn += " NAME=TRUE CHECKED "; } else { strReturn += " NAME=FALSE"; }
      // The index is always '1', so the host can identify the box only by the option name.
      strReturn += " onclick=\"window.SettingsWindowController.Clicked_('" + pOptionName + "', '1');\">";
      return strReturn;
    }
    
    /// <summary>
    /// Runs tpfReorder once as the page loads. It sits after the form, so any order rows already
    /// exist; if there is no element with id TPFTable, the function returns at once.
    /// </summary>
    private static string OnPageLoadJS
    {
      get { return "<script language=javascript>"
      + Environment.NewLine + "<!--"
      + Environment.NewLine + "tpfReorder();"
      + Environment.NewLine + "//-->"
      + Environment.NewLine + "</script>"; }
    }
  }
}
