/*
 * Static helpers that show a standard Windows Forms dialog and return what the user picked, or a
 * fallback when the dialog is not confirmed with OK. The path pickers return null on cancel, and
 * the font picker returns the font passed in. The color pickers return false and leave the input
 * unchanged. The TextBox color overload goes through the ref Color overload, then writes the
 * chosen color as the box background and as its HTML text.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LogViewer.Net
{
    public class CTool
    {
        public static string GetFolderPath(string initialDirectory)
        {
            // A file dialog serves as a folder picker here: names are not validated and the file
            // need not exist, so the placeholder file name is accepted as it stands.
            var dialog = new OpenFileDialog
            {
                ValidateNames = false,
                CheckFileExists = false,
                CheckPathExists = true,
                InitialDirectory = initialDirectory,
                FileName = "Select Folder."
            };
            if (dialog.ShowDialog() != DialogResult.OK)
                return null;
            // Only the folder part is kept, e.g. C:\Logs\Select Folder. gives C:\Logs.
            return Path.GetDirectoryName(dialog.FileName);
        }

        public static string GetFolderPath1()
        {
            using (var ofd = new FolderBrowserDialog())
            {
                // A whitespace-only selection counts as no selection and falls through to null.
                if (ofd.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(ofd.SelectedPath))
                    return ofd.SelectedPath;
            }
            return null;
        }

        public static string GetUserOpenFile(string strTitle, string strMask, string initialDirectory)
        {
            var m_dlg = new OpenFileDialog
            {
                CheckPathExists = true,
                AddExtension = true,
                Filter = strMask,
                Title = strTitle,
                FilterIndex = 1,
                RestoreDirectory = true
            };
            // A null or empty directory leaves the dialog on its default starting folder.
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                m_dlg.InitialDirectory = initialDirectory;
            }
            return (m_dlg.ShowDialog() != DialogResult.OK) ? null : m_dlg.FileName;
        }
        public static string GetUserSaveFile(string strTitle, string strMask, string strPath)
        {
            var m_dlg = new SaveFileDialog
            {
                CheckFileExists = false,
                AddExtension = true,
                Filter = strMask,
                FilterIndex = 1,
                RestoreDirectory = true,
            };
            return (m_dlg.ShowDialog() != DialogResult.OK) ? null : m_dlg.FileName;
        }

        public static Font GetUserFont(Font f)
        {
            var m_dlg = new FontDialog();
            m_dlg.Font = f;
            // On cancel the caller's own font object comes back, so the result can be assigned
            // without checking.
            return (m_dlg.ShowDialog() != DialogResult.OK) ? f : m_dlg.Font;
        }

        public static bool GetUserColor(TextBox t)
        {
            var c = t.BackColor;
            if (GetUserColor(ref c))
            {
                t.BackColor = c;
                // ColorTranslator.ToHtml turns the color into an HTML string, e.g. (18,52,86)
                // becomes #123456.
                t.Text = ColorTranslator.ToHtml(t.BackColor);
                return true;
            }
            return false;
        }
        public static bool GetUserColor(ref Color CurrentColor)
        {
            var m_dlg = new ColorDialog();
            m_dlg.AllowFullOpen = true;
            m_dlg.ShowHelp = true;
            m_dlg.Color = CurrentColor;
            if (m_dlg.ShowDialog() != DialogResult.OK)
                return false;
            // CurrentColor is written only after OK, so on cancel the caller's value is untouched.
            CurrentColor = m_dlg.Color;
            return true;
        }
    }
}
