/* Plain message box in the Messi calling form: new Messi(text, {title: ...}); shown with main.js's showMessage. */
function Messi(text, options) { showMessage((options || {}).title || '', text); }
