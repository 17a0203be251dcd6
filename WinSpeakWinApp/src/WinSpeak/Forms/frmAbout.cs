using System.Windows.Forms;
using WinSpeakWinApp;

namespace WinSpeak.Forms
{
    public class frmAbout : Form
    {
        public frmAbout()
        {
            Text = "About " + WinUtils.AssemblyProduct;
            Width = 400;
            Height = 200;
            StartPosition = FormStartPosition.CenterParent;
            var butOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = butOK;
            Controls.Add(new Label
            {
                Name = "lblAbout",
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Text = $"{WinUtils.AssemblyProduct}\r\nVersion {WinUtils.AssemblyVersion}\r\n{WinUtils.AssemblyCopyright}"
            });
            // Docking takes controls from the last added to the first, so the button claims the
            // bottom before the label fills what is left.
            Controls.Add(butOK);
        }
    }
}
