/* Dallatix page script, shared by every page under html/Views and by the downloaded wizard pages.
   It holds the bridge BaseWebForm talks to: C# hands a call to createJsBuffer('cs-js-buffer', json) and runs
   jsCallHandler(); the page calls C# by setting document.title to {"id","name","arguments"} (BaseWebForm.TitleChanged).
   Every function the C# views call by name is defined once below, in its plainest form: handed HTML is put into
   the view's element, handed data is shown; links navigate with the ?ACTION=... queries the views handle. */

// ApplicationView in enum order (C# serialises an ApplicationView argument as its number).
var VIEWS = ('Generic AircraftListView AirportsListView CurrencyListView AnalysisView FlightsView FlightView LoginView MainView ' +
  'MedicalListView MilestonesListView PeopleListView SynchronizeView PersonView AircraftView AircraftTypeListView AircraftTypeView ' +
  'AirportView MedicalView MilestoneView SelectFlightView MyAccountView SettingsView AirportSummaryView ChangeDateView ProgressDialog ' +
  'HelpView AirportActionView AircraftActionView InnerWebView CommentsView PhotoListView DocumentListView ApproachView ' +
  'AircraftCharacteristicValidationView PriorTotalsView SubscriptionStatusView WizardView AddMultipleItemsView BackupView ' +
  'DashboardSettingsView SyncVariantView PrintView FlightReportDialog DocumentUploadView PeopleActionView AircraftAddNewView ' +
  'GoogleEarthSettingsView ReportOptionsView SelectReportView AircraftGroupingView FullSyncReminderView MyAircraftTypeListView ' +
  'AircraftTypeActionView AutoBackupView').split(' ');

// ---- bridge ----
var jsBuffers = {}, pendingReplies = {}, callQueue = [], callSeq = 0, pendingSubView = null;

function createJsBuffer(id, json) {
  var data = JSON.parse(json);
  if (pendingReplies[id]) {                      // a reply to callCS(..., onReply): {"response":[...],"success":true}
    var onReply = pendingReplies[id];
    delete pendingReplies[id];
    onReply.apply(window, data.response || []);
  } else {
    jsBuffers[id] = data;
  }
}

function jsCallHandler() {
  var call = jsBuffers['cs-js-buffer'];
  delete jsBuffers['cs-js-buffer'];
  if (!call) return;
  if (typeof window[call.functionName] !== 'function') {
    console.error('Dallatix page has no function ' + call.functionName);
    return;
  }
  return window[call.functionName].apply(window, call.arguments || []);
}

// Calls a public parameterless C# method by name; its ParametersHolderArray gets args. Inside a frame (the
// account wizard page) the call goes through the hosting page, whose title the browser control watches.
function callCS(name, args, onReply) {
  try { if (window.parent !== window && window.parent.callCS) return window.parent.callCS(name, args, onReply); } catch (e) { }
  var id = 'js-call-' + (++callSeq);
  if (onReply) pendingReplies[id] = onReply;
  callQueue.push(JSON.stringify({ id: id, name: name, arguments: (args || []).map(argValue) }));
  if (callQueue.length === 1) sendNextCall();
}

// One title per call, spaced, so that each one raises its own title change.
function sendNextCall() {
  document.title = callQueue[0];
  setTimeout(function () { callQueue.shift(); if (callQueue.length) sendNextCall(); }, 30);
}

function argValue(x) {
  if (x && x.nodeType) return x.type === 'checkbox' ? x.checked : (x.value !== undefined ? x.value : x.textContent);
  if (x && x.jquery) return argValue(x[0]);
  return x === undefined ? null : x;
}

// BaseWebForm ignores the first title change after an ?ACTION= navigation; a neutral title takes that turn.
function actionNavigated() { setTimeout(function () { document.title = 'Dallatix ' + (++callSeq); }, 0); }
function navigateAction(query) { location.href = '?' + query; actionNavigated(); }
document.addEventListener('click', function (e) {
  if (e.target.closest && e.target.closest('a[href*="ACTION="]')) actionNavigated();
}, true);

// The few jQuery calls the generated HTML makes ($(this).css(...), $(this) handed to a handler).
if (!window.$) window.$ = function (x) {
  var els = typeof x === 'string' ? [].slice.call(document.querySelectorAll(x)) : [x];
  return { jquery: 'plain', 0: els[0], length: els.length,
    css: function (k, v) { els.forEach(function (e) { e.style[k] = v; }); return this; },
    prop: function (k) { return els[0] && els[0][k]; } };
};

// ---- page helpers ----
function isHtml(s) { return typeof s === 'string' && /<[a-z\/!][^>]*>/i.test(s); }
function asText(x) { return x === null || x === undefined ? '' : typeof x === 'object' ? JSON.stringify(x) : String(x); }
function isTrue(x) { return String(x).toLowerCase() === 'true'; }
function byId(id) { return document.getElementById(id); }
function val(id) { var e = byId(id); return e ? argValue(e) : ''; }
function esc(s) { var d = document.createElement('div'); d.textContent = asText(s); return d.innerHTML; }

// The element a view's data goes to: the view's root (class "view", data-view="<ViewName>") whose name starts
// like the function's prefix, else the newest open view.
function viewRoot(name) {
  var prefix = name.split('_')[0].toLowerCase();
  var roots = [].slice.call(document.querySelectorAll('[data-view]')).filter(function (r) { return r.getAttribute('data-view') !== 'ProgressDialog'; });
  for (var i = roots.length - 1; i >= 0; i--) {
    if (roots[i].getAttribute('data-view').toLowerCase().indexOf(prefix) === 0) return roots[i];
  }
  return roots.length ? roots[roots.length - 1] : (byId('view') || document.body);
}

// The page element named like the function (id), made in the view's root when the page has none.
function slot(name) {
  var el = byId(name);
  if (!el) {
    el = document.createElement('div');
    el.id = name;
    el.className = 'slot';
    viewRoot(name).appendChild(el);
  }
  return el;
}

// Puts handed data into an element: a value into an input (a year, zero-based month and day into a date input),
// options into a select, HTML into other elements (its scripts run), anything else as text.
function setValue(el, args) {
  if (el.tagName === 'SELECT' && isHtml(args[0])) el.innerHTML = args[0];
  else if (/^(INPUT|TEXTAREA|SELECT|PROGRESS)$/.test(el.tagName)) {
    if (el.type === 'checkbox') el.checked = isTrue(args[0]);
    else if (el.type === 'date' && args.length === 3) el.value = args[0] + '-' + pad2(+args[1] + 1) + '-' + pad2(args[2]);
    else el.value = asText(args[0]);
  } else {
    var html = args.filter(isHtml)[0];
    if (html !== undefined) { el.innerHTML = html; runScripts(el); } else el.textContent = args.map(asText).join(' ');
  }
}
// Scripts put in through innerHTML never run: each is replaced by a new one, which runs, in order.
function runScripts(el) {
  [].forEach.call(el.querySelectorAll('script'), function (old) {
    var s = document.createElement('script');
    s.text = old.text;
    old.parentNode.replaceChild(s, old);
  });
}

// Plain definition for a data/HTML function: what it is handed goes into the element named like it.
function show(name) {
  return function () { setValue(slot(name), [].slice.call(arguments)); };
}

