using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Answers the forms that open while a test runs: a message box is closed and its text kept,
/// the visible form opened last is handed to the given answer.
/// </summary>
public sealed class Dialogs : IDisposable
{
    public readonly List<string> Messages = new List<string>();
    private readonly Timer timer = new Timer { Interval = 50 };

    public Dialogs(Action<Form> answer = null)
    {
        timer.Tick += (s, e) =>
        {
            List<Form> open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList();
            foreach (Form f in open.ToList())
            {
                // Mono's message box draws its text and keeps it in this field.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(f));
                    f.Close();
                    open.Clear();
                }
            }
            // Only the form opened last is answered: the ones below it wait for it. The answer
            // runs from the message loop, as the timer does not tick again while a dialog that
            // its Tick handler opened is open.
            if (open.Count > 0 && answer != null)
            {
                Form top = open.Last();
                top.BeginInvoke(new Action(() => { if (top.Visible) answer(top); }));
            }
        };
        timer.Start();
    }

    public void Dispose()
    {
        timer.Dispose();
    }
}
