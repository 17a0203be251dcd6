using System.Collections.Generic;
using System.IO;
using WinSpeak.Model;

namespace WinSpeakWinApp;

/// <summary>
/// An HTML template from the web service, filled with [KEY] parameters into a local file.
/// </summary>
public class TemplateManager
{
    private readonly string _name;

    public TemplateManager(string name)
    {
        _name = name;
    }

    /// <summary>
    /// Writes the filled template to fileName in the temp folder and returns its path.
    /// </summary>
    public string CreateInstanceContent(Dictionary<string, string> parameters, string fileName)
    {
        var content = new WinWhisperWebApiClient().GetTemplate(_name);
        foreach (var parameter in parameters)
            content = content.Replace($"[{parameter.Key}]", parameter.Value);
        var path = Path.Combine(Path.GetTempPath(), fileName);
        File.WriteAllText(path, content);
        return path;
    }
}
