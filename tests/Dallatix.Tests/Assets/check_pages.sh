#!/bin/sh
# Checks the main program's pages (Dallatix/Assets) in headless Chromium: every asset name the C# uses exists;
# every full page loads with no script error and defines the bridge, each <view>_Loaded and every function the
# C# views call by name (CallJS); each of those functions runs when handed a call through the bridge
# (createJsBuffer + jsCallHandler), and calls back to C# set document.title to the JSON BaseWebForm parses.
# Needs the Debian package chromium. Run from anywhere: sh tests/Dallatix.Tests/Assets/check_pages.sh
set -eu
ROOT=$(cd "$(dirname "$0")/../../.." && pwd)
SRC=$ROOT/Dallatix/src/Dallatix
ASSETS=$ROOT/Dallatix/Assets
TMP=$(mktemp -d)
trap 'rm -rf "$TMP"' EXIT
FAIL=0

# The Windows program's C# files (the MonoMac screens are another program).
FILES=$(grep -rL MonoMac --include='*.cs' "$SRC"/*.cs "$SRC"/Cells "$SRC"/Windows)

# Asset files the C# names.
for f in $(grep -ohE 'html/Views/[A-Za-z0-9]+\.htm' "$SRC/AssetHelper.cs") \
         $(grep -ohE 'GetViewHtml\("[A-Za-z0-9]+"\)' "$SRC/AssetHelper.cs" | sed -E 's#.*"(.*)".*#html/Views/\1.htm#') \
         $(grep -ohE '\.\./\.\./img/[A-Za-z0-9_]+\.png|single_[a-z_]+_header\.png' $FILES | sed -E 's#^(\.\./)*##; s#^single#img/single#'); do
  [ -f "$ASSETS/$f" ] || { echo "MISSING $f"; FAIL=1; }
done

# Names the pages must define.
NAMES=$( (grep -ohE 'CallJS *\( *"[A-Za-z0-9_]+"' $FILES | sed -E 's/.*"(.*)"/\1/'
          sed -n '/enum ApplicationView/,/}/p' "$SRC/ApplicationView.cs" | grep -oE '^\s*[A-Z][A-Za-z]+' | grep -v Generic |
            awk '{ print tolower(substr($1,1,1)) substr($1,2) "_Loaded" }'
          echo createJsBuffer jsCallHandler appendViewScript LoadView innerWebView_isSynqRequired) | tr ' ' '\n' | sort -u | sed 's/.*/"&"/' | paste -sd, -)
# Handlers the HTML built by the C# (Dallatix.Core generators, Dallatix views) names in on...= attributes, javascript: links and inline
# scripts; they are checked to be defined (not called: they take page elements or page variables).
HANDLERS=$( (grep -ohiE '(\bon[a-z]+ *= *(\\"|""|"|'"'"')|javascript:)[A-Za-z_][A-Za-z0-9_]* *\(' $FILES $(find "$ROOT/Dallatix.Core/src" -name '*.cs') |
           sed -E 's/.*[:"'"'"']([A-Za-z0-9_]+) *\($/\1/' | grep -vx void
           # and the functions their inline scripts call (<script>f( or <script>var x = f().
           grep -ohE '<script>(var [A-Za-z_]+ = )?[A-Za-z_][A-Za-z0-9_]*\(' $FILES $(find "$ROOT/Dallatix.Core/src" -name '*.cs') |
           sed -E 's/.*[> ]([A-Za-z0-9_]+)\($/\1/') | sort -u | sed 's/.*/"&"/' | paste -sd, -)
PAGES=$(grep -l '<!DOCTYPE' "$ASSETS"/html/Views/*.htm | sed 's/.*/"file:\/\/&"/' | paste -sd, -)
JS=$ASSETS/js
cat > "$TMP/wizard.html" <<EOF
<html><head><script src="file://$JS/MainView.js"></script><script src="file://$JS/MyAccountView.js"></script>
<script src="file://$JS/SignUpWizardView.js"></script><script src="file://$JS/InitialSetupWizard.js"></script>
<script src="file://$JS/SubscriptionStatusWizard.js"></script><script src="file://$JS/main.js"></script>
<script src="file://$JS/spin.js"></script><script src="file://$JS/messi.js"></script></head><body></body></html>
EOF
cat > "$TMP/probe.html" <<EOF
<html><body><pre id="out"></pre><script>
var names = [$NAMES], handlers = [$HANDLERS], pages = [$PAGES, "file://$TMP/wizard.html"], out = [];
pages.forEach(function (p) { var f = document.createElement('iframe'); f.src = p; document.body.appendChild(f); });
function sample(n) {
  if (n === 'textFieldView_InitControl') return ['{"tag":1,"caption":"c","text":"t","enabled":true,"cellHtml":"<div><input class=\\\\"value\\\\"></div>","renderSection":"s","hidden":false,"suggestions":{}}'];
  if (n === 'ralrevia_initImageUrlsCollection') return ['{}'];
  if (n === 'aircraftGroupingView_Initialize') return ['[{"groupid":1,"groupname":"g","aircrafts":[{"id":2,"name":"a"}]}]'];
  if (/Url|LoadInnerWebView/.test(n)) return ['about:blank'];
  return ['<b>1</b>', '1', '1', '1', '1', '1', '1', '1', '1', '1', '1', '1'];
}
window.onload = function () {
  var frames = document.querySelectorAll('iframe');
  for (var i = 0; i < frames.length - 1; i++) {
    var w = frames[i].contentWindow, missing = names.concat(handlers).filter(function (n) { return typeof w[n] !== 'function'; });
    out.push((missing.length ? 'FAIL ' : 'OK ') + pages[i].split('/').pop() + (missing.length ? ' undefined: ' + missing.join(' ') : ''));
  }
  var wz = frames[frames.length - 1].contentWindow;
  ['wizard_SignInCompleted', 'wizard_InitialSetupWizardCompleted', 'wizard_PurchaseCompleted', 'Spinner', 'Messi'].forEach(function (n) {
    if (typeof wz[n] !== 'function') out.push('FAIL wizard scripts: undefined ' + n);
  });
  // Through the bridge, on the main page: a call back to C# and its reply, then every function.
  var m = frames[pages.indexOf('file://$ASSETS/html/Views/MainView.htm')].contentWindow, got = null;
  m.createJsBuffer('cs-js-buffer', JSON.stringify({ functionName: 'addMultipleItemsView_Loaded', arguments: [], async: false }));
  m.jsCallHandler();
  var t = JSON.parse(m.document.title);
  if (t.name !== 'AddMultipleItemsView_Loaded' || !Array.isArray(t.arguments)) out.push('FAIL title call: ' + m.document.title);
  m.pendingReplies[t.id] = function (r) { got = r; };
  m.createJsBuffer(t.id, '{"response":["r"],"success":true}');
  if (got !== 'r') out.push('FAIL reply not handed to the caller');
  names.forEach(function (n) {
    try { m.createJsBuffer('cs-js-buffer', JSON.stringify({ functionName: n, arguments: sample(n) })); m.jsCallHandler(); }
    catch (e) { out.push('FAIL ' + n + ': ' + e); }
  });
  // Graphs mode on the logbook page: a chart's series_descriptor fills the Select Data tab, the result comes as a table of
  // the checked series, a change stores the selection in GraphSettings' form.
  try {
    var g = frames[pages.indexOf('file://$ASSETS/html/Views/FlightsView.htm')].contentWindow, sent = [], gd = g.document;
    g.navigateAction = function (q) { sent.push(decodeURIComponent(q)); };
    gd.body.innerHTML = '<div class="graphSeriesSelectorContainer"></div><div class="graphsModeGraphContainer"></div>' +
      '<ul><li de="FLIGHTTIME"><ul><li de="YEARLY_BAR" caption="Yearly - Bar Chart"><span id="leaf">Yearly - Bar Chart</span></li></ul></li></ul>';
    g.flights_graphsMode_graphTree_click(gd.getElementById('leaf'));
    g.flights_graphsMode_insertTreeLevel(JSON.stringify({ leaf: 'true', html_content: '<span>Yearly - Bar Chart</span>', series_descriptor: { variant: 'FLIGHTTIME',
      series: [{ name: 'TOTALFLIGHTTIME', caption: 'Total', selected: 'true' }, { name: 'PIC', caption: 'PIC', selected: 'false' }] } }));
    var boxes = gd.querySelectorAll('.graphSeriesSelectorContainer input[type=checkbox]'), result = JSON.stringify({ column_captions: ['Total', 'PIC'],
      row_captions: ['2024'], data: [['2'], ['1']] }), graph = gd.querySelector('.graphsModeGraphContainer');
    if (boxes.length !== 2 || !boxes[0].checked || boxes[1].checked || !/Total/.test(boxes[0].parentNode.textContent)) out.push('FAIL graphs: Select Data tab not filled from series_descriptor');
    if (sent.pop() !== 'ACTION=GET_RESULT_JSON&GRAPH_VARIANT=FLIGHTTIME/YEARLY_BAR&ONSUCCESS=flights_graphsMode_showResult') out.push('FAIL graphs: result not asked for');
    g.flights_graphsMode_showResult(result);
    if (!graph.querySelector('table') || graph.querySelectorAll('th').length !== 3 || graph.querySelector('td').textContent !== '2') out.push('FAIL graphs: result not a table of the checked series: ' + graph.innerHTML);
    boxes[1].click();
    if (sent.pop() !== 'ACTION=STORE_SERIES_SELECTION&VARIANT=FLIGHTTIME&SELECTION=TOTALFLIGHTTIME=1,PIC=1') out.push('FAIL graphs: selection not stored');
    g.flights_graphsMode_showResult(result);
    if (graph.querySelectorAll('th').length !== 4) out.push('FAIL graphs: checked series not shown');
  } catch (e) { out.push('FAIL graphs: ' + e); }
  document.getElementById('out').textContent = out.join('\n') + '\nchecked ' + names.length + ' names and ' + handlers.length + ' handlers on ' + (pages.length - 1) + ' pages';
};
</script></body></html>
EOF
timeout 120 chromium --headless --no-sandbox --disable-gpu --disable-background-networking --no-first-run \
  --user-data-dir="$TMP/profile" --allow-file-access-from-files --enable-logging=stderr --v=0 \
  --dump-dom "file://$TMP/probe.html" > "$TMP/dom.html" 2> "$TMP/log.txt" || { echo "chromium failed"; cat "$TMP/log.txt"; exit 1; }
sed -n '/<pre id="out">/,/<\/pre>/p' "$TMP/dom.html" | sed 's/<[^>]*>//g; s/&lt;/</g; s/&gt;/>/g; s/&amp;/\&/g'
grep -q 'checked [0-9]* names' "$TMP/dom.html" || { echo "FAIL the probe did not finish"; FAIL=1; }
grep -q '^FAIL' "$TMP/dom.html" && FAIL=1
if grep 'CONSOLE' "$TMP/log.txt"; then FAIL=1; fi
[ $FAIL = 0 ] && echo "pages ok" || { echo "pages FAILED"; exit 1; }