// Functions C# calls with an element id first: the rest goes to that element (handed HTML replaces it).
function showById(name) {
  return function (id) {
    var el = byId(id), rest = [].slice.call(arguments, 1);
    if (!el) return show(name).apply(window, arguments);
    if (/focus/i.test(name)) return el.focus();
    if (/enabled/i.test(name)) { el.disabled = !isTrue(rest[0]); return; }
    if (isHtml(rest[0]) && rest.length > 1) { el.outerHTML = rest.shift(); el = byId(id) || el; }
    setValue(el, rest);
  };
}

var defined = {};
function define(name, fn) {
  if (defined[name] || window[name]) console.error('Dallatix page function defined twice: ' + name);
  defined[name] = true;
  window[name] = fn;
}

// ---- modal views, messages, alerts, progress ----
function openModal(id, title, html, width, height, closeName, cls) {
  closeModalView(id);
  var overlay = document.createElement('div'), box = document.createElement('div');
  overlay.id = id;
  overlay.className = 'modal-overlay';
  box.className = 'modal ' + (cls || '');
  box.style.width = (width || 400) + 'px';
  box.style.minHeight = (height || 100) + 'px';
  if (title !== null) {
    var head = document.createElement('div');
    head.className = 'modal-title';
    head.innerHTML = esc(title) + ' <a href="#" class="modal-close">&times;</a>';
    head.lastChild.onclick = function () { if (closeName) callCS(closeName); else closeModalView(id); return false; };
    box.appendChild(head);
  }
  var body = document.createElement('div');
  body.className = 'modal-body';
  body.innerHTML = html;
  box.appendChild(body);
  overlay.appendChild(box);
  document.body.appendChild(overlay);
  return body;
}

function closeModalView(id) { var el = byId(id); if (el) el.parentNode.removeChild(el); }
function showModalView(id, title, html, width, height, closeName) { openModal(id, title, html, width, height, closeName); }
function showModalViewSuccessTitle(id, title, html, width, height, closeName) { openModal(id, title, html, width, height, closeName, 'success'); }
function showModalViewWithoutTitle(id, html, width, height, closeName) { openModal(id, null, html, width, height, closeName); }
function showModalDialog(html, width, height) { openModal('modal-dialog', null, html, width, height); }

// A message box: buttons are [caption, href or function]; each one closes the box.
function messageBox(title, message, buttons) {
  var id = 'message-' + (++callSeq);
  var body = openModal(id, title, '<div class="message">' + (isHtml(message) ? message : esc(message)) + '</div><div class="buttons"></div>', 360, 80);
  buttons.forEach(function (b) {
    if (!b[0]) return;
    var a = document.createElement('a');
    a.className = 'button';
    a.textContent = b[0];
    a.href = typeof b[1] === 'string' ? b[1] : '#';
    a.onclick = function () { closeModalView(id); if (typeof b[1] === 'function') { b[1](); return false; } };
    body.lastChild.appendChild(a);
  });
}

function showMessage(title, message) { messageBox(title, message, [['OK']]); }
function showAlertNotification(title, message, button1, button2, viewName) {
  messageBox(title, message, [[button1, '?ACTION=FIRSTALERTBUTTONCLICKED'], [button2, '?ACTION=SECONDALERTBUTTONCLICKED']]);
}
function showAlertNotification3(title, message, button1, button2, button3, viewName) {
  messageBox(title, message, [[button1, '?ACTION=FIRSTALERTBUTTONCLICKED'], [button2, '?ACTION=SECONDALERTBUTTONCLICKED'], [button3]]);
}
function showUnsavedChangesConfirmationAlert(title, message, viewName) {
  messageBox(title, message, [['Save', function () { callCS(viewName + '_SaveChangesClicked'); }],
    ['Discard changes', function () { callCS(viewName + '_CancelChangesClicked'); }], ['Cancel']]);
}

function showActivityMessage(message) {
  [].forEach.call(document.querySelectorAll('.activity-message'), function (e) { e.textContent = message; });
}
function refreshProgressBar(progress) {
  [].forEach.call(document.querySelectorAll('progress.progress-bar'), function (e) { e.value = progress; });
}
function updateProgressBar(progress, message) {
  refreshProgressBar(progress);
  if (message !== undefined) showActivityMessage(message);
}
function runMethodInMainThread(name) { callCS(name); }
function ralrevia_initImageUrlsCollection(json) { window.ralreviaImageUrls = JSON.parse(json); }

// ---- views: full pages, sub-views inside the main page ----
function lowerFirst(s) { return s.charAt(0).toLowerCase() + s.substring(1); }

// C# runs <lowerCamelView>_Loaded when a view's page has loaded; the page answers with <View>_Loaded.
VIEWS.forEach(function (v) {
  if (v !== 'Generic' && v !== 'MainView' && v !== 'FlightsView') define(lowerFirst(v) + '_Loaded', function () { callCS(v + '_Loaded'); });
});
// The main page shows the logbook first.
function mainView_Loaded() { callCS('MainView_Loaded'); LoadView('FlightsView'); }

// After a change, and when it opens the logbook from elsewhere, C# only names the display mode; the page asks for
// that mode's table or totals. Sent while the logbook page is still to come, the mode waits for it to load.
function flightsView_ShowDisplayMode(mode) {
  if (document.readyState === 'complete' && document.querySelector('.view[data-view="FlightsView"]')) callCS('FlightsView_SwitchDisplayMode', [mode]);
  else sessionStorage.setItem('flightsView_DisplayMode', mode);
}
function flightsView_Loaded() {
  var mode = sessionStorage.getItem('flightsView_DisplayMode');
  sessionStorage.removeItem('flightsView_DisplayMode');
  callCS('FlightsView_Loaded');
  if (mode) callCS('FlightsView_SwitchDisplayMode', [mode]);
}
// The filter panel: opened, it asks C# for the filter's controls (dates, airports, search fields, tree).
function flightsView_ToggleFilter() {
  if (toggleShown(byId('flights_view_filter')).style.display !== 'none') callCS('FlightsView_InitLogbookFilter');
}

// Creates the C# view (load only) and puts its page into the main page.
function LoadView(view) {
  if (typeof view === 'number') view = VIEWS[view];
  callCS('LoadView', [view]);
  loadSubView(view);
}
// Reads html/Views/<view>.htm through C# (GetViewHtml) and puts it into the page; then the view loads its data.
function loadSubView(view) {
  pendingSubView = view;
  markMenu(view);
  callCS('GetViewHtml', [view, 'subView_Insert']);
}
function subView_Insert(html) {
  (byId('view') || document.body).innerHTML = html;
  var v = pendingSubView;
  pendingSubView = null;
  if (v) callCS(v + '_Loaded');
}
function appendViewScript(view) {
  if (['MainView', 'MyAccountView'].indexOf(view) < 0) return;   // the only view scripts under js/
  var s = document.createElement('script');
  s.src = '../../js/' + view + '.js';
  document.head.appendChild(s);
}

// Sub-views C# opens while the main page shows: those with a page of their own navigate there next.
function mainView_LoadLogbookView() { markMenu('FlightsView'); }
function mainView_LoadAircraftListView() { markMenu('AircraftListView'); }
function mainView_LoadAirportsListView() { markMenu('AirportsListView'); }
function mainView_LoadPeopleListView() { markMenu('PeopleListView'); }
function mainView_LoadAircraftTypeListView() { markMenu('MyAircraftTypeListView'); }
function mainView_LoadAccountView() { loadSubView('MyAccountView'); }
function flightView_LoadFlightView() { loadSubView('FlightView'); }
function flightsView_LoadFlightView() { loadSubView('FlightView'); }

