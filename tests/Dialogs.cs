using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

// Dialogs are answered through Application.OpenForms, which is shared: run one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Answers the Windows Forms dialogs that a call shows (under Xvfb): a timer started before the call
/// finds each dialog in Application.OpenForms, fills its text boxes in order and clicks the button
/// with the given caption. Returns what each dialog said: a message box's text, else its title.
/// </summary>
static class Dialogs
{
    public static List<string> Answer(Action call, string sButton, params string[] sTexts)
    {
        List<string> Seen = new List<string>();
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Seen.Add(message != null ? (string)message.GetValue(form) : form.Text);
                int i = 0;
                foreach (Control control in form.Controls)
                    if (control is TextBox && i < sTexts.Length) control.Text = sTexts[i++];
                foreach (Control control in form.Controls)
                    if (control is Button && control.Text == sButton)
                    {
                        ((Button)control).PerformClick();
                        break;
                    }
            }
        };
        timer.Start();
        try
        {
            call();
        }
        finally
        {
            timer.Stop();
            timer.Dispose();
        }
        return Seen;
    }
}
