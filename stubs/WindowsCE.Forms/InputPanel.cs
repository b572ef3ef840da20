// Stand-in for the Windows Mobile on-screen keyboard (Microsoft.WindowsCE.Forms.InputPanel).
// A desktop has a real keyboard, so the panel is never shown; it only keeps its Enabled state
// and raises EnabledChanged when that state changes, as the forms expect.
using System;
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        private bool _enabled;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                EnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