var MENU = [['FlightsView', 'Logbook'], ['AircraftListView', 'Aircraft'], ['MyAircraftTypeListView', 'Aircraft types'],
  ['AirportsListView', 'Airports'], ['PeopleListView', 'People'], ['CurrencyListView', 'Currencies'], ['MedicalListView', 'Medical'],
  ['MilestonesListView', 'Milestones'], ['BackupView', 'Backup'], ['MyAccountView', 'My account'],
  ['?ACTION=SETUPVIEW', 'Settings'], ['?ACTION=IMPORTEXPORTVIEW', 'Import / export'], ['?ACTION=KNOWLEDGEBASE', 'Help']];

function markMenu(view) {
  [].forEach.call(document.querySelectorAll('#menu a'), function (a) { a.className = a.getAttribute('data-view') === view ? 'active' : ''; });
}

// Pages whose body has data-menu get the main menu.
document.addEventListener('DOMContentLoaded', function () {
  var style = document.createElement('style');
  style.textContent = 'body{font:13px sans-serif;margin:0}#menu{background:#206fac;padding:6px}#menu a{color:#fff;margin-right:12px;text-decoration:none}' +
    '#menu a.active{font-weight:bold}.view{padding:8px}.modal-overlay{position:fixed;left:0;top:0;right:0;bottom:0;background:rgba(0,0,0,.3)}' +
    '.modal{background:#fff;margin:40px auto;border:1px solid #888}.modal-title{background:#206fac;color:#fff;padding:4px}.modal-title a{color:#fff;float:right}' +
    '.modal.success .modal-title{background:#3a3}.modal-body{padding:8px}.button,.view a.action{display:inline-block;margin:4px;padding:2px 8px;border:1px solid #888}';
  document.head.appendChild(style);
  if (!document.body.hasAttribute('data-menu')) return;
  var menu = document.createElement('div');
  menu.id = 'menu';
  menu.innerHTML = MENU.map(function (m) {
    return m[0].charAt(0) === '?' ? '<a href="' + m[0] + '">' + m[1] + '</a>'
      : '<a href="#" data-view="' + m[0] + '" onclick="LoadView(\'' + m[0] + '\');return false;">' + m[1] + '</a>';
  }).join('');
  document.body.insertBefore(menu, document.body.firstChild);
});

// ---- input cells (html/Views/*View.htm templates with @id/@tag filled in by C#) ----
function appendCell(html, section, hidden) {
  var holder = slot(section), box = document.createElement('div');
  box.innerHTML = html;
  var cell = box.firstElementChild || box;
  holder.appendChild(cell);
  if (isTrue(hidden)) cell.style.display = 'none';
  return cell;
}
function part(cell, cls) { return cell.querySelector('.' + cls) || document.createElement('span'); }
function fillCell(cell, caption, cacheButtons) {
  part(cell, 'caption').textContent = asText(caption);
  if (cacheButtons) part(cell, 'cache-buttons').innerHTML = cacheButtons;
}
function formatPickerDate(iso) {   // yyyy-mm-dd -> "05 Mar 2021" (DateHelper.DateTimeFromDatePicker)
  var p = iso.split('-'), m = 'Jan Feb Mar Apr May Jun Jul Aug Sep Oct Nov Dec'.split(' ');
  return p.length === 3 ? p[2] + ' ' + m[+p[1] - 1] + ' ' + p[0] : '';
}
function pad2(n) { return ('0' + n).slice(-2); }

function inputCell_AppendInputCell(html, section) { appendCell(html, section); }

function textFieldView_InitControl(json) {
  var p = JSON.parse(json), cell = appendCell(p.cellHtml, p.renderSection, p.hidden), input = part(cell, 'value');
  fillCell(cell, p.caption);
  input.value = p.text;
  input.disabled = !p.enabled;
  input.oninput = function () { callCS('FlightView_TextChanged', [p.tag, input.value]); };
  input.onchange = function () { callCS('FlightView_EditingEnded', [p.tag, input.value]); };
  if (!p.approachButtonVisible) part(cell, 'approaches').style.display = 'none';
  if (!p.copyFromPrevButtonVisible) part(cell, 'copy').style.display = 'none';
  if (!p.clearButtonVisible) part(cell, 'clear').style.display = 'none';
}
function autocompleteField_InitControl(tag, caption, editable, text, variantsHtml, cacheButtons, html, section, addDivider, hideClear, hidden) {
  var cell = appendCell(html, section, hidden), input = part(cell, 'value'), variants = part(cell, 'variants');
  fillCell(cell, caption, cacheButtons);
  if (isTrue(editable)) {   // suggestions come comma-joined
    variants.innerHTML = '<datalist id="auto_complete_list_' + tag + '">' + (variantsHtml || '').split(',').map(function (v) { return '<option value="' + esc(v) + '">'; }).join('') + '</datalist>';
    input.setAttribute('list', 'auto_complete_list_' + tag);
    input.value = text;
    input.oninput = function () { callCS('Autocomplete_VariantChanged', [tag, input.value]); };
    input.onchange = function () { callCS('Autocomplete_VariantSelected', [tag, input.value]); };
  } else {                  // a <select> with the input's id
    input.remove();
    variants.innerHTML = variantsHtml || '';
  }
  if (isTrue(hideClear)) part(cell, 'clear').style.display = 'none';
}
function autocomplete_SelectVariantChanged(select) { callCS('Autocomplete_VariantSelected', [select.name, select.value]); }
function autocomplete_SetAutocompleteTextValue(text, tag) { var e = byId('auto_complete_input_' + tag); if (e) e.value = text; }
function dateField_InitControl(tag, caption, cacheButtons, year, month, day, html, section, addDivider, hidden, emptyText) {
  var cell = appendCell(html, section, hidden), input = part(cell, 'value');
  fillCell(cell, caption, cacheButtons);
  input.placeholder = emptyText || '';
  if (year !== '' && year !== null) input.value = year + '-' + pad2(+month + 1) + '-' + pad2(day);
  input.onchange = function () { callCS('FlightView_DateChanged', [formatPickerDate(input.value)]); };
}
function dateCell_SetDate(year, month, day) {
  [].forEach.call(document.querySelectorAll('.date-field .value'), function (e) { e.value = year + '-' + pad2(month + 1) + '-' + pad2(day); });
}
function multiLine_InitControl(tag, caption, linesHtml, html, section, addDivider, cacheButtons, hidden) {
  var cell = appendCell(html, section, hidden);
  fillCell(cell, caption, cacheButtons);
  part(cell, 'lines').innerHTML = linesHtml || '';
}
function searchWithCache_InitControl(tag, caption, displayName, cacheButtons, html, section, addDivider, isEmpty, emptyText, hidden) {
  var cell = appendCell(html, section, hidden);
  fillCell(cell, caption, cacheButtons);
  part(cell, 'display').textContent = isTrue(isEmpty) ? emptyText : displayName;
  return cell;
}
function searchWithCache2_InitControl(tag, caption, displayName, cacheButtons, html, section, addDivider, isEmpty, emptyText, hidden, textColor) {
  var cell = searchWithCache_InitControl(tag, caption, displayName, cacheButtons, html, section, addDivider, isEmpty, emptyText, hidden);
  if (textColor) part(cell, 'display').style.color = textColor;
}
function timeOfDay_InitControl(tag, caption, hour, minute, granularity, standardOptions, standardHidden, standard, html, section, addDivider, hidden) {
  var cell = appendCell(html, section, hidden), h = part(cell, 'hour'), m = part(cell, 'minute'), select = part(cell, 'standard');
  fillCell(cell, caption);
  h.value = hour;
  m.value = minute;
  m.step = granularity || 1;
  select.innerHTML = standardOptions || '';
  select.value = standard;
  if (isTrue(standardHidden)) select.style.display = 'none';
  h.onchange = m.onchange = select.onchange = function () { callCS('TimeOfDay_TimeChanged', [h.value, m.value, select.value || '', tag]); };
}
function value1Field_InitControl(tag, text, detail, html, section, addDivider, hidden) {
  var cell = appendCell(html, section, hidden);
  fillCell(cell, text);
  part(cell, 'detail').innerHTML = isHtml(detail) ? detail : esc(detail);
}
function distanceField_InitControl(tag, caption, text, html, section, addDivider, hidden) {
  var cell = appendCell(html, section, hidden), input = part(cell, 'value');
  fillCell(cell, caption);
  input.value = text;
  input.onchange = function () { callCS('DistanceField_Changed', [tag, input.value]); };
}
function boolField_InitControl(tag, caption, value, html, section, addDivider, hidden) {
  var cell = appendCell(html, section, hidden), input = part(cell, 'value');
  fillCell(cell, caption);
  input.checked = isTrue(value);
  input.onchange = function () { callCS('BoolField_Changed', [tag, input.checked]); };
}
function alertField_InitControl(tag, message, background, color, html, section, hidden) {
  var cell = appendCell(html, section, hidden), text = part(cell, 'message');
  text.innerHTML = isHtml(message) ? message : esc(message);
  cell.style.background = background || '';
  cell.style.color = color || '';
}
function approachesField_InitControl(tag, instrument, visual, html, section) {
  var cell = appendCell(html, section);
  part(cell, 'instrument').textContent = asText(instrument);
  part(cell, 'visual').textContent = asText(visual);
}
function flightView_SetTextValueByTag(value, tag) { var e = byId('text_field_' + tag); if (e) e.value = value; }
function flightView_InitHeader(imageName) { slot('flightView_InitHeader').innerHTML = '<img src="../../img/' + esc(imageName) + '" alt="">'; }

