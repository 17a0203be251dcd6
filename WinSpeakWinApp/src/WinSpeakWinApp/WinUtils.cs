using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace WinSpeakWinApp;

/// <summary>
/// Tracing, message boxes, assembly information, clipboard, keystrokes and the active window.
/// </summary>
public static class WinUtils
{
    [DllImport("user32.dll")]
    private static extern IntPtr GetForegroundWindow();

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

    public static void Trace(string text, object source, [CallerMemberName] string methodName = null)
    {
        System.Diagnostics.Trace.WriteLine($"[{DateTime.Now:HH:mm:ss.fff}] {source?.GetType().Name}.{methodName}: {text}");
    }

    public static void TraceError(string text, object source, [CallerMemberName] string methodName = null)
    {
        Trace("[ERROR] " + text, source, methodName);
    }

    public static void ReportError(string message, Exception ex)
    {
        TraceError($"{message}: {ex}", null);
        MsgBoxError($"{message}\r\n{ex.Message}");
    }

    public static void MsgBox(string text) =>
        MessageBox.Show(text, AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Information);

    public static void MsgBoxError(string text) =>
        MessageBox.Show(text, AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Error);

    public static bool MsgBoxYesNo(string text) =>
        MessageBox.Show(text, AssemblyProduct, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

    private static T GetAssemblyAttribute<T>() where T : Attribute =>
        typeof(WinUtils).Assembly.GetCustomAttribute<T>();

    public static string AssemblyProduct => GetAssemblyAttribute<AssemblyProductAttribute>().Product;
    public static string AssemblyCopyright => GetAssemblyAttribute<AssemblyCopyrightAttribute>().Copyright;
    public static string AssemblyVersion => typeof(WinUtils).Assembly.GetName().Version.ToString();

#if DEBUG
    public static bool IsDebugMode => true;
#else
    public static bool IsDebugMode => false;
#endif

    public static void DoEvents() => Application.DoEvents();

    /// <summary>
    /// Deletes the file if there is one; a failure is only traced.
    /// </summary>
    public static void DeleteFile(string fileName)
    {
        try
        {
            if (!string.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName))
                System.IO.File.Delete(fileName);
        }
        catch (Exception ex)
        {
            TraceError($"Cannot delete {fileName}: {ex.Message}", null);
        }
    }

    public static void CopyToClipboard(string text)
    {
        if (!string.IsNullOrEmpty(text))
            Clipboard.SetText(text);
    }

    /// <summary>
    /// Types the text into the active application. Carriage returns and line feeds are left out
    /// where the application does not take them.
    /// </summary>
    public static void SendKeysToActiveApp(string text, bool supportCR, bool supportLF)
    {
        if (!supportCR)
            text = text.Replace("\r", "");
        if (!supportLF)
            text = text.Replace("\n", " ");
        var keys = new StringBuilder();
        foreach (var c in text)
            keys.Append("+^%~(){}".IndexOf(c) >= 0 ? "{" + c + "}" : c.ToString());
        SendKeys.SendWait(keys.ToString());
    }

    public static string GetActiveWindowTitle()
    {
        var title = new StringBuilder(512);
        GetWindowText(GetForegroundWindow(), title, title.Capacity);
        return title.ToString();
    }

    public static string GetActiveProcessName()
    {
        GetWindowThreadProcessId(GetForegroundWindow(), out var processId);
        return Process.GetProcessById((int)processId).ProcessName;
    }

    /// <summary>
    /// The user's id on the web service: a hash of the machine and user names, so no name is sent.
    /// </summary>
    public static string GetUserNameHashId()
    {
        using var sha = SHA256.Create();
        var hash = sha.ComputeHash(Encoding.UTF8.GetBytes($"{Environment.MachineName}\\{Environment.UserDomainName}\\{Environment.UserName}"));
        return BitConverter.ToString(hash, 0, 12).Replace("-", "").ToLowerInvariant();
    }

    /// <summary>
    /// Starts a new instance of the program and ends this one at once, without the closing of the
    /// window, which would save the options again.
    /// </summary>
    public static void ReStartApplication()
    {
        Process.Start(typeof(WinUtils).Assembly.Location);
        Environment.Exit(0);
    }
}
