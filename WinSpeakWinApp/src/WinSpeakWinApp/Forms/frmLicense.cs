/*
 * Shows license or privacy-policy text read-only in a modal dialog and reports whether the user
 * accepted it.
 */
using System.Windows.Forms;

namespace WinSpeakWinApp.Forms;

public partial class frmLicense : Form
{
    public frmLicense()
    {
        InitializeComponent();
    }

    public bool Open(string text, bool privacyMode = false)
    {
        textBox1.Text = text;
        if (privacyMode)
        {
            Text = "Privacy Policy";
        }
        // Only I Accept or Enter yields OK, so Escape, I Do Not Accept or closing the window
        // returns false.
        return ShowDialog() == DialogResult.OK;
    }
}