// ---- other pages ----
function myAccount_SetViewUrl(url) { slot('myAccount_SetViewUrl').innerHTML = '<iframe src="' + esc(url) + '" style="width:100%;height:600px;border:0"></iframe>'; }
function innerWebView_LoadInnerWebView(url) {
  var frame = byId('inner_web_view_frame') || slot('innerWebView_LoadInnerWebView').appendChild(document.createElement('iframe'));
  frame.id = 'inner_web_view_frame';
  frame.style.cssText = 'width:100%;height:600px;border:0';
  frame.onload = function () { callCS('InnerWebView_OnLoad'); };
  frame.src = url;
}
// Asked by C# before leaving the embedded page; the page answers when it can, otherwise an upload runs.
function innerWebView_isSynqRequired() {
  try { return !!byId('inner_web_view_frame').contentWindow.isSyncRequired(); } catch (e) { return true; }
}

// Handlers named in the HTML the C# views build; each one hands its arguments to the C# method of the same name.
['flightView_ReloadTab', 'dateFiled_DateButtonClicked', 'flightsView_btnLoggedClicked', 'approachView_AirportChanged',
  'approachView_CheckboxToggled', 'approachView_NotesChanged', 'approachView_NumberChanged', 'approachView_RunwayChanged',
  'approachView_TypeChanged', 'approachView_TypeMode4Changed', 'manageCharacteristic_AddClicked', 'manageCharacteristic_RemoveClicked',
  'printView_FieldToDisplayChanged', 'printView_LogbookViewCommentsToDisplayChanged', 'printView_LogbookViewFieldToDisplayChanged',
  'printView_SelectChanged'].forEach(function (n) {
  define(n, function () { callCS(n.charAt(0).toUpperCase() + n.substring(1), [].slice.call(arguments)); });
});
function aircraftListView_TreeItemClicked(item, expression) { callCS('AircraftListView_FilterItemClicked', [expression]); }
function aircraftTypeListView_ManufacturerClicked(item, index) { callCS('AircraftTypeList_ManufacturerListClicked', [index]); }
function aircraftView_tree_set_onCheckboxClick(box) { callCS('AircraftView_CharacteristicChanged', [box.value, box.checked]); }
// Report options are shown as handed; the "View report" link carries them back (REPORT_OPTIONS) with the generator's
// options (GENERATOR_OPTIONS): the checked fields, comment types, rows and columns as index sets (SelectedFields,
// SelectedComments, SelectedRows, SelectedColumns); for a totals report (TOTALSREPORT_<rows>_<columns>) also its field
// (SelectedFieldIndex) and the rows and columns settings its name gives, as indexes (RowsSetting, ColumnsSetting); for
// the airline-apps-ready report its two integer choices (GuidOption, LpaOption).
var reportOptionsReport = '';
// A report picked on the select-report page: its name is also its generator's.
function selectReportView_Open(title, report, description) {
  reportOptionsReport = report;
  callCS('SelectReportView_ShowReportOptions', [title, report, report, description]);
}
['reportOptionsView_UpdateReportOptions', 'reportOptionsView_UpdateReportOptionsWithCustomFields',
  'reportOptionsView_LogbookViewUpdateReportOptions'].forEach(function (n) {
  define(n, function (descriptorsJson, optionsJson) {
    show(n).apply(window, arguments);
    var generator = {}, keys = { Fields: 'SelectedFields', CommentTypes: 'SelectedComments', Rows: 'SelectedRows', Columns: 'SelectedColumns' };
    var totals = /^TOTALSREPORT(?:_([A-Z]+)_([A-Z]+))?$/.exec(reportOptionsReport);
    try {
      JSON.parse(descriptorsJson).forEach(function (d) {
        if (keys[d.name]) generator[keys[d.name]] = (d.variants || []).filter(function (v) { return v.item3; }).map(function (v) { return v.item1; });
      });
      if (totals) {
        generator.SelectedFieldIndex = JSON.parse(optionsJson).Field || 0;
        generator.RowsSetting = Math.max(0, ['LF', 'AT', 'IA', 'AC', 'CC', 'O', 'OA'].indexOf(totals[1]));
        generator.ColumnsSetting = Math.max(0, ['D', 'LF', 'HR', 'OC'].indexOf(totals[2]));
      }
      if (reportOptionsReport === 'AIRLINEAPPSREADYREPORT') generator.GuidOption = generator.LpaOption = 0;
    } catch (e) { }
    var link = document.querySelector('[data-view="ReportOptionsView"] a[href*="VIEW_REPORT"]');
    if (link) link.href = '?ACTION=VIEW_REPORT&REPORT_OPTIONS=' + encodeURIComponent(optionsJson) + '&GENERATOR_OPTIONS=' + encodeURIComponent(JSON.stringify(generator));
  });
});
function dashbordSetting_fieldChanged(name) { navigateAction('ACTION=CHECK_FIELD&NAME=' + name); }

