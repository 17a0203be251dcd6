using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DynamicSugar.Convert.Json;
using Newtonsoft.Json;
using WinSpeakCore.Common;

namespace WinSpeakWinApp;

/// <summary>
/// Stored in the options file as numbers under the default JSON settings, so reordering members
/// changes what existing files load as.
/// </summary>
public enum WorkflowOperation
{
    Improve,
    Summarize,
    Translate,
    PublishAsText,
    PublishAsAudio,
    GenerateBulletPoints,
    GenerateDocument,
    GenerateTitle,
}

/// <summary>
/// The user's options, kept as JSON in AutoUpdateManager.DataPath. The prompts are kept in a
/// file of their own beside it.
/// </summary>
public class Options
{
    public static string OptionsFile => Path.Combine(AutoUpdateManager.DataPath, "options.json");
    public static string PromptsFile => Path.Combine(AutoUpdateManager.DataPath, "prompts.json");

    /// <summary>
    /// Options is a lazily loaded singleton read from and written to one JSON file; the prompts
    /// live in a separate JSON file that is reread on every access. Loading uses replace semantics,
    /// so list defaults such as UserWorkflow are not duplicated. JsonIgnore properties are derived
    /// and never saved.
    /// </summary>
    private static Options _singleton;

    public static Options GetSingleton()
    {
        // Only on the first call; a missing file gives the defaults below, and nothing is written
        // until Save.
        if (_singleton == null)
            _singleton = File.Exists(OptionsFile) ? File.ReadAllText(OptionsFile).FromJson<Options>() : new Options();
        return _singleton;
    }

    public void Save() => File.WriteAllText(OptionsFile, this.ToJson());

    public int WinLeft { get; set; } = 100;
    public int WinTop { get; set; } = 100;
    public Keys HotKey { get; set; } = Keys.S;
    public List<WorkflowOperation> UserWorkflow { get; set; } = new List<WorkflowOperation> { WorkflowOperation.Improve };
    public string LanguageCode { get; set; } = "en";
    public string Language { get; set; } = "English";
    public string Model { get; set; } = "gpt-4o-mini";
    /// <summary>
    /// Holds the name OPENAI_API_KEY by default, not a key.
    /// </summary>
    public string ModelApiKey { get; set; } = "OPENAI_API_KEY";
    public string UserFullName { get; set; } = Environment.UserName;
    public int BulletPointCount { get; set; } = 5;
    public string TtsVoice { get; set; } = "alloy";
    public string WebSiteUrl { get; set; } = "https://service.example";
    public string AudioFileName { get; set; }
    public string LastFolderUsedForFileSelection { get; set; }
    public string LicenseApproved { get; set; }
    public string AssemblyVersionApproved { get; set; }
    public string PrivacyApproved { get; set; }

    [JsonIgnore]
    public bool WasLicenseApprovedByUser => !string.IsNullOrEmpty(LicenseApproved);

    [JsonIgnore]
    public bool IsVersionApprovedByUserViaLicense => AssemblyVersionApproved == WinUtils.AssemblyVersion;

    /// <summary>
    /// The prompts by name (TextImprovement, GenerateTitle, Summarize, GenerateBulletPoints),
    /// read from the prompts file, so edits there apply at the next run.
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, string> SystemPrompts => File.ReadAllText(PromptsFile).FromJson<Dictionary<string, string>>();

    public void EditOptions()
    {
        // Saved first so that the editor opens the current values.
        Save();
        Executor.ExecFile(OptionsFile);
    }

    public void EditPromptsFile() => Executor.ExecFile(PromptsFile);

    public void ResetLocalFiles()
    {
        WinUtils.DeleteFile(OptionsFile);
        WinUtils.DeleteFile(PromptsFile);
        // Both files are deleted and the singleton is cleared, so the next GetSingleton starts
        // from defaults; the current object stays usable but is no longer the singleton.
        _singleton = null;
    }
}
