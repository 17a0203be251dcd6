using System;
using System.Windows.Forms;

namespace WinSpeakCore.Common
{
    /// <summary>
    /// Shows the wait cursor on a form for the length of a using block.
    /// </summary>
    public class CWaitCursor : IDisposable
    {
        private readonly Form _form;

        public CWaitCursor(Form form)
        {
            _form = form;
            _form.Cursor = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            _form.Cursor = Cursors.Default;
        }
    }
}