// ---- handlers named in the HTML the C# generators build (onclick/onchange) ----
function el0(x) { return x && x.jquery ? x[0] : x; }
function ownLi(node) { return node.closest('li'); }
function childList(li) { return [].filter.call(li.children, function (c) { return c.tagName === 'UL'; })[0]; }
function toggleShown(e) { if (e) e.style.display = e.style.display === 'none' ? '' : 'none'; return e; }
// The tree path of a node: its own and its parent nodes' de values, joined with "/".
function nodePath(li) {
  var parts = [];
  for (var n = li; n; n = n.parentNode.closest && n.parentNode.closest('li[de]')) parts.unshift(n.getAttribute('de'));
  return parts.join('/');
}
function encodedAction(action, params) {
  navigateAction('ACTION=' + action + Object.keys(params || {}).map(function (k) { return '&' + k + '=' + encodeURIComponent(params[k]); }).join(''));
}

// Logbook filter tree (LogbookFilterHandler): the plus icon asks FlightsView_FilterExpand for the node's branch, which
// comes back through FlightsView_AppendFilterBranch as the node's new content; a caption applies that node's filter, the
// checkboxes apply all checked nodes together ("," is OR in a filter expression).
var filterNodeExpanding = null;
function fft_ec(img) {
  var li = ownLi(img), list = childList(li);
  if (list) return toggleShown(list);
  filterNodeExpanding = li;
  callCS('FlightsView_FilterExpand', [nodePath(li), li.querySelector('span').innerHTML]);
}
function FlightsView_AppendFilterBranch(html) { if (filterNodeExpanding) filterNodeExpanding.innerHTML = html; filterNodeExpanding = null; }
function fft_click(span) { encodedAction('APPLYFILTER', { EXPR: nodePath(ownLi(span)) }); }
function fft_check(box) {
  var tree = box.closest('.data-filter-tree') || document;
  var paths = [].map.call(tree.querySelectorAll('li[de] > input:checked'), function (b) { return nodePath(ownLi(b)); });
  encodedAction('APPLYFILTER', { EXPR: paths.length > 1 ? '[' + paths.join(',') + ']' : paths.join('') });
}
function flights_normalMode_setPrimarySourceForFAACAT(source) { encodedAction('CHANGESORCEFORFAACAT', { PSFAACAT: source }); }

// Graphs mode (GraphsViewGenerator): the chart tree's levels and a chart's data come from FlightsView's GRAPHS_* actions.
var graphNodeLoading = null, graphLeaf = null;
function graphsRoot(e) { return (e && e.closest && e.closest('.graphsModeContainer')) || document; }
function flights_graphsMode_initialize() {
  encodedAction('GRAPHS_GET_TOP_LEVEL_TITLE_CONTENT_ARRAY', { ONSUCCESS: 'flights_graphsMode_insertTopLevel' });
}
function flights_graphsMode_insertTopLevel(json) {
  var tree = document.querySelector('.graphTreeContainer');
  if (tree) tree.innerHTML = '<ul>' + JSON.parse(json).map(function (n) {
    return '<li de="' + esc(n.de) + '"><span class="graphParentItem" onclick="toggleShown(childList(ownLi(this)));">' + esc(n.title) + '</span>' + n.content + '</li>';
  }).join('') + '</ul>';
}
function flights_graphsMode_configureLeftBar(tab) {
  var root = graphsRoot(document.querySelector('.graphLeftBarTabsContainer'));
  [['tabChart', '.graphTreeOuterContainer'], ['tabSeries', '.graphSeriesSelectorOuterContainer']].forEach(function (t) {
    var e = root.querySelector(t[1]);
    if (e) e.style.display = t[0] === tab ? '' : 'none';
  });
}
function flights_graphsMode_leftBarTabs_overOut(cell, over) { cell.style.textDecoration = over ? 'underline' : ''; }
function graphSeriesBoxes() { return [].slice.call(document.querySelectorAll('.graphSeriesSelectorContainer input[type=checkbox]')); }
function flights_graphsMode_seriesSelector_selectAll_selectNone(all) {
  var boxes = graphSeriesBoxes();
  boxes.forEach(function (b) { b.checked = all; });
  if (boxes.length) flights_graphsMode_seriesSelectionChanged();
}
function flights_graphsMode_graphTree_ec(img) {
  var list = childList(ownLi(img));
  if (list) toggleShown(list); else flights_graphsMode_graphTree_click(img);
}
function flights_graphsMode_graphTree_click(item) {
  var li = ownLi(item);
  graphNodeLoading = li;
  encodedAction('GRAPHS_GET_TREE_LEVEL', { NODE_PATH: nodePath(li), CAPTION: li.getAttribute('caption') || item.textContent,
    ONSUCCESS: 'flights_graphsMode_insertTreeLevel' });
}
function flights_graphsMode_insertTreeLevel(json) {
  var r = JSON.parse(json), li = graphNodeLoading;
  graphNodeLoading = null;
  if (li) li.innerHTML = r.html_content;
  if (r.leaf !== 'true' || !li) return;
  // A chart's series (its series_descriptor) fill the Select Data tab, checked as stored.
  graphLeaf = { path: nodePath(li), descriptor: r.series_descriptor };
  var box = document.querySelector('.graphSeriesSelectorContainer');
  if (box) box.innerHTML = (r.series_descriptor ? r.series_descriptor.series : []).map(function (s) {
    return '<label><input type="checkbox" value="' + esc(s.name) + '" data-caption="' + esc(s.caption) + '"' + (s.selected === 'true' ? ' checked' : '') +
      ' onchange="flights_graphsMode_seriesSelectionChanged();"/> ' + esc(s.caption) + '</label><br/>';
  }).join('');
  flights_graphsMode_getResult();
}
function flights_graphsMode_getResult() {
  encodedAction('GET_RESULT_JSON', { GRAPH_VARIANT: graphLeaf.path, ONSUCCESS: 'flights_graphsMode_showResult' });
}
// The selection goes to GraphSettings.SaveSeriesSelection as "name=1,name=0,..."; then the result is asked for again.
function flights_graphsMode_seriesSelectionChanged() {
  encodedAction('STORE_SERIES_SELECTION', { VARIANT: graphLeaf.descriptor.variant,
    SELECTION: graphSeriesBoxes().map(function (b) { return b.value + '=' + (b.checked ? '1' : '0'); }).join(',') });
  setTimeout(flights_graphsMode_getResult, 30);
}
// The result matrix as a table; where its columns are the series, the unchecked ones are left out.
function flights_graphsMode_showResult(json) {
  var c = document.querySelector('.graphsModeGraphContainer'), unchecked = {};
  graphSeriesBoxes().forEach(function (b) { if (!b.checked) unchecked[b.getAttribute('data-caption')] = true; });
  if (c) showResultMatrix(c, JSON.parse(json), 'There is no data to display.', function (caption) { return !unchecked[caption]; });
}

