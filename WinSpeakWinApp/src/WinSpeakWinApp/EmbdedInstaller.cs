using System.IO;

namespace WinSpeakWinApp;

/// <summary>
/// Installs into AutoUpdateManager.DataPath what the program ships: the default prompts,
/// embedded in the exe, and the updater program, built beside it.
/// </summary>
public class EmbdedInstaller
{
    public void InstallData(bool overwrite, Options options)
    {
        if (overwrite || !File.Exists(Options.PromptsFile))
        {
            using var resource = typeof(EmbdedInstaller).Assembly.GetManifestResourceStream("WinSpeakWinApp.Prompts.json");
            using var file = File.Create(Options.PromptsFile);
            resource.CopyTo(file);
        }
    }

    /// <summary>
    /// Copies the updater next to the data when it differs from the one built with the program.
    /// </summary>
    public void UpdateFlogViewerUpdateProgram(Options options)
    {
        var target = new AutoUpdateManager().WinWhisperUpdateConsoleExe;
        var source = Path.Combine(Path.GetDirectoryName(typeof(EmbdedInstaller).Assembly.Location), Path.GetFileName(target));
        if (File.Exists(source) && (!File.Exists(target) || new FileInfo(source).Length != new FileInfo(target).Length))
            File.Copy(source, target, true);
    }
}
