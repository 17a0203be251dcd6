/*
 * Records speech through a global hotkey or the Record button, turns it into text and runs it
 * through optional workflow steps chosen with checkboxes, then puts the result on the clipboard or
 * types it into the app that was active. Startup has two stages. The constructor and Load set up
 * options, the window and the license, and Load starts a one-shot timer so InitializeApp runs
 * after the window is shown. InitializeApp fetches the session and profile, copies the API keys,
 * registers the hotkey, restores the checkboxes and clears _initializing. Recording start and stop
 * come from WndProc, the button or the timeout timer, and all of them reach ProcessRecording.
 * ProcessRecording collects usage in _newUserUsages and sends it through SaveUsage, while user
 * actions are sent once when the form closes.
 */
using LogViewer.Net;
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WinSpeak;
using WinSpeak.Forms;
using WinSpeak.Model;
using WinSpeakLib.Model;
using WinSpeakWinApp.Forms;
using fAI;
using DynamicSugar;
using static System.Net.Mime.MediaTypeNames;
using NAudio.Wave;
using System.Media;
using System.Diagnostics;
using WinSpeakCore.Common;
using DynamicSugar.Convert.Json;
using NAudio.CoreAudioApi;
using System.Drawing;

namespace WinSpeakWinApp;

/// <summary>
/// The main form of the application
/// </summary>
public partial class frmMain : Form
{
    /// <summary>
    /// Shown in the status bar during Load until InitializeApp replaces it.
    /// </summary>
    private const string StartingStatus = "Starting";
    /// <summary>
    /// Assigned only in InitializeApp, after the window handle exists, so WM_HOTKEY messages reach
    /// WndProc.
    /// </summary>
    private HotKeyManager _hotKeyManager;
    /// <summary>
    /// Holds the Start and End actions, which FormClosing sends to the server in one call.
    /// </summary>
    private UserActions _userActions = new UserActions();
    private AudioManager _audioManager = new AudioManager();
    private STTManager _sttManager = new STTManager();
    /// <summary>
    /// Refreshed at each recording start to capture the foreground app. Its Properties go to text
    /// extraction, and its SupportCR and SupportLF flags control how SendKeysToActiveApp types the
    /// result.
    /// </summary>
    private WindowAppContext _windowAppContext = new WindowAppContext();
    /// <summary>
    /// Replaced by the server copy in InitializeApp and after every SaveUsage. Its
    /// TotalThisMonthBytes drives the quota check in AuthorizedToRecord.
    /// </summary>
    UserProfile _userProfile = new UserProfile();
    /// <summary>
    /// Filled by the extraction notificator during a processing run and cleared once SaveUsage has
    /// sent it.
    /// </summary>
    UserUsages _newUserUsages = new UserUsages();

    /// <summary>
    /// The current session
    /// </summary>
    private Session _session;

    /// <summary>
    /// The user options
    /// </summary>
    private Options _options;

    /// <summary>
    /// Path of the last recording or chosen file, used by reprocessing and the Debug menu. It is
    /// loaded from options in InitializeApp and written back by StartRecording.
    /// </summary>
    private string _audioFileName;
    /// <summary>
    /// Set only by the timeout tick and reset by StartRecording, so StopRecording can tell the user
    /// why the recording ended.
    /// </summary>
    private bool _recordingInProgressTimedOut;
    /// <summary>
    /// Decides whether the hotkey or the Record button starts or stops a recording. Only
    /// StartRecording and StopRecording change it.
    /// </summary>
    private bool _recordingInProgress;
    /// <summary>
    /// Tells ProcessRecording where the text came from. RecordFromButton, RecordFromFile and
    /// PastedText copy the result to the clipboard, and every other value, Undefined included,
    /// types it into the active app.
    /// </summary>
    private RecordingMode _recordingMode = RecordingMode.Undefined;
    /// <summary>
    /// Stays true until InitializeApp finishes, so the CheckStateChanged events raised while
    /// restoring the checkboxes do not save options.
    /// </summary>
    private bool _initializing = true;

    /// <summary>
    /// Constructor
    /// </summary>
    public frmMain()
    {
        // Controls must exist before anything else touches them, and the options singleton is
        // shared with every handler in this form.
        InitializeComponent();

        _options = Options.GetSingleton();
        // Both installer calls run before the window is shown and receive the same options
        // instance.
        new EmbdedInstaller().InstallData(false, _options);
        new EmbdedInstaller().UpdateFlogViewerUpdateProgram(_options);
    }


