/*
 * Drives MainForm on screen against a fresh HOME for each test. A 100 ms timer answers and records
 * each message box from a queue the test fills. Helpers back-date the installation record, kill
 * the activator found under /proc and pump messages until a condition holds. Together they check
 * the trial countdown, the refused function, the refresh after the activator ends and the expiry
 * prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Bellarix.Licensing;
using SampleApp;
using Xunit;

public class MainFormTests : IDisposable
{
    /// <summary>
    /// A Windows Forms timer ticks on the UI thread, so it still fires inside the modal loop of a
    /// message box shown during PerformClick.
    /// </summary>
    private readonly Timer answerTimer = new Timer { Interval = 100 };
    private readonly List<string> messages = new List<string>();
    private readonly Queue<DialogResult> answers = new Queue<DialogResult>();

    public MainFormTests()
    {
        Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
        answerTimer.Tick += AnswerMessageBox;
        answerTimer.Start();
    }

    public void Dispose()
    {
        answerTimer.Dispose();
    }

    // Answers each message box that opens with the next of the answers (Cancel when none is left), and keeps its text.
    private void AnswerMessageBox(object sender, EventArgs e)
    {
        // The list is copied first, since answering may close the box and change OpenForms
        // mid-loop.
        foreach (Form form in new ArrayList(Application.OpenForms))
        {
            // A box that is answered but not yet closed keeps its result, so it is not recorded
            // twice.
            if (form.GetType().Name == "MessageBoxForm" && form.DialogResult == DialogResult.None)
            {
                messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                form.DialogResult = answers.Count > 0 ? answers.Dequeue() : DialogResult.Cancel;
            }
        }
    }

    // Sets the installation back by the given number of days.
    private static void SetInstallationBack(int days)
    {
        // Reading the time first makes sure the record exists. Back-dating its write time by 10
        // days turns the 30-day trial into "20 days left".
        DateTime installed = new LicenseHandler(Program.ApplicationId).GetInstallationTime();
        foreach (string record in Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".pglicman"), "*.installed"))
            File.SetLastWriteTime(record, installed.AddDays(-days));
    }

    // Waits for the activator that SampleApp started, then ends it.
    private static void EndActivator()
    {
        Func<string[]> activators = () => Array.FindAll(Directory.GetDirectories("/proc"), process =>
        {
            try
            {
                // Processes that end or can't be read mid-scan throw IOException and are skipped.
                return File.ReadAllText(process + "/cmdline").Contains("LicenseActivator.exe");
            }
            catch (IOException)
            {
                return false;
            }
        });
        WaitFor(() => activators().Length > 0);
        // Killing ends the activator without activating, and the tests then expect MainForm to
        // react to its exit.
        foreach (string process in activators())
            Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill();
    }

    // Lets the window handle its messages until the condition holds.
    private static void WaitFor(Func<bool> condition)
    {
        Stopwatch waited = Stopwatch.StartNew();
        while (!condition() && waited.Elapsed < TimeSpan.FromSeconds(30))
            Application.DoEvents();
        // The condition is checked again after the 30-second limit, so a timeout fails the test
        // instead of passing.
        Assert.True(condition());
    }

    private static Control Find(Form form, string name)
    {
        // Searches nested controls too and takes the first match; no match throws.
        return form.Controls.Find(name, true)[0];
    }

    [Fact]
    public void FreshCopyShowsTrialAndRefusesLimitedFunction()
    {
        using (MainForm form = new MainForm())
        {
            form.Show();
            Assert.Equal("Sample application", form.Text);
            Assert.True(Find(form, "unlicensedProductLabel").Visible);
            Assert.False(Find(form, "licensedPanel").Visible);
            Assert.Equal("30 days left to expire", Find(form, "expireLabel").Text);
            Assert.Equal("Activate product...", Find(form, "activateButton").Text);

            ((Button)Find(form, "limitedFunctionButton")).PerformClick();

            Assert.Equal(new[] { "This function is unavailable because this is an unlicensed product" }, messages);
        }
    }

    [Fact]
    public void ActivateStartsActivatorAndRefreshesWhenItEnds()
    {
        using (MainForm form = new MainForm())
        {
            form.Show();
            ((Button)Find(form, "activateButton")).PerformClick();
            // The record is back-dated while the activator runs, so the new count can only come
            // from a reread after it ends.
            SetInstallationBack(10);
            EndActivator();

            WaitFor(() => Find(form, "expireLabel").Text == "20 days left to expire");
            Assert.True(Find(form, "unlicensedProductLabel").Visible);
            Assert.Empty(messages);
        }
    }

    [Fact]
    public void ExpiredCopyOffersActivationAndEndsOnNo()
    {
        SetInstallationBack(40);
        // Yes starts the activator. After it is killed unactivated, the prompt returns and No ends
        // the form.
        answers.Enqueue(DialogResult.Yes);
        answers.Enqueue(DialogResult.No);
        // There is no using block because answering No makes the form dispose itself, which
        // WaitFor waits on.
        MainForm form = new MainForm();
        form.Show();
        EndActivator();

        WaitFor(() => form.IsDisposed);
        Assert.Equal(new[] { "This product has expired. Do you want to activate it now?", "This product has expired. Do you want to activate it now?" }, messages);
    }
}
