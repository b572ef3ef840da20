/* Plain busy indicator in the spin.js calling form: new Spinner(options).spin(target) ... spinner.stop(). */
function Spinner(options) { this.options = options || {}; }
Spinner.prototype.spin = function (target) {
  this.stop();
  this.el = document.createElement('div');
  this.el.className = 'spinner';
  this.el.textContent = 'Please wait ...';
  (target || document.body).appendChild(this.el);
  return this;
};
Spinner.prototype.stop = function () {
  if (this.el && this.el.parentNode) this.el.parentNode.removeChild(this.el);
  this.el = null;
  return this;
};
