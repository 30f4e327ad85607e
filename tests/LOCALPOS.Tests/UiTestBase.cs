using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LOCALPOS.Tests
{
    /// <summary>
    /// Each test gets its own database (through the settings file beside the program) and runs on
    /// one UI thread whose message boxes are answered and recorded.
    /// </summary>
    public abstract class UiTestBase : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "localpos-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> Messages = new List<string>();
        protected DialogResult Answer = DialogResult.Yes;
        protected string DialogFileName;

        protected UiTestBase()
        {
            Directory.CreateDirectory(Folder);
            SettingType settings = new SettingType { ExchangeRatesUrl = "" };
            settings.Sql.DatabasePath = Path.Combine(Folder, "localpos.db");
            Setting.Save(settings);
            DatabaseBootstrapper.EnsureDatabaseAndSchema();
        }

        public void Dispose()
        {
            File.Delete(Setting.FilePath);
        }

        protected string ConnectionString => Setting.Get().Sql.ConnectionString();

        /// <summary>
        /// Mono's WinForms marshals awaited work to the first UI thread only, so every test runs on
        /// this one thread.
        /// </summary>
        private static readonly BlockingCollection<Action> UiWork = new BlockingCollection<Action>();

        static UiTestBase()
        {
            Thread thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action work in UiWork.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs body on the UI thread, pumping messages until it ends; a timer answers every message
        /// box with Answer and keeps its text, and every file dialog with DialogFileName.
        /// </summary>
        protected void RunUi(Func<Task> body)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                UiWork.Add(() =>
                {
                    using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                    {
                        timer.Tick += (s, e) => AnswerMessageBoxes();
                        timer.Start();
                        Task task = body();
                        DateTime deadline = DateTime.Now.AddSeconds(60);
                        while (!task.IsCompleted && DateTime.Now < deadline)
                        {
                            Application.DoEvents();
                            Thread.Sleep(5);
                        }
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                            form.Dispose();
                        error = task.IsCompleted ? task.Exception?.InnerException : new TimeoutException();
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception("UI test failed", error);
        }

        private void AnswerMessageBoxes()
        {
            // A save or open dialog gets DialogFileName typed in and its Save/Open button pressed.
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "DialogForm").ToList())
            {
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = DialogFileName;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            }

            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form);
                Messages.Add(form.Text + ": " + text);
                form.DialogResult = Answer;
            }
        }

        /// <summary>
        /// Lets the screen's awaited work run until condition holds.
        /// </summary>
        protected static async Task Until(Func<bool> condition)
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < deadline)
                await Task.Delay(20);
            Assert.True(condition(), "condition not reached in time");
        }

        protected static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        protected static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }
    }
}