// Calendar mode (CalendarViewGenerator): the month of flights_calendarMode_date, its events of the selected types
// listed in the calendar's data box, each linked to its editor; the prev/next buttons change the month.
function flights_calendarMode_calculate_includeEventByEventType(selected) {
  var include = {};
  (selected || []).forEach(function (t) { include[t] = true; });
  return include;
}
function isoDate(d) { return d.getFullYear() + '-' + pad2(d.getMonth() + 1) + '-' + pad2(d.getDate()); }
function flights_calendarMode_initialize() {
  var d = flights_calendarMode_date, from = new Date(d.getFullYear(), d.getMonth(), 1), to = new Date(d.getFullYear(), d.getMonth() + 1, 0);
  [['.dhx_cal_prev_button', -1, '<'], ['.dhx_cal_next_button', 1, '>']].forEach(function (b) {
    var e = document.querySelector(b[0]);
    if (e) { e.textContent = b[2]; e.onclick = function () { flights_calendarMode_date = new Date(d.getFullYear(), d.getMonth() + b[1], 1); flights_calendarMode_initialize(); }; }
  });
  var title = document.querySelector('.dhx_cal_date');
  if (title) title.textContent = isoDate(from).substring(0, 7);
  encodedAction('CALENDAR_GET_RESULT_JSON', { from: isoDate(from), to: isoDate(to), CALLBACK: 'flights_calendarMode_showEvents' });
}
function flights_calendarMode_showEvents(json) {
  var box = document.querySelector('.dhx_cal_data'), edit = { FLIGHT_LOGGED: 'EDIT&XID=', FLIGHT_SCHEDULED: 'EDITSCHEDULE&XID=',
    MEDICAL: 'MEDICAL_EDIT&MEDICALID=', MILESTONE: 'MILESTONE_EDIT&MILESTONEID=' };
  if (box) box.innerHTML = '<ul>' + JSON.parse(json).filter(function (e) { return flights_calendarMode_includeEventByEventType[e.eventType]; }).map(function (e) {
    var text = esc(e.start_date + ' ' + e.text);
    return '<li>' + (edit[e.eventType] && e.dbId !== null ? '<a href="?ACTION=' + edit[e.eventType] + e.dbId + '">' + text + '</a>' : text) + '</li>';
  }).join('') + '</ul>';
}
// A result matrix (ResultMatrix.ToJson, data by column then row) as a table in box, of the columns whose caption
// shown accepts (all without it); emptyText when there is none.
function showResultMatrix(box, r, emptyText, shown) {
  if (!r) { box.textContent = emptyText; return; }
  var columns = r.column_captions.map(function (c, i) { return i; }).filter(function (i) { return !shown || shown(r.column_captions[i]); });
  box.innerHTML = '<table border="1"><tr><th></th>' + columns.map(function (i) { return '<th>' + esc(r.column_captions[i]) + '</th>'; }).join('') + '</tr>' +
    r.row_captions.map(function (c, row) {
      return '<tr><th>' + esc(c) + '</th>' + columns.map(function (i) { return '<td>' + esc(r.data[i][row]) + '</td>'; }).join('') + '</tr>';
    }).join('') + '</table>';
}
// Totals mode (TotalsViewGenerator): the result matrix (totalsResult) as a table.
function flights_totalsMode_initialize() {
  var grid = document.querySelector('.totalsModeGridContainer');
  if (grid) showResultMatrix(grid, window.totalsResult, 'Nothing to total.');
}
// Career milestones timeline (CareerMilestonesPageGenerator): each agency's milestones with their dates.
function milestoneList_timeline_initialize() {
  var box = document.querySelector('.timelineContainer');
  if (box) box.innerHTML = milestoneList_timelineJson.map(function (g) {
    return '<p>' + esc(g.caption) + ': ' + g.events.map(function (e) {
      return esc(e.startDateFormatted + (e.finishDateFormatted ? ' - ' + e.finishDateFormatted : '') + ' ' + e.caption);
    }).join('; ') + '</p>';
  }).join('');
}

// Map settings (GoogleEarthSettingsView): the form's fields go as the JSON of PARAMS (GoogleEarthConfiguration
// .GetForParameters): a ticked box is "1", other fields their value.
function googleEarthSettings_ViewMap(form) {
  var params = {};
  [].forEach.call(form.elements, function (e) { if (e.name) params[e.name] = e.type === 'checkbox' ? (e.checked ? '1' : '0') : e.value; });
  encodedAction('VIEW_MAP', { PARAMS: JSON.stringify(params) });
}

// Settings page (SettingsPageGenerator): only the Mac program has a settings window behind it; the Windows program opens
// its settings elsewhere (?ACTION=SETUPVIEW), so the page just keeps what was chosen.
var settingValues = {};
function settingView_Clicked(name, value) { settingValues[name] = value; }
function settingView_Changed(name, value) { settingValues[name] = value; }
function togglevisibility(id) { toggleShown(byId(id)); }

// List check boxes: the views keep the selection (CHECK<ITEM>&<ITEM>ID=, CHECKALL&CHECKVALUE=).
function checkAll(boxes, checked) {
  [].forEach.call(boxes && boxes.length !== undefined ? boxes : [boxes], function (b) { if (b) b.checked = checked; });
  navigateAction('ACTION=CHECKALL&CHECKVALUE=' + checked);
}
function aircraftList_checkAll(boxes, checked) { checkAll(boxes, checked); }
function airportList_checkAll(boxes, checked) { checkAll(boxes, checked); }
function peopleList_checkAll(boxes, checked) { checkAll(boxes, checked); }
function aircraftTypeList_checkAll(boxes, checked) { checkAll(boxes, checked); }
function aircraftList_boxChecked(id) { navigateAction('ACTION=CHECKAIRCRAFT&AIRCRAFTID=' + id); }
function airportList_boxChecked(id) { navigateAction('ACTION=CHECKAIRPORT&AIRPORTID=' + id); }
function peopleList_boxChecked(id) { navigateAction('ACTION=CHECKPERSON&PERSONID=' + id); }
function aircraftTypeList_boxChecked(id) { navigateAction('ACTION=CHECKAIRCRAFTTYPE&AIRCRAFTTYPEID=' + id); }
function characteristicsValidation_boxChecked(position) { navigateAction('ACTION=CHECK&POSITION=' + position); }

// Aircraft / aircraft type action pages (AircraftActionGenerator, AircraftTypeActionGenerator).
function aircraftAction_boxChecked(checked) { navigateAction('ACTION=UPDATECHARACTERISTICS&VALUE=' + checked); }
function aircraftAction_airlineBoxChecked(checked) { navigateAction('ACTION=UPDATEAIRLINES&VALUE=' + checked); }
function aircraftAction_continueAssignAirline(airline) { encodedAction('CONTINUEASSIGNAIRLINE', { VALUE: airline }); }
function aircraftAction_continueAddPrefix(prefix) { encodedAction('CONTINUEADDPREFIX', { VALUE: prefix }); }
function aircraftAction_continueRemovePrefix(prefix) { encodedAction('CONTINUEREMOVEPREFIX', { VALUE: prefix }); }
function aircraftAction_continueManageCharacteristics() { navigateAction('ACTION=CONTINUEMANAGECHARACTERISTIC'); }
function aircraftTypeAction_continueManageCharacteristics() { navigateAction('ACTION=CONTINUEMANAGECHARACTERISTIC'); }
function aircraftTypeAction_updateAircraftCharacteristics(box) { callCS('AircraftTypeActionView_UpdateAircraftCharacteristics', [box.checked]); }
function aircraftType_manageCharacteristic_AddClicked(name) { callCS('ManageCharacteristic_AddClicked', [name]); }
function aircraftType_manageCharacteristic_RemoveClicked(name) { callCS('ManageCharacteristic_RemoveClicked', [name]); }
// The merge pages' record choice (no Windows view takes it): the page keeps the chosen id.
window.AircraftActionViewController = { Changed_: function (id) { this.selectedId = id; } };
window.AirportActionViewController = { Changed_: function (id) { this.selectedId = id; } };

