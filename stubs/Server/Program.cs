// Stand-in server for what can't be had here, on one HTTPS port (see stubs/start):
// - the WinSpeak web service (/Administration/...), storing through the library's own
//   UserProfileAccess into Azurite; its settings, licence, privacy and templates are the plain
//   files under data/. It answers unpaid: it makes no licence key and never lifts the quota.
// - the downloads host (/build/Version.cs and /build/WinSpeakWinApp.exe, from the built app);
// - the OpenAI API (/v1/...): transcriptions through sox and pocketsphinx, speech through
//   espeak-ng and lame, and chat completions as a plain stand-in, since no LLM can be had: the
//   answer is the user message behind the first line of the system prompt in brackets.
using System.Diagnostics;
using System.Text;
using Microsoft.AspNetCore.StaticFiles;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WinSpeak;
using WinSpeakLib.Model;

var builder = WebApplication.CreateBuilder(args);
builder.Services.Configure<Microsoft.AspNetCore.Server.Kestrel.Core.KestrelServerOptions>(o => o.Limits.MaxRequestBodySize = null);
var app = builder.Build();
var data = Path.Combine(app.Environment.ContentRootPath, "data");
string exePath = Environment.GetEnvironmentVariable("WINSPEAK_BUILD_EXE")
    ?? Path.GetFullPath(Path.Combine(app.Environment.ContentRootPath, "../../WinSpeakWinApp/src/WinSpeakWinApp/bin/Debug/net48/WinSpeakWinApp.exe"));
GlobalSettings Settings() => JsonConvert.DeserializeObject<GlobalSettings>(File.ReadAllText(Path.Combine(data, "settings.json")));
async Task<T> Body<T>(HttpRequest request) => JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync());
IResult Json(object o) => Results.Content(JsonConvert.SerializeObject(o), "application/json");
string Host(HttpRequest request) => request.Host.Value;

string Run(string file, params string[] arguments)
{
    var process = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, RedirectStandardError = true });
    process.ErrorDataReceived += (s, e) => { };
    process.BeginErrorReadLine();
    var output = process.StandardOutput.ReadToEnd();
    process.WaitForExit();
    if (process.ExitCode != 0)
        throw new Exception($"{file} exited with {process.ExitCode}");
    return output;
}

// The OpenAI role takes only the API key of the global settings.
app.Use(async (context, next) =>
{
    if (context.Request.Path.StartsWithSegments("/v1") && context.Request.Headers.Authorization != "Bearer " + Settings().OPENAI_API_KEY)
    {
        context.Response.StatusCode = 401;
        return;
    }
    await next();
});

app.MapPost("/v1/chat/completions", async (HttpRequest request) =>
{
    var messages = (await Body<JObject>(request))["messages"];
    var system = messages.Where(m => (string)m["role"] == "system").Select(m => (string)m["content"]).FirstOrDefault() ?? "";
    var user = string.Join("\n", messages.Where(m => (string)m["role"] == "user").Select(m => (string)m["content"]));
    var instruction = system.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
    var answer = $"[{instruction}] {user.Trim()}";
    return Json(new { choices = new[] { new { index = 0, message = new { role = "assistant", content = answer } } } });
});

app.MapPost("/v1/audio/transcriptions", async (HttpRequest request) =>
{
    var upload = (await request.ReadFormAsync()).Files["file"];
    // sox finds a WAV by its header but an mp3 only by its name, so the upload keeps its
    // extension, and an mp3 (an ID3 tag or a frame sync first) is named so even when sent as the
    // ".wav" copy that STTManager makes of every file.
    var head = new byte[3];
    await using (var stream = upload.OpenReadStream())
        await stream.ReadAsync(head);
    var mp3 = Encoding.ASCII.GetString(head) == "ID3" || (head[0] == 0xFF && (head[1] & 0xE0) == 0xE0);
    var input = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + (mp3 ? ".mp3" : Path.GetExtension(upload.FileName)));
    var wav16 = input + ".16k.wav";
    try
    {
        await using (var stream = File.Create(input))
            await upload.CopyToAsync(stream);
        Run("sox", input, "-r", "16000", "-c", "1", "-b", "16", wav16);
        var text = Run("pocketsphinx_continuous", "-infile", wav16, "-logfn", "/dev/null");
        return Json(new { text = string.Join(" ", text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) });
    }
    catch (Exception ex)
    {
        return Results.BadRequest(ex.Message);
    }
    finally
    {
        File.Delete(input);
        File.Delete(wav16);
    }
});

