/*
 * Sets up test files by running layout.sh through bash, makes the test binary's folder the working
 * directory, then opens FormUpdate and clicks its buttons while a timer answers every message box
 * and records its text. Sql reads databases through the sqlite3 command line. Each external
 * program must exit with 0, or the calling test fails on Run's assertion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace UpdateData.Tests
{
    /// <summary>
    /// Lays out the installation stand-in and the sample bundle beside Tests.exe (the folder that
    /// FormUpdate takes from Application.ExecutablePath), makes it the working folder as a
    /// double-click does, shows FormUpdate as Program does and answers its message boxes.
    /// </summary>
    internal sealed class Sample : IDisposable
    {
        /// <summary>
        /// BaseDirectory ends with '/'; it is trimmed so layout.sh receives the folder without it.
        /// </summary>
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
        public readonly string SysRoot;
        public readonly string Installed;
        public const string Prints = "/usr/share/keirinkan/Math/Repository.sdf";
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        public FormUpdate Form;

        public Sample(string school = "H")
        {
            // Any school value other than "J" selects the second root.
            SysRoot = school == "J" ? "/usr/share/Sysavel" : "/usr/share/SysavelHS";
            Installed = SysRoot + "/Math/Repository.sdf";
            Run("bash", "layout.sh " + school + " \"" + Folder + "\"");
            Directory.SetCurrentDirectory(Folder);
        }

        public static string Conn(string file)
        {
            // Slashes become backslashes; SqlCeConnection turns them back into '/' before
            // Path.GetFullPath.
            return @"Data Source=" + file.Replace('/', '\\') + ";Password=;Persist Security Info=False";
        }

        public static string Sql(string db, string query)
        {
            // Returns what sqlite3 prints, so a single-value query yields just that value with no
            // trailing newline.
            return Run("sqlite3", "\"" + db + "\" \"" + query + "\"");
        }

        public void EditInfo(string from, string to)
        {
            string info = Path.Combine(Folder, "info.txt");
            // Replaces every occurrence of from; if there is none, the file is written back
            // unchanged.
            File.WriteAllText(info, File.ReadAllText(info).Replace(from, to));
        }

        public T Control<T>(string name) where T : Control
        {
            // Only direct children of the form are searched; a control of another type makes the
            // cast throw.
            return (T)Form.Controls[name];
        }

        public void Open()
        {
            Form = new FormUpdate();
            Answering(Form.Show);
        }

        public void Click(string button)
        {
            Answering(Control<Button>(button).PerformClick);
        }

        // A WinForms timer ticks inside the modal loop of each box: it notes the box's text (Mono
        // keeps it in msgbox_text) and answers the confirmation with Answer, any other box with OK.
        private void Answering(Action action)
        {
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in new ArrayList(Application.OpenForms))
                    {
                        // A box stays open for a while after its result is set, so boxes already
                        // answered are skipped.
                        if (box.GetType().Name != "MessageBoxForm" || box.DialogResult != DialogResult.None) { continue; }
                        string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        Messages.Add(text);
                        // Only the exact confirmation text receives Answer; setting Answer to No
                        // makes a test decline the update.
                        box.DialogResult = text == "更新を開始しますか？" ? Answer : DialogResult.OK;
                    }
                };
                timer.Start();
                // The action runs on this thread, so the timer ticks only while a modal box pumps
                // messages.
                action();
            }
        }

        private static string Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Folder,
            };
            using (Process process = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot stall the
                // child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output.TrimEnd('\n');
            }
        }

        public void Dispose()
        {
            // Only the form is disposed; the files laid out by layout.sh stay on disk.
            if (Form != null) { Form.Dispose(); }
        }
    }
}
