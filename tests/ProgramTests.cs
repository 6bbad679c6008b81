/*
 * Tests the application's entry point end to end. RunMain finds Program.Main by reflection and
 * invokes it with the given arguments, while a WinForms timer ticking in that message loop records
 * the first open form's title and first control's text, then closes it. ReadLog snapshots the
 * shared log before and after, so each test sees only what its run appended and checks the title,
 * text and log markers.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace GeoExpert.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The path is built with backslashes, so it points to a Windows location under the user's
        /// Personal folder.
        /// </summary>
        static string LogFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\GeoExpert\\Logs\\GeoExpert.log";

        static string ReadLog()
        {
            // A missing log reads as empty, so on a first run the before-snapshot is empty and
            // Substring(0) keeps the whole new log.
            if (!File.Exists(LogFile))
            {
                return "";
            }
            // FileShare.ReadWrite lets the log be read even if another handle still has it open
            // for writing.
            using (var reader = new StreamReader(new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        // Runs Program.Main; a timer ticking in its message loop notes the open window's (or
        // dialog's) title and first control's text, then closes it. Also returns what the log gained.
        static string[] RunMain(params string[] args)
        {
            string before = ReadLog();
            string[] run = new string[3];
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                if (Application.OpenForms.Count > 0)
                {
                    timer.Stop();
                    Form form = Application.OpenForms[0];
                    run[0] = form.Text;
                    run[1] = form.Controls.Count > 0 ? form.Controls[0].Text : null;
                    form.Close();
                }
            };
            timer.Start();
            typeof(WorkBench).Assembly.GetType("GeoExpertApp.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { args });
            timer.Dispose();
            // This relies on the log only growing: a 500-character log that grows to 620 yields
            // its last 120 characters.
            run[2] = ReadLog().Substring(before.Length);
            return run;
        }

        [Fact]
        public void OpensTheFileGivenAsFirstArgument()
        {
            string file = Path.Combine(Path.GetTempPath(), "geoexpert-test.txt");
            File.WriteAllText(file, "ligne 1\r\nligne 2");

            string[] run = RunMain(file);

            Assert.Equal("GeoExpert - geoexpert-test.txt", run[0]);
            Assert.Equal("ligne 1\r\nligne 2", run[1]);
            int start = run[2].IndexOf("=== Démarrage application ===");
            Assert.True(start >= 0 && run[2].IndexOf("=== Arrêt application ===") > start, run[2]);
        }

        [Fact]
        public void OpensEmptyWithNoArgument()
        {
            string[] run = RunMain();

            Assert.Equal("GeoExpert", run[0]);
            Assert.Equal("", run[1]);
        }

        [Fact]
        public void UnreadableFileEndsInLoggedErrorDialog()
        {
            string[] run = RunMain(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt"));

            Assert.Equal("Erreur Application", run[0]);
            Assert.Contains("Erreur application", run[2]);
            Assert.Contains("FileNotFoundException", run[2]);
        }
    }
}