// Aircraft / aircraft type editors: section tabs and the characteristics tree are local; a tick goes to the view.
function showTab(tab, index, treeId, treeClass) {
  tab = el0(tab);
  [].forEach.call(tab.parentNode.children, function (t, i) { t.className = t.className.replace(/_(in)?active\b/, i === index ? '_active' : '_inactive'); });
  [].forEach.call(document.querySelectorAll('.' + treeClass), function (t) { t.style.display = t.id === treeId + index ? '' : 'none'; });
}
function aircraftView_TabClicked(tab, index) { showTab(tab, index, 'tab_', 'single_tree'); }
function aircraftTypeView_TabClicked(tab, index) { showTab(tab, index, 'aircraft_type_tab_', 'aircraft_type_single_tree'); }
function aircraftView_tree_set_expandCollapse(img) { toggleShown(childList(ownLi(img))); }
function aircraftTypeView_tree_set_expandCollapse(img) { toggleShown(childList(ownLi(img))); }
function aircraftTypeView_tree_set_onCheckboxClick(box) { callCS('AircraftTypeView_CharacteristicChanged', [box.value, box.checked]); }
// Aircraft type list's manufacturer tree (AircraftType): a node opens or closes and filters the list by its manufacturer.
function AircraftTypeList_ecTree(li) {
  if (window.event) window.event.stopPropagation();
  toggleShown(childList(li));
  callCS('MyAircraftTypeListView_SelectManufacturer', [li.getAttribute('de')]);
}

// Aircraft groups (AircraftGroupingView): the groups are shown editable; on close the view asks for them as XML
// (<groups><group><groupid/><groupname/><aircrafts><aircraft><id/></aircraft>...) and saves what ?ACTION=SAVE&XML= brings.
function aircraftGroupingView_Initialize(json) {
  var groups = JSON.parse(json), root = slot('aircraftGroupingView_Initialize');
  var options = function (selected) {
    return groups.map(function (g, i) { return '<option value="' + i + '"' + (i === selected ? ' selected' : '') + '>' + esc(g.groupname) + '</option>'; }).join('');
  };
  root.innerHTML = groups.map(function (g, i) {
    return '<div class="aircraft-group" data-groupid="' + g.groupid + '"><input class="group-name" value="' + esc(g.groupname) + '"><ul>' +
      g.aircrafts.map(function (a) { return '<li data-id="' + a.id + '">' + esc(a.name) + ' <select class="group-of">' + options(i) + '</select></li>'; }).join('') +
      '</ul></div>';
  }).join('');
}
function AircraftGroups_postAsXml() {
  var tag = function (n, v) { return '<' + n + '>' + esc(v) + '</' + n + '>'; };
  var groups = [].map.call(document.querySelectorAll('.aircraft-group'), function (g) { return { g: g, ids: [] }; });
  [].forEach.call(document.querySelectorAll('.aircraft-group li[data-id]'), function (a) {
    var to = groups[+a.querySelector('.group-of').value];
    if (to) to.ids.push(a.getAttribute('data-id'));
  });
  var xml = '<groups>' + groups.map(function (x) {
    return '<group>' + tag('groupid', x.g.getAttribute('data-groupid')) + tag('groupname', x.g.querySelector('.group-name').value) +
      (x.ids.length ? '<aircrafts>' + x.ids.map(function (id) { return '<aircraft>' + tag('id', id) + '</aircraft>'; }).join('') + '</aircrafts>' : '') + '</group>';
  }).join('') + '</groups>';
  encodedAction('SAVE', { XML: xml });
}

