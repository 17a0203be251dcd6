/*
 * Shows an Options object in a property grid that edits it in place; Open returns whether OK was
 * pressed and saves to disk only then.
 */
using System.Windows.Forms;
using WinSpeakWinApp;

namespace WinSpeak.Forms
{
    /// <summary>
    /// The options in a property grid, saved on OK.
    /// </summary>
    public class frmOptions : Form
    {
        private readonly PropertyGrid _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
        private readonly Button _butOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

        public frmOptions()
        {
            Text = "Options";
            Width = 600;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = _butOK;
            Controls.Add(_propertyGrid);
            Controls.Add(_butOK);
        }

        public bool Open(Options options)
        {
            _propertyGrid.SelectedObject = options;
            // The grid changes the object at once, so after Cancel the edits stay in memory but
            // are not written.
            if (ShowDialog() != DialogResult.OK)
                return false;
            options.Save();
            return true;
        }
    }
}
