using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Answers the forms that open while a test runs: a message box is closed and its text kept,
/// any other visible form is handed to the given answer.
/// </summary>
public sealed class Dialogs : IDisposable
{
    public readonly List<string> Messages = new List<string>();
    private readonly Timer timer = new Timer { Interval = 50 };

    public Dialogs(Action<Form> answer = null)
    {
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
            {
                // Mono's message box draws its text and keeps it in this field.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(f));
                    f.Close();
                }
                else if (answer != null)
                    answer(f);
            }
        };
        timer.Start();
    }

    public void Dispose()
    {
        timer.Dispose();
    }
}
