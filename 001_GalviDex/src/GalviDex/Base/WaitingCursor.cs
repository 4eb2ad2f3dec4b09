/*
 * Shows a wait cursor while the object lives and is meant for a using block. The constructor saves
 * the current cursor and shows the wait cursor, and Dispose restores the saved one. Without a
 * control, the application-wide Cursor.Current is switched; with a control, only that control's
 * cursor changes.
 */
using System;
using System.Windows.Forms;

namespace GalviDex.Base
{
    public class WaitingCursor : IDisposable
    {
        Control Ctrl;
        Cursor cursor;

        public WaitingCursor(Control ctrl = null)
        {
            Ctrl = ctrl;
            if (ctrl == null)
            {
                this.cursor = Cursor.Current;

                Cursor.Current = Cursors.WaitCursor;
            }
            else
            {
                this.cursor = ctrl.Cursor;
                ctrl.Cursor = Cursors.WaitCursor;
                ctrl.UseWaitCursor = true;
            }
            // Processes pending messages so the cursor change is painted before the caller's work
            // begins.
            Application.DoEvents();
        }

        public void Dispose()
        {
            if (Ctrl == null)
            {
                Cursor.Current = this.cursor;
            }
            else
            {
                Ctrl.Cursor = this.cursor;
                Ctrl.UseWaitCursor = false;
            }
            Application.DoEvents();
        }
    }
}
