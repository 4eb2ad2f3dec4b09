using System.Data;
using System.Windows.Forms;

namespace GalviDex.Base
{
    /// <summary>
    /// Texts of the user's language: messages by number (LangMessages) and captions by
    /// application, form and control (LangCaptions).
    /// </summary>
    public class WTLanguage
    {
        private static WTLanguage instance;

        /// <summary>
        /// When set, Translate also gives the translated controls their caption as tooltip.
        /// </summary>
        public ToolTip _tooltip;

        public static WTLanguage GetDefaultInstance()
        {
            if (instance == null)
                instance = new WTLanguage();
            return instance;
        }

        private WTDataProvider WTDP
        {
            get { return WTDataProvider.GetDefaultInstance(); }
        }

        /// <summary>
        /// The message, or "" when there is none.
        /// </summary>
        public string GetMsg(int nr)
        {
            return GetMsgSafe(nr, "");
        }

        public string GetMsgSafe(int nr, string defaultText)
        {
            using (WTDataSet ds = WTDP.OpenDataset("SELECT Text FROM LangMessages WHERE Nr=@Nr;",
                       new[] { new QueryParametersDefinition("@Nr", DbType.Int32, 0, "Nr", nr) }))
                return ds.IsEmpty() ? defaultText : ds.GetFieldValueAsString("Text");
        }

        public string GetCaptionSafe(string app, string form, string control, string defaultText)
        {
            using (WTDataSet ds = WTDP.OpenDataset("SELECT Text FROM LangCaptions WHERE App=@App AND Form=@Form AND Control=@Control;",
                       new[] { new QueryParametersDefinition("@App", DbType.String, 0, "App", app),
                               new QueryParametersDefinition("@Form", DbType.String, 0, "Form", form),
                               new QueryParametersDefinition("@Control", DbType.String, 0, "Control", control) }))
                return ds.IsEmpty() ? defaultText : ds.GetFieldValueAsString("Text");
        }

        /// <summary>
        /// Gives the form and every control tagged "/T" the caption stored for its name; the
        /// others keep their text.
        /// </summary>
        public void Translate(string app, string formName, Control ctrl)
        {
            if ((ctrl.Tag as string) == "/T")
            {
                ctrl.Text = GetCaptionSafe(app, formName, ctrl.Name, ctrl.Text);
                if (_tooltip != null)
                    _tooltip.SetToolTip(ctrl, ctrl.Text);
            }
            foreach (Control child in ctrl.Controls)
                Translate(app, formName, child);
        }
    }
}