// ---- every other function the C# views call: show what they hand over ----
('AircraftAddNew_Initialize AircraftAddNew_UpdateSelectedAircraftType AircraftTypeList_SetIncludeSecondaryTypesLabel ' +
  'aircraftActionView_InsertActionPage aircraftActionView_LoadAircraftActionView ' +
  'aircraftCharacteristicValidationView_InitFixButtonVisibility aircraftCharacteristicValidationView_InitProblemList ' +
  'aircraftCharacteristicValidationView_InitValidationProblemMessage aircraftListView_ExecuteExpressionForFilterTree ' +
  'aircraftListView_HideAircraftControls aircraftListView_InitAircraftIssuesSection aircraftListView_InitOperatorIssueSection ' +
  'aircraftListView_InsertAircraftList aircraftListView_InsertAirlineManufacturerModelTab aircraftListView_InsertManufacturerAirlineModelTab ' +
  'aircraftListView_InsertManufacturerModelAirlineTab aircraftListView_SetAircraftOrder aircraftListView_SetIncludeInactive ' +
  'aircraftListView_SetSearchText aircraftTypeActionView_InsertActionPage aircraftTypeActionView_LoadAircraftActionView ' +
  'aircraftTypeListView_InsertAircraftTypeList aircraftTypeList_InsertManufacturerLogo aircraftTypeList_InsertManufacturersList ' +
  'aircraftTypeList_SetSearchText aircraftTypeView_AddLeftPanel aircraftTypeView_AddRightPanel aircraftTypeView_SetTextValueByTag ' +
  'aircraftView_AddLeftPanel aircraftView_AddRightPanel aircraftView_InitAircraftType aircraftView_InitAirline aircraftView_InitCountry ' +
  'aircraftView_InitInactive aircraftView_InitInternalCode aircraftView_InitNickname aircraftView_InitNotes aircraftView_InitRegistration ' +
  'aircraftView_InitSerialNumber aircraftView_InitValidationWarningVisibility aircraftView_InitWeight aircraftView_SetTextValueByTag ' +
  'airportActionView_InsertActionPage airportActionView_LoadAirportActionView airportListView_InitAirportIssuesSection ' +
  'airportSummaryView_InitAirportName airportSummaryView_InitCoordinates airportSummaryView_InitCountry airportSummaryView_InitCountryFlag ' +
  'airportSummaryView_InitDaysSinceLastVisit airportSummaryView_InitFirstVisit airportSummaryView_InitFrom airportSummaryView_InitLastVisit ' +
  'airportSummaryView_InitNumberOfArrivals airportSummaryView_InitNumberOfDepartures airportSummaryView_InitNumberOfVisits ' +
  'airportSummaryView_InitTo airportSummaryView_InitVia airportView_CreateCustomAirport airportView_FormEditAirportTabView ' +
  'airportView_InitAltitude airportView_InitCity airportView_InitCountry airportView_InitFaaCode airportView_InitIataCode airportView_InitIcaoCode ' +
  'airportView_InitLatitude airportView_InitLongitude airportView_InitName airportView_InitNotes airportView_InitState airportView_InitTimeZone ' +
  'airportView_InsertMasterAirportsList airportView_MasterAirportSelected airportView_SelectFromPilotnav airportView_SetAutoUpdateCheckbox ' +
  'airportView_SetTextValueByTag airportsListView_HideAirportsActionControls airportsListView_InsertAirportsList airportsListView_SetAirportsOrder ' +
  'analysisView_InsertAnalysisInfo analysisView_LoadAnalysisView approachView_InitGnssEquipment approachView_InitInstrumentField ' +
  'approachView_InitMode3Controls approachView_InitMode4Controls approachView_InitNonInstrumentField approachView_InitNonPrecisionField ' +
  'approachView_InitPrecisionField approachView_InitVisualField approachView_UpdateNumVisualApproachesWarning autoBackupView_Initialize ' +
  'backupView_AppendOffsiteBackupSafes backupView_HideProgressDialog backupView_SetProgress backupView_ShowAutoBackups backupView_ShowMenu ' +
  'backupView_ShowNotices backupView_ShowOffsiteBackup backupView_ShowProgressDialog backupView_ShowRestoreFromDAT changeDateView_SetDate ' +
  'commentsView_SelectTab commentsView_SetEditableOption commentsView_SetTextValue currencyListView_InitSynchronizeCurrencies ' +
  'currencyListView_InsertCurrencyList dashboardSetting_InsertDatesRangeList dashboardSetting_InsertFieldsList ' +
  'dashboardSettingsView_LoadDashboardSettingsView descriptionListView_InitDescription descriptionUploadView_InitDescription ' +
  'documentListView_InitDocumentList documentListView_InitDocumentPreview documentListView_SetEditableOption documentListView_ShowDocumentEdit ' +
  'documentListView_ShowDocumentList documentUploadView_InitDocumentPreview flightView_AddTabs flightView_HideAttachmentSection ' +
  'flightView_HideFlightsTab flightView_HideOnSaveSection flightView_InitCommentsSection flightView_InitDocumentSection ' +
  'flightView_InitFilterHeader flightView_InitJSVariables flightView_InitOnSaveOption flightView_InitPhotosSection ' +
  'flightView_InitTopButtonsSection flightView_InitUpdateAutolinkedFields flightView_UpdateDateAdjustFields flightsView_AfterParameterInputBox ' +
  'flightsView_CloseLogItDialog flightsView_HideFilterHelpLink flightsView_InitLoggedButton flightsView_InitPageSelector ' +
  'flightsView_InitScheduledButton flightsView_InsertFilterTree flightsView_InsertFlightsTable ' +
  'flightsView_SetFromDate flightsView_SetPagesInfo flightsView_SetSearchEtcFields flightsView_SetSearchFieldText flightsView_SetToDate ' +
  'flightsView_ShowLogItDialog flights_calendarMode_refreshScheduler fligthView_SetEventHandlersForCells ' +
  'fligthView_UpdateAutolinkedFieldsTable helpView_InsertHelpText innerWebView_RemoveView innerWebView_SetProgressLabel ' +
  'innerWebView_ShowFrameContainer innerWebView_ShowInSyncContainer innerWebView_ShowNoConnectionContainer innerWebView_ShowOutSyncContainer ' +
  'innerWebView_SyncCompleted loginView_InitPasswordControl loginView_InitUsernameControl medicalListView_InsertMedicalList ' +
  'medicalView_InitCertificateId medicalView_InitComments medicalView_InitDoctorField medicalView_InitEyes medicalView_InitHair ' +
  'medicalView_InitHeight medicalView_InitImageAndScansTab medicalView_InitLimitations medicalView_InitWeight medicalView_InsertBaseOn ' +
  'medicalView_InsertCertificateDescription medicalView_InsertMedicalEvents medicalView_SelectTab medicalView_SetCustomExpiresDate ' +
  'medicalView_SetCustomType medicalView_SetDateOfExamination medicalView_SetDocumentClass medicalView_SetDocumentType ' +
  'medicalView_SetExaminationDate medicalView_SetMedicalCertificationId milestoneView_InitImageAndScansTab milestoneView_Initialize ' +
  'milestoneView_SelectTab milestonesListView_InsertMilestonesList myAccountView_InsertMyAccountInfo myAircraftTypeListView_ClearFilter ' +
  'myAircraftTypeListView_InitializeAircraftTypeList myAircraftTypeListView_InitializeCharacteristicFilter ' +
  'myAircraftTypeListView_InitializeFilterTree myAircraftTypeListView_UpdateFilterDescription peopleActionView_InsertActionPage ' +
  'peopleActionView_LoadPeopleActionView peopleListView_HidePeopleControls peopleListView_InsertPeopleList peopleListView_SetIncludeInactive ' +
  'peopleListView_SetPeopleOrder personView_AddRoles personView_HideCompanyLogo personView_HideCompanyTextLabel personView_InitCompany ' +
  'personView_InitDetailLabel personView_InitEmail personView_InitFirstName personView_InitHomeAddress personView_InitHomeAirport ' +
  'personView_InitHomePhone personView_InitInactive personView_InitLastName personView_InitMobilePhone personView_InitNotes ' +
  'personView_InitPersonCompanyLabel personView_InitPersonCompanyLogo personView_InitPersonThumbnail personView_InitPilotCode ' +
  'personView_InitPilotCodeTextLabel personView_InitTitle personView_InitWorkAddress personView_InitWorkPhone personView_ShowCompanyLogo ' +
  'personView_ShowCompanyTextLabel photoListView_InitDescription photoListView_InitPhotoList photoListView_InitPhotoPreview ' +
  'photoListView_InitUsageTag photoListView_SetEditableOption photoListView_ShowPhotoEdit photoListView_ShowPhotoList ' +
  'printView_InitAddressSetting printView_InitAircraftGroupBy printView_InitDateGroupBy printView_InitDutyWarningMessage ' +
  'printView_InitFileldsToDisplay printView_InitLogbookGeneratedOn printView_InitLogbookPilotsSignaturePanel ' +
  'printView_InitLogbookSignCertifyCaption1 printView_InitLogbookSignCertifyCaption2 printView_InitLogbookViewCommentsToDisplay ' +
  'printView_InitLogbookViewFieldsToDisplay printView_InitLogbookViewFontSize printView_InitLogbookViewLogoSettings ' +
  'printView_InitLogbookViewMargins printView_InitLogbookViewNumberRowsPerPage printView_InitLogbookViewPageFormat ' +
  'printView_InitLogbookViewPageOrientation printView_InitLogbookViewRowHeight printView_InitLogbookViewTotalsCalculationSettings ' +
  'printView_InitLogbookViewWidthCellpadding printView_InitPageRangeSettings printView_InitReportTime printView_InitStandardBoldName ' +
  'printView_InitStandardDayOfWeek printView_InitStandardDisplayAircraftRegistrations printView_InitStandardDisplayAircraftTypes ' +
  'printView_InitStandardDisplayDateRange printView_InitStandardDisplayGenerationDate printView_InitStandardDisplayPilotInfo ' +
  'printView_InitStandardDisplaySummaryAtTop printView_InitStandardDisplayZeroField printView_InitStandardFontSize ' +
  'printView_InitStandardPilotInfo printView_InitStandardReportType printView_OpenMethod1Tab priorTotalsView_InitPriorTotalsTable ' +
  'priorTotalsView_LoadPriorTotalsView reportOptionsView_Initialize ' +
  'reportOptionsView_ShowOnlyAboutTab ' +
  'selectFlightView_InsertFlightList selectMilestonesView_InsertMilestonesList selectReportView_Initialize selectReportView_LoadSelectReportView ' +
  'selectReportView_Redirect showPurchaseOptionsScreen subscriptionStatusView_InitControls synchronizeView_HideIndeterminateProgress ' +
  'synchronizeView_HideProgressBar synchronizeView_Initialize synchronizeView_SetProgress synchronizeView_SetProgressLabels ' +
  'synchronizeView_ShowProgressBar synchronizeView_UpdateScaleSelection').split(' ').forEach(function (n) { define(n, show(n)); });

('approachView_FocusFieldById flightsView_SetAirportLabelById flightsView_SetDateButtonTitleById flightsView_SetElementEnabled printView_SetCheckboxById printView_SetDateById ' +
  'printView_SetSelectById printView_SetSpinnerById').split(' ').forEach(function (n) { define(n, showById(n)); });
