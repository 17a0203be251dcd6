using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WinSpeakWinApp;

namespace WinSpeak.Tests
{
    /// <summary>
    /// Plays a user of the program: runs frmMain as Program.Main does, answers each dialog that
    /// opens by clicking the button named by the next answer, runs the steps one after the other
    /// once the window's initialisation has run (a step is done when it returns true), then closes the window.
    /// An answer "text=>button" first types the text into the dialog's first editable text field.
    /// </summary>
    public class AppDriver
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly Queue<string> _answers;
        readonly Queue<Func<AppDriver, bool>> _steps;
        bool _busy, _initialized;
        Exception _error;

        public frmMain Form { get; private set; }
        public List<string> Dialogs { get; } = new List<string>();

        AppDriver(IEnumerable<string> answers, IEnumerable<Func<AppDriver, bool>> steps)
        {
            _answers = new Queue<string>(answers);
            _steps = new Queue<Func<AppDriver, bool>>(steps);
        }

        public static AppDriver Run(string[] answers, params Func<AppDriver, bool>[] steps)
        {
            var driver = new AppDriver(answers, steps);
            var thread = new Thread(driver.RunOnThisThread);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(TimeSpan.FromMinutes(3)))
                throw new TimeoutException("The program did not end. Dialogs: " + string.Join(" | ", driver.Dialogs));
            if (driver._error != null)
                throw new Exception("Dialogs: " + string.Join(" | ", driver.Dialogs), driver._error);
            return driver;
        }

        /// <summary>
        /// Runs the program in a process of its own, for what ends the process: the answers, then
        /// "--click" and the names of the menu items to click. Exits with 2 when the program did
        /// not end the process itself.
        /// </summary>
        public static int Main(string[] args)
        {
            var answers = args.TakeWhile(a => a != "--click");
            var clicks = args.SkipWhile(a => a != "--click").Skip(1).Select(name => Do(d => d.Click(name)));
            var driver = new AppDriver(answers, clicks);
            driver.RunOnThisThread();
            Console.WriteLine(string.Join(" | ", driver.Dialogs) + driver._error);
            return 2;
        }

        public static Func<AppDriver, bool> Do(Action<AppDriver> action) => d => { action(d); return true; };

        public T Get<T>(string fieldName) => (T)typeof(frmMain).GetField(fieldName, Private).GetValue(Form);

        public void Click(string fieldName)
        {
            var control = Get<object>(fieldName);
            if (control is ToolStripItem item)
                item.PerformClick();
            else
                ((Button)control).PerformClick();
        }

        public string Output => Get<RichTextBox>("txtBoxUser").Text;

        public string Status => Get<ToolStripStatusLabel>("toolStripStatusLabel1").Text;

        /// <summary>
        /// Two timers: Mono does not tick a timer again while its tick runs, so the dialogs that a
        /// step opens are answered by the other one.
        /// </summary>
        void RunOnThisThread()
        {
            var answerTimer = new System.Windows.Forms.Timer { Interval = 100 };
            var stepTimer = new System.Windows.Forms.Timer { Interval = 100 };
            answerTimer.Tick += (s, e) => Guard(AnswerDialog);
            stepTimer.Tick += (s, e) => Guard(RunStep);
            answerTimer.Start();
            stepTimer.Start();
            Form = new frmMain();
            Get<System.Windows.Forms.Timer>("tmrInitializeApp").Tick += (s, e) => _initialized = true;
            Application.Run(Form);
            answerTimer.Dispose();
            stepTimer.Dispose();
        }

        Form OpenDialog => Application.OpenForms.Cast<Form>().LastOrDefault(f => f != Form && f.Visible);

        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                _error = _error ?? ex;
                OpenDialog?.Close();
            }
        }

        void AnswerDialog()
        {
            var dialog = OpenDialog;
            if (dialog != null)
                Answer(dialog);
        }

        void RunStep()
        {
            if (_busy || OpenDialog != null || !Form.IsHandleCreated || (_error == null && !_initialized))
                return;
            _busy = true;
            try
            {
                if (_steps.Count == 0 || _error != null)
                    Form.Close();
                else if (_steps.Peek()(this))
                    _steps.Dequeue();
            }
            finally
            {
                _busy = false;
            }
        }

        static IEnumerable<Control> AllControls(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

        void Answer(Form dialog)
        {
            var texts = AllControls(dialog).Select(c => c.Text)
                .Concat(dialog.GetType().GetFields(Private).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(dialog)));
            var text = dialog.Text + ": " + string.Join(" ", texts);
            Dialogs.Add(text);
            if (_answers.Count == 0)
                _error = _error ?? new InvalidOperationException("Unexpected dialog: " + text);
            var answer = _answers.Count > 0 ? _answers.Dequeue() : AllControls(dialog).OfType<Button>().First().Text.Replace("&", "");
            // "text=>button": types the text into the dialog's first text field (a file name), then clicks.
            var typed = answer.Split(new[] { "=>" }, StringSplitOptions.None);
            if (typed.Length == 2)
            {
                AllControls(dialog).First(c => c is TextBox || (c as ComboBox)?.DropDownStyle == ComboBoxStyle.DropDown).Text = typed[0];
                answer = typed[1];
            }
            var button = AllControls(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == answer)
                ?? throw new InvalidOperationException($"No button {answer} in: {text}");
            button.PerformClick();
        }
    }
}