    /// <summary>
    /// Quit the application
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void quitToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Close raises FormClosing, so checkbox state, window position, hotkey release and user
        // actions are all handled there.
        Close();
    }


    /// <summary>
    /// Trace a message
    /// </summary>
    /// <param name="text"></param>
    /// <param name="methodName"></param>
    /// <returns></returns>
    public string Trace(string text, [CallerMemberName] string? methodName = null)
    {
        // Returning the text lets a caller trace and show the same string in one expression, as
        // CheckForAuthorizationToRecord does.
        WinUtils.Trace(text, this, methodName);
        return text;
    }


    /// <summary>
    /// When the form is loaded
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void frmMain_Load(object sender, EventArgs e)
    {
        try
        {
            // The Debug menu appears only in debug mode, and the window returns to the position
            // saved in options on the last close.
            debugToolStripMenuItem.Visible = WinUtils.IsDebugMode;
            Left = _options.WinLeft;
            Top = _options.WinTop;
            Text = $"{WinUtils.AssemblyProduct} - {WinUtils.AssemblyVersion}";

            // DoEvents lets the window paint before the license dialog can block it.
            WinUtils.DoEvents();
            Status(StartingStatus);

            // Exits the process if the user declines the license, so nothing after this line runs
            // in that case.
            ShowLicenseIfNeeded();

            // Deferring the heavy initialization to a timer tick lets Load return and the form
            // appear first. The tick disables the timer, so InitializeApp runs once.
            tmrInitializeApp.Enabled = true;
        }
        catch (Exception ex)
        {
            WinUtils.ReportError("Error initializing application", ex);
        }
    }

    private void InitializeApp()
    {
        try
        {
            // Both using declarations are disposed when the method exits, including when it
            // throws, so the wait cursor is always restored.
            using var measureTime = new MeasureTime();

            using var cWaitCursor = new CWaitCursor(this);

            // The handler ignores its arguments and sizes the output box to the current client
            // area.
            frmMain_Resize(null, null);

            Status("Initializing...");

            // The session must load first, because AddUserAction reads _session.UserName and the
            // quota checks read _session.GlobalSettings.
            _session = new WinWhisperWebApiClient().InitializeSession();

            _userProfile = new WinWhisperWebApiClient().GetUserProfile(WinUtils.GetUserNameHashId());

            AddUserAction(UserActionType.Start);

            // The keys are stored on static STTManager fields, so every later extraction and text
            // operation uses them.
            STTManager.OPENAI_API_KEY = _session.GlobalSettings.OPENAI_API_KEY;
            STTManager.GOOGLE_GENERATIVE_AI_API_KEY = _session.GlobalSettings.GOOGLE_GENERATIVE_AI_API_KEY;

            UserInfo($"UserName: {_session.UserName}", true);
            Trace($"Session initialized UserName: {_session.UserName}");

            UserInfo("\r\n" + _userProfile.GetTotalInfo(_session.GlobalSettings.MaxCharactersPerMonth), false);
            UserInfo("\r\nLicenseKey: " + _userProfile.LicenseKey, italic: true);


            // 240 × 1000 ms is four minutes. The timeout tick reports 240 seconds from its own
            // constant, so both values must change together.
            tmrRecordingTimeOut.Interval = 240 * 1000; //4 minutes

            _audioFileName = _options.AudioFileName;

            _hotKeyManager = new HotKeyManager();
            _hotKeyManager.RegisterHotKey(Handle, _options.HotKey);

            // Set once at startup from the quota check. ProcessRecording checks the quota again
            // before each run.
            butRecord.Enabled = AuthorizedToRecord();
            transcribeAudioFIleToolStripMenuItem.Enabled = AuthorizedToRecord();

            Status("");
            UserInfo($"\r\nUsed Alt + Ctrl + {_options.HotKey}, to start recording from any application or just press the Record button.");

            // Setting Checked raises the checkbox handlers, and they do not save while
            // _initializing is still true.
            UpdateCheckBoxesStateInUI();

            CheckForAuthorizationToRecord();

            _initializing = false;
        }
        catch (Exception ex)
        {
            WinUtils.ReportError("Error initializing application", ex);
        }
    }

    private void UpdateCheckBoxesStateInUI()
    {
        // Each box is checked exactly when its operation is in UserWorkflow. The order of the list
        // has no effect here.
        chkImprove.Checked = _options.UserWorkflow.Contains(WorkflowOperation.Improve);
        chkSummerize.Checked = _options.UserWorkflow.Contains(WorkflowOperation.Summarize);
        chkTranslate.Checked = _options.UserWorkflow.Contains(WorkflowOperation.Translate);
        chkPublishAsText.Checked = _options.UserWorkflow.Contains(WorkflowOperation.PublishAsText);
        chkPublishAsAudio.Checked = _options.UserWorkflow.Contains(WorkflowOperation.PublishAsAudio);
        chkGenerateBulletPoints.Checked = _options.UserWorkflow.Contains(WorkflowOperation.GenerateBulletPoints);
        chkGenerateDocument.Checked = _options.UserWorkflow.Contains(WorkflowOperation.GenerateDocument);
        chkGenerateTitle.Checked = _options.UserWorkflow.Contains(WorkflowOperation.GenerateTitle);
    }

    private void SaveCheckBoxesStateInOptions()
    {
        // Rebuilding the list from scratch removes operations that were unchecked. The list order
        // is fixed by these lines, not by click order, and options are written on every change.
        _options.UserWorkflow.Clear();
        if (chkImprove.Checked) _options.UserWorkflow.Add(WorkflowOperation.Improve);
        if (chkSummerize.Checked) _options.UserWorkflow.Add(WorkflowOperation.Summarize);
        if (chkTranslate.Checked) _options.UserWorkflow.Add(WorkflowOperation.Translate);
        if (chkPublishAsText.Checked) _options.UserWorkflow.Add(WorkflowOperation.PublishAsText);
        if (chkPublishAsAudio.Checked) _options.UserWorkflow.Add(WorkflowOperation.PublishAsAudio);
        if (chkGenerateBulletPoints.Checked) _options.UserWorkflow.Add(WorkflowOperation.GenerateBulletPoints);
        if (chkGenerateDocument.Checked) _options.UserWorkflow.Add(WorkflowOperation.GenerateDocument);
        if (chkGenerateTitle.Checked) _options.UserWorkflow.Add(WorkflowOperation.GenerateTitle);

        _options.Save();
    }

    void SaveUsage()
    {
        try
        {
            // The entries are cleared only after AddUsage returns, so a failed send keeps them for
            // the next call. Reloading the profile updates TotalThisMonthBytes for the next quota
            // check. Errors are reported and not rethrown.
            new WinWhisperWebApiClient().AddUsage(_userProfile, _newUserUsages);
            _newUserUsages.Clear();
            _userProfile = new WinWhisperWebApiClient().GetUserProfile(WinUtils.GetUserNameHashId()); //Reload new data from server
        }
        catch (Exception ex)
        {
            WinUtils.ReportError("Error saving usage", ex);
        }
    }

    private void ShowLicenseIfNeeded(bool showAnyway = false)
    {
        // Runs when forced, when the license was never approved, or when the current version has
        // not been approved.
        if (showAnyway || !_options.WasLicenseApprovedByUser || !_options.IsVersionApprovedByUserViaLicense)
        {
            var rawLicense = new WinWhisperWebApiClient().GetLicense();

            var license = rawLicense.Template(new { LastVersion = WinUtils.AssemblyVersion, WinUtils.AssemblyCopyright, WinUtils.AssemblyProduct }, "[", "]");

            frmLicense frm = new frmLicense();
            var approved = frm.Open(license);
            if (approved)
            {
                // Stores who approved and when, together with the approved assembly version.
                _options.LicenseApproved = $"User approved license on {DateTime.Now}, {Environment.MachineName}, {Environment.UserDomainName}\\{Environment.UserName}";
                _options.AssemblyVersionApproved = WinUtils.AssemblyVersion;

                _options.Save();

                //Start with windows
                AppStartManager.EnableStartup();
            }
            else
            {
                WinUtils.MsgBox("You must accept the license to use this application. The application will now exit.");
                // Environment.Exit ends the process at once, without going through FormClosing.
                Environment.Exit(0);
            }
        }
    }


    private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            Trace("Closing");

            //Cleanup old files
            AudioManager.CleanUpAuioFileInTempFolder();

            // Saves the checkbox state unless initialization never completed.
            CheckBoxesStateChangedByUserSave();

            _options.WinLeft = Left;
            _options.WinTop = Top;
            _options.Save();

            _hotKeyManager.UnregisterHotKey();

            AddUserAction(UserActionType.End);
            // Sends the Start and End actions together with any others collected during this run.
            new WinWhisperWebApiClient().AddUserActions(_userActions);
        }
        catch (Exception ex)
        {
            WinUtils.ReportError("Error closing application", ex);
        }
    }

    /// <summary>
    /// Intercept function
    /// </summary>
    /// <param name="m"></param>
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        try
        {
            if (m.Msg == 0x0312) // WM_HOTKEY
            {
                // The id check limits this to the hotkey this form registered. The handler only
                // arms one-shot timers, so recording starts or stops on a later tick and not
                // inside message handling.
                if (m.WParam.ToInt32() == HotKeyManager.HotKeyId)
                {
                    if (_recordingInProgress)
                        tmrStopRecording.Enabled = true;
                    else
                        tmrRecord.Enabled = true;
                }
            }
        }
        catch (Exception ex)
        {
            Trace($"Error in WndProc: {ex.Message}");
        }
        finally
        {
            // The base handler always runs, whether or not the message was a hotkey and even if
            // handling threw.
            base.WndProc(ref m);
        }
    }

    /// <summary>
    /// Start recording
    /// </summary>
    private void StartRecording(RecordingMode recordingMode)
    {
        try
        {
            // The timeout flag is cleared and the four-minute timer armed before recording begins.
            _recordingInProgressTimedOut = false;
            tmrRecordingTimeOut.Enabled = true;
            _recordingInProgress = true;
            // Captures the foreground window at start. For a hotkey recording this is the app that
            // will receive the typed text.
            _windowAppContext.Update();
            UserInfo(WinUtils.IsDebugMode, $"Recording... App: {_windowAppContext}");
            Status("Recording...");
            _recordingMode = recordingMode;
            // Saving the returned path into options keeps it for reprocessing after a restart,
            // because options are saved on close.
            _audioFileName = _audioManager.StartRecording();
            _options.AudioFileName = _audioFileName;
            butRecord.Text = "Stop Recording";
        }
        catch (Exception ex)
        {
            WinUtils.ReportError($"Error mode:{recordingMode}", ex);
        }
    }

    /// <summary>
    /// Stop recording
    /// </summary>
    private void StopRecording(RecordingMode recordingMode)
    {
        try
        {
            // Both are cleared first, so the button and hotkey toggle back to start and the
            // timeout cannot fire for this recording.
            _recordingInProgress = false;
            tmrRecordingTimeOut.Enabled = false;

            UserInfo("Recording stopped...");
            _audioManager.StopRecording();
            butRecord.Text = "Record";

            if (_recordingInProgressTimedOut)
                UserInfo("Recording was stopped due to timeout.");

            Status("Extracting text");

            // Processing runs synchronously on the UI thread and uses the _recordingMode set when
            // recording started.
            ProcessRecording(_audioFileName);
        }
        catch (Exception ex)
        {
            WinUtils.ReportError($"Error mode:{recordingMode}", ex);
        }
    }


    private bool AuthorizedToRecord()
    {
        // Recording is allowed while this month's byte total is not over the global monthly quota.
        return !_session.GlobalSettings.ConvertToManyCharactersForTheMonthlyQuota(_userProfile.TotalThisMonthBytes);
    }

    /// <summary>
    /// On failure the message appears both in the output box and in an error dialog, and false
    /// tells the caller to abort.
    /// </summary>
    private bool CheckForAuthorizationToRecord()
    {
        if (AuthorizedToRecord())
            return true;

        var message = "You have reached your monthly quota of characters. Please upgrade your license to continue using the application.";
        UserInfo(message);
        WinUtils.MsgBoxError(Trace(message));
        return false;
    }

    /// <summary>
    /// CallerMemberName supplies the calling method's name for both the trace and the dialog.
    /// </summary>
    void DefaultErrorHandler(Exception ex, [CallerMemberName] string? methodName = null)
    {
        Trace($"{ex}", methodName);
        WinUtils.MsgBoxError("Error: " + ex.Message + "\r\nMethod: " + methodName);
    }
    
    /// <summary>
    /// Each workflow step takes the STTData produced by the previous step and returns a new one.
    /// The fixed order is extraction with optional improvement, then title, summary, bullet points
    /// and translation.
    /// </summary>
    private void  ProcessRecording(string audioFileName)
    {
        try
        {
            // Quota is checked before any API call is made.
            if (!CheckForAuthorizationToRecord())
                return; //Not authorized

            using var cWaitCursor = new CWaitCursor(this);

            var sw = Stopwatch.StartNew();

            Status("Extracting...");
            // The input is either an audio path or clipboard text prefixed with "@". Improvement
            // runs inside the extraction call. The notificator records usage, shows the raw text
            // and updates the status before improvement.
            var sttData = _sttManager.ExtractTextFromAudio(_options.UserWorkflow.Contains(WorkflowOperation.Improve), audioFileName, _options.LanguageCode, _options.Language, _options.Model, _options.ModelApiKey, _options.SystemPrompts["TextImprovement"], _options.UserFullName, notificator: message =>
            {
                _newUserUsages.AddUsage(message);
                UserInfoSection("Extracted text:", message);
                Status("Improving text...");
            }, applicationHostContextProperties: _windowAppContext.Properties);

            // GenerateDocument turns on both the title step here and the bullet-point step below.
            if (_options.UserWorkflow.Contains(WorkflowOperation.GenerateTitle) || _options.UserWorkflow.Contains(WorkflowOperation.GenerateDocument))
            {
                using (new MeasureTime("GenerateTitle"))
                    sttData = _sttManager.GenerateTitle(sttData, _options.Language, _options.Model, _options.ModelApiKey, _options.SystemPrompts["GenerateTitle"]);
            }

            if (_options.UserWorkflow.Contains(WorkflowOperation.Summarize))
            {
                using (new MeasureTime("Summarize"))
                    sttData = _sttManager.Summarize(sttData, _options.Language, _options.Model, _options.ModelApiKey, _options.SystemPrompts["Summarize"]);
            }

            if (_options.UserWorkflow.Contains(WorkflowOperation.GenerateBulletPoints) || _options.UserWorkflow.Contains(WorkflowOperation.GenerateDocument))
            {
                using (new MeasureTime("GenerateBulletPoints"))
                    sttData = _sttManager.GenerateBulletPoints(_options.BulletPointCount, sttData, _options.Language, _options.Model, _options.ModelApiKey, _options.SystemPrompts["GenerateBulletPoints"]);
            }

            if (_options.UserWorkflow.Contains(WorkflowOperation.Translate))
            {
                // The translation target language is the fixed string "French".
                using (new MeasureTime("Translate"))
                    sttData = _sttManager.Translate(sttData, _options.Language, "French", _options.Model, _options.ModelApiKey);
            }

            Trace($"sttData ExtractionTimeInSeconds: {sttData.ExtractionTimeInSeconds}, ImprovementTimeInSeconds: {sttData.ImprovementTimeInSeconds}");
            UserInfoSection("Improved Text:", sttData.FormattedText);

            // Button, file and pasted-text runs go to the clipboard. Hotkey runs type the text
            // into the app captured at recording start.
            if (_recordingMode == RecordingMode.RecordFromButton || _recordingMode == RecordingMode.RecordFromFile || _recordingMode == RecordingMode.PastedText)
            {
                WinUtils.CopyToClipboard(sttData.FormattedText);
                UserInfoLightMessage($"Improved text copied to clipboard.");
            }
            else
            {   //Pasted to the active app
                Status("Sending text");
                WinUtils.SendKeysToActiveApp(sttData.FormattedText, _windowAppContext.SupportCR, _windowAppContext.SupportLF);
            }

            sw.Stop();
            // Integer division truncates, so 2999 ms is shown as 2 s.
            Trace($"Extraction and improvement took {sw.ElapsedMilliseconds / 1000} s");

            // Audio takes precedence: with both publish boxes checked, only the audio publish
            // runs.
            if (_options.UserWorkflow.Contains(WorkflowOperation.PublishAsAudio))
            {
                PublishToTheCloud(sttData, true);
            }
            else if (_options.UserWorkflow.Contains(WorkflowOperation.PublishAsText))
            {
                PublishToTheCloud(sttData, false);
            }

            Status("");
            // Usage is sent only after a run completes. If an earlier step throws, its entries
            // stay queued for the next successful run.
            SaveUsage();
        }
        catch (Exception ex)
        {
            DefaultErrorHandler(ex);
        }
    }

    /// <summary>
    /// Display a debug info
    /// </summary>
    /// <param name="debugMode"></param>
    /// <param name="info"></param>
    public void UserInfo(bool debugMode, string info)
    {
        // StartRecording passes IsDebugMode, so the app context line appears only in debug builds.
        if (debugMode)
        {
            UserInfo(info);
        }
    }

    public void UserInfoSection(string title, string text)
    {
        // Writes a blank line, a bold blue title at size code 2, then the body text.
        UserInfo(""); //newLine  
        UserInfo(title, bold: true, fontSize: 2, color: Color.Blue);
        UserInfo(text); //Improved text (include \r\n)
    }

    public void UserInfoLightMessage(string message)
    {
        UserInfo(""); //newLine  
        UserInfo(message, italic: true, color: Color.Gray);
    }

    /// <summary>
    /// Display text with bold, italic, font size and color
    /// </summary>
    /// <param name="info"></param>
    /// <param name="bold"></param>
    /// <param name="italic"></param>
    /// <param name="fontSize"></param>
    /// <param name="color"></param>
    public void UserInfo(string info, bool bold = false, bool italic = false, int/*(1,2)*/ fontSize = 1, Color? color = null)
    {
        // One leading newline is turned into a separate empty line. The recursive call gets "",
        // which does not start with a newline, so the recursion stops.
        if (info.StartsWith(Environment.NewLine))
        {
            UserInfo(""); //newLine
            info = info.Substring(Environment.NewLine.Length);
        }

        info += Environment.NewLine;
        var box = txtBoxUser;
        var boxFontColor = box.ForeColor;
        if (color.HasValue)
            boxFontColor = (Color)color;

        // Selecting from the end of the text makes the color and font below apply to the text
        // appended next.
        box.SelectionStart = box.TextLength;
        box.SelectionLength = info.Length;
        box.SelectionColor = boxFontColor;

        FontStyle fontStyle = new FontStyle();
        if (bold)
            fontStyle |= FontStyle.Bold;
        if (italic)
            fontStyle |= FontStyle.Italic;
        // Size code 2 gives 14 pt and any other code except 1 gives 16 pt, so fontSize 3 gives 16.
        // Code 1 keeps the box's font size and changes only the style.
        int size = fontSize == 2 ? 14 : 16;

        if (fontSize != 1 )
            box.SelectionFont = new Font(box.Font.FontFamily, size, fontStyle);
        else
            box.SelectionFont = new Font(box.Font, fontStyle);

        box.AppendText(info);
        // Restores the default color so text added afterwards does not inherit the custom color.
        box.SelectionColor = box.ForeColor; // restore standard color
        txtBoxUser.ScrollToCaret();

        // DoEvents repaints the box during long synchronous processing.
        WinUtils.DoEvents();
    }

    /// <summary>
    /// Start recording
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tmrRecord_Tick(object sender, EventArgs e)
    {
        // Disabled first, so this 22 ms timer fires only once per hotkey press.
        tmrRecord.Enabled = false;
        StartRecording(RecordingMode.RecordFromHotKey);
    }

    /// <summary>
    /// Stop recording
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tmrStopRecording_Tick(object sender, EventArgs e)
    {
        tmrStopRecording.Enabled = false;
        StopRecording(RecordingMode.RecordFromHotKey);
    }

    /// <summary>
    /// Display user info
    /// </summary>
    /// <param name="status"></param>
    public void Status(string status = "")
    {
        // A leading space pads the label. An empty status clears the label and is not traced.
        toolStripStatusLabel1.Text = " " + status;
        WinUtils.DoEvents();
        if (!string.IsNullOrEmpty(status))
            Trace("Status: " + status);
    }

    /// <summary>
    /// Remove all text
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void clearOutputToolStripMenuItem_Click(object sender, EventArgs e)
    {
        txtBoxUser.Clear();
    }

    /// <summary>
    /// Timeout recording
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tmrRecordingTimeOut_Tick(object sender, EventArgs e)
    {
        // Must match the 240 × 1000 ms interval set in InitializeApp.
        const int timeOutInSeconds = 240;
        tmrRecordingTimeOut.Enabled = false;
        _recordingInProgressTimedOut = true;
        UserInfo($"Recording timed out after {timeOutInSeconds} seconds");
        // Passing the mode captured at start means a timed-out hotkey recording still delivers its
        // text the hotkey way.
        StopRecording(_recordingMode);
    }

    /// <summary>
    /// Selected a previously recorded file
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void reProcessPreviousRecordingToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The 2-second one-shot timer starts processing after the menu has closed.
        tmrReprocess.Enabled = true;
    }

    /// <summary>
    /// Process the audio file
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tmrReprocess_Tick(object sender, EventArgs e)
    {
        tmrReprocess.Enabled = false;

        UserInfo("Reprocessing previous recording...");

        // Reuses the last path and the _recordingMode left by the previous run.
        ProcessRecording(_audioFileName);
    }

    /// <summary>
    /// Open the options form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void optionsDialog_Click(object sender, EventArgs e)
    {
        frmOptions frmOptions = new frmOptions();
        // The dialog receives the shared options instance.
        frmOptions.Open(_options);
    }

    /// <summary>
    /// Open the about form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        new frmAbout().ShowDialog();
    }

    /// <summary>
    /// Open the options file
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void editOptionsFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
        _options.EditOptions();
    }

    /// <summary>
    /// Open the prompts file
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void editPromptsFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
        _options.EditPromptsFile();
    }

    /// <summary>
    /// Start or stop recording
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void butRecord_Click(object sender, EventArgs e)
    {
        // The Cancel button is shown only while a recording is in progress.
        if (_recordingInProgress)
        {
            butCancelRecording.Visible = false;
            StopRecording(RecordingMode.RecordFromButton);
        }
        else
        {
            butCancelRecording.Visible = true;
            StartRecording(RecordingMode.RecordFromButton);
        }
    }

    /// <summary>
    /// Show the license form
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Forces the dialog, and declining it exits the app even after an earlier approval.
        ShowLicenseIfNeeded(true);
    }

    /// <summary>
    /// During the initialization, update UI
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tmrInitializeApp_Tick(object sender, EventArgs e)
    {
        tmrInitializeApp.Enabled = false;
        InitializeApp();
    }

    /// <summary>
    /// Select an audio file to transcribe it again
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void transcribeAudioFIleToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // A null return means the user cancelled. The filter offers wav and mp3 files or any file.
        var selectedFile = CTool.GetUserOpenFile("Select an audio file", "Audio Files|*.wav;*.mp3;|All Files (*.*)|*.*", _options.LastFolderUsedForFileSelection);
        if (selectedFile != null)
        {
            // Remembers the folder for the next file dialog.
            _options.LastFolderUsedForFileSelection = Path.GetDirectoryName(selectedFile);
            _recordingMode = RecordingMode.RecordFromFile;
            // The selected file becomes _audioFileName only after processing, which makes it the
            // target of a later reprocess.
            ProcessRecording(selectedFile);
            _audioFileName = selectedFile;
        }
    }

    private void showLastAudioFileNameToolStripMenuItem_Click(object sender, EventArgs e)
    {
        UserInfo("Last audio file: " + _audioFileName);
    }

    private void CheckBoxesStateChangedByUserSave()
    {
        // Skipped until InitializeApp has restored the checkboxes, also on closing after it
        // failed, because saving then would rebuild UserWorkflow from boxes not yet restored.
        if (_initializing) return;

        SaveCheckBoxesStateInOptions();
    }

    private void chkImprove_CheckStateChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    private void chkSummerize_CheckStateChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    private void chkTranslate_CheckStateChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    private void chkPublish_CheckStateChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    /// <summary>
    /// Publish the content to the cloud
    /// </summary>
    /// <param name="sttData"></param>
    /// <param name="addAudio"></param>
    private void PublishToTheCloud(STTManager.STTData sttData, bool addAudio)
    {
        // Declared before the try so the finally block can delete it.
        var mp3File = "";
        try
        {

            Status("Publishing...");
            // The page and the password page get separate GUIDs, and the mp3 reuses the page GUID,
            // giving names like product.guid.html and product.guid.mp3.
            var htmlGuid = Guid.NewGuid();
            var htmlFileName = $"{WinUtils.AssemblyProduct}.{htmlGuid}.html";
            var htmlPasswordGuid = Guid.NewGuid();
            var htmlPasswordFileName = $"{WinUtils.AssemblyProduct}.pw.{htmlPasswordGuid}.html";
            mp3File = Path.Combine(Path.GetTempPath(), $"{WinUtils.AssemblyProduct}.{htmlGuid}.mp3");
            var ttsVoice = _options.TtsVoice;

            // Uses the session's key, not the user's model key from options.
            OpenAI openAI = new OpenAI(-1, _session.GlobalSettings.OPENAI_API_KEY);
            var title = "";
            // Adds a period and a space after the title so the speech reads the title as its own
            // sentence before the text.
            if (!string.IsNullOrEmpty(sttData.Title))
                title = sttData.Title + ". ";

            if (addAudio)
            {
                Status("Creating audio file...");
                // Speech is written to a temporary file, copied to the GUID-named path and the
                // temporary file removed.
                var tmpMp3 = openAI.Audio.Speech.Create(title + sttData.FormattedText, ttsVoice, model: "gpt-4o-mini-tts");
                File.Copy(tmpMp3, mp3File, true);
                WinUtils.DeleteFile(tmpMp3);
            }
            else
            {
                mp3File = ""; //no audio
            }

            Status("Publishing " + (addAudio ? " with audio " : "") + " to the cloud...");

            var publishedInfo = new PublishedInfo
            {
                HtmlFileName = htmlFileName,
                HtmlPasswordFileName = htmlPasswordFileName,
                Text = sttData.FormattedText,
                Title = sttData.Title,
                Type = PublishType.Audio,
                Mp3FileName = mp3File
            };

            // When the publish fails, nothing is shown. On success the URL is written to the
            // output box and opened with the default handler.
            var (published, publishedUrl) = new WinWhisperWebApiClient().PublishAudio(_userProfile, publishedInfo,false);

            if (published)
            {
                Trace("publishedUrl: " + publishedUrl);
                UserInfoSection("publishedUrl:", publishedUrl);
                Executor.ExecFile(publishedUrl);
            }
        }
        finally
        {
            // The local mp3 is removed after upload or failure. Exceptions still propagate to
            // ProcessRecording's handler.
            WinUtils.DeleteFile(mp3File); //cleanup 
        }
    }

    private void resetConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Local files are reset only after confirmation, and then the application restarts.
        var rep = WinUtils.MsgBoxYesNo("Are you sure you want to reset the configuration?");
        if (rep)
        {
            _options.ResetLocalFiles();
            WinUtils.ReStartApplication();
        }
    }

    private void chkGenerateBulletPoints_CheckedChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    private void checkForUpdateToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Any version string that differs from the running one, older or newer, triggers the
        // prompt. A null result means the check failed.
        var au = new AutoUpdateManager();
        var version = au.GetLastFLogViewerVersion();
        if (version != null)
        {
            if (version != WinUtils.AssemblyVersion)
            {
                var resp = WinUtils.MsgBoxYesNo("A new version " + version + " is available.\r\nDo you want to download the latest version?");
                if (resp)
                    au.StartUpdate();
            }
            else
            {
                WinUtils.MsgBox("You have the latest version.");
            }
        }
        else
        {
            WinUtils.MsgBoxError("Error checking for updates.");
        }

    }

    /// <summary>
    /// Fills the [UserName] placeholder. Declining exits the process just as declining the license
    /// does.
    /// </summary>
    private void ShowPrivacyInfo(bool showAnyway = false)
    {
        var privacy = new WinWhisperWebApiClient().GetPrivacy();

        var formattedPrivacy = privacy.Template(new { _session.UserName }, "[", "]");

        frmLicense frm = new frmLicense();
        var approved = frm.Open(formattedPrivacy, privacyMode: true);
        if (approved)
        {
            _options.PrivacyApproved = $"User approved privacy on {DateTime.Now}, {Environment.MachineName}, {Environment.UserDomainName}\\{Environment.UserName}";

            _options.Save();
        }
        else
        {
            WinUtils.MsgBox("You must accept the license to use this application. The application will now exit.");
            Environment.Exit(0);
        }
    }

    private void privacyToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ShowPrivacyInfo();
    }

    private void butProcessTextInClipBoard_Click(object sender, EventArgs e)
    {
        // Does nothing if the clipboard holds no text.
        if (Clipboard.ContainsText())
        {
            var txt = Clipboard.GetText();
            UserInfoSection("Processing:", txt);

            _recordingMode = RecordingMode.PastedText;
            // Passes the text with an "@" prefix in place of a file path. PastedText mode sends
            // the result back to the clipboard.
            ProcessRecording("@" + txt);
        }
    }

    private void chkGenerateTitle_CheckedChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    private void chkGenerateDocument_CheckedChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    private void chkPublishAsAudio_CheckedChanged(object sender, EventArgs e)
    {
        CheckBoxesStateChangedByUserSave();
    }

    /// <summary>
    /// The Ctrl+V menu shortcut reuses the button's handler.
    /// </summary>
    private void processTextInClipboardToolStripMenuItem_Click(object sender, EventArgs e) =>
        butProcessTextInClipBoard_Click(sender, e);

    private void audioTestFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Writes a fixed sample audio address into the output box for manual testing.
        UserInfo("https://audio-samples.example/build/AliceCarInsurance.long.wav");
    }

    #region Core
    /// <summary>
    /// Opens the site configured in options with the default handler.
    /// </summary>
    private void webSiteToolStripMenuItem_Click(object sender, EventArgs e) =>
        Executor.ExecFile(_options.WebSiteUrl);

    /// <summary>
    /// Needs _session for the user name. When the session is missing, the exception is reported
    /// here and not rethrown.
    /// </summary>
    private void AddUserAction(UserActionType actionType)
    {
        try
        {
            //Create a user action
            var userAction = new UserAction
            {
                ActionType = actionType,
                Timestamp = DateTime.UtcNow,
                Username = _session.UserName
            };
            _userActions.Add(userAction);
        }
        catch (Exception ex)
        {
            WinUtils.ReportError("Error adding user action", ex);
        }
    }
    #endregion Core

    private void frmMain_Resize(object sender, EventArgs e)
    {
        // Keeps the box 32 px below the top, with 5 px margins on each side and 160 px left at the
        // bottom for the workflow group and buttons. A 1118×555 client area gives 1108×395.
        txtBoxUser.Top = 30 + 2;
        txtBoxUser.Left = 5;
        txtBoxUser.Width = ClientSize.Width - 10;
        txtBoxUser.Height = ClientSize.Height - 160;
    }

    /// <summary>
    /// How a recording was started
    /// </summary>
    public enum RecordingMode
    {
        /// <summary>
        /// Undefined and RecordFromHotKey send the text as keystrokes. The other three values copy
        /// it to the clipboard.
        /// </summary>
        Undefined = 0,
        RecordFromButton = 1,
        RecordFromHotKey = 2,
        RecordFromFile = 3,
        PastedText = 4,
    }
}
