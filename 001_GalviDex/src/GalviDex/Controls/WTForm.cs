using System;
using System.ComponentModel;
using System.Windows.Forms;
using GalviDex.Base;

namespace GalviDex.Controls {
    /// <summary>
    /// Base of the GalviDex forms: the database and language they work with. The form and its
    /// controls tagged "/T" are translated when it loads.
    /// </summary>
    public class WTForm : Form {
        public WTForm() : this(WTApplication.WTDP, WTApplication.WTLang) { }

        public WTForm(WTDataProvider wtdp, WTLanguage wtl) {
            WTDP = wtdp;
            Translator = wtl;
        }

        protected WTDataProvider WTDP { get; private set; }
        protected WTLanguage Translator { get; private set; }

        protected bool IsDesignMode {
            get { return DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        protected override void OnLoad(EventArgs e) {
            if (!IsDesignMode) Translate();
            base.OnLoad(e);
        }

        protected virtual void Translate() {
            Translator.Translate(WTApplication.AppID, Name, this);
        }

        /// <summary>
        /// Calls the action for every control of the form, children after their parent.
        /// </summary>
        protected void RecurseControls(Action<Control> action) {
            Action<Control.ControlCollection> recurse = null;
            recurse = controls => {
                foreach (Control ctrl in controls) {
                    action(ctrl);
                    recurse(ctrl.Controls);
                }
            };
            recurse(Controls);
        }

        /// <summary>
        /// The controls tracked by role based access control are usable only while tracking is on.
        /// </summary>
        protected void EnableTDRCControls(Control[] controls, bool enabled) {
            foreach (Control ctrl in controls) ctrl.Enabled = enabled;
        }
    }
}