app.MapPost("/v1/audio/speech", async (HttpRequest request) =>
{
    var speech = await Body<JObject>(request);
    var wav = Path.GetTempFileName();
    var mp3 = wav + ".mp3";
    Run("espeak-ng", "-w", wav, (string)speech["input"]);
    Run("lame", "--quiet", wav, mp3);
    var bytes = await File.ReadAllBytesAsync(mp3);
    File.Delete(wav);
    File.Delete(mp3);
    return Results.File(bytes, "audio/mpeg");
});

app.MapPost("/Administration/session", async (HttpRequest request) =>
{
    var sessionInit = await Body<SessionInit>(request);
    if (!UserProfileAccess.Exists(sessionInit.Username))
        UserProfileAccess.Create(sessionInit.Username, new UserProfile());
    return Json(new Session { UserName = sessionInit.Username, GlobalSettings = Settings() });
});
app.MapGet("/Administration/userProfile", (string userName) => Json(UserProfileAccess.Get(userName)));
app.MapPost("/Administration/userProfile", async (string userName, HttpRequest request) =>
{
    UserProfileAccess.Update(userName, await Body<UserProfile>(request));
    return Results.Ok();
});
app.MapPut("/Administration/usage", async (string userName, HttpRequest request) =>
{
    var userProfile = UserProfileAccess.Get(userName);
    if (userProfile == null)
        return Results.NotFound();
    userProfile.Usages.AddRange(await Body<UserUsages>(request));
    UserProfileAccess.Update(userName, userProfile);
    return Results.Ok();
});
app.MapPost("/Administration/userActions", async (HttpRequest request) =>
{
    UserProfileAccess.AddUserActions(await Body<UserActions>(request));
    return Results.Ok();
});
app.MapGet("/Administration/settings", () => Json(Settings()));
app.MapGet("/Administration/voiceSamples", () => Results.Content(File.ReadAllText(Path.Combine(data, "voiceSamples.json")), "application/json"));
app.MapGet("/Administration/privacy", () => Results.Text(File.ReadAllText(Path.Combine(data, "privacy.txt"))));
app.MapGet("/Administration/license", () => Results.Text(File.ReadAllText(Path.Combine(data, "license.txt"))));
app.MapGet("/Administration/template", (string name) =>
{
    var file = Path.Combine(data, "templates", Path.GetFileName(name) + ".html");
    return File.Exists(file) ? Results.Text(File.ReadAllText(file), "text/html") : Results.NotFound();
});

app.MapPost("/Administration/publish", async (string userName, HttpRequest request) =>
    Results.Text(UserProfileAccess.PublishAsText(userName, await Body<PublishedInfo>(request), Host(request))));
app.MapPost("/Administration/publishFile", async (string userName, HttpRequest request) =>
{
    var file = (await request.ReadFormAsync()).Files["file"];
    var folder = Directory.CreateTempSubdirectory().FullName;
    var localFileName = Path.Combine(folder, Path.GetFileName(file.FileName));
    await using (var stream = File.Create(localFileName))
        await file.CopyToAsync(stream);
    var url = UserProfileAccess.PublishFile(userName, localFileName, Host(request));
    Directory.Delete(folder, true);
    return Results.Text(url);
});
string MimeType(string fileName) =>
    new FileExtensionContentTypeProvider().TryGetContentType(fileName, out var contentType) ? contentType : "application/octet-stream";
app.MapGet("/Administration/publish", (string fileName) =>
    Results.Text(UserProfileAccess.GetPublishedTextFileContent(fileName), MimeType(fileName), Encoding.UTF8));
app.MapGet("/Administration/publishFile", (string fileName) =>
    Results.Stream(UserProfileAccess.GetPublishedBinFileContent(fileName), MimeType(fileName)));

app.MapGet("/build/Version.cs", () =>
    Results.Text($"[assembly: AssemblyFileVersion(\"{FileVersionInfo.GetVersionInfo(exePath).FileVersion}\")]"));
app.MapGet("/build/WinSpeakWinApp.exe", () => Results.File(exePath, "application/octet-stream"));

app.Run();
