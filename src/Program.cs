/*
 * Main creates a Logs folder under the user's Documents, publishes its path as a log4net global
 * property, reuses or creates a named logger repository and configures it from the application
 * config. It then sets the UI culture and runs the WorkBench form with the first command-line
 * argument or null. Any exception that escapes is logged if possible and shown in an error box.
 */
using GeoExpert;
using log4net;
using log4net.Config;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GeoExpertApp
{
    static class Program
    {
        // Nom du repository partagé
        static string RepoName = "GeoExpertRepo";

        private static ILog Log
        {
            // The logger is looked up in the named repository on each access rather than cached,
            // so it relies on the repository that Main sets up.
            get { return LogManager.GetLogger(RepoName, typeof(Program)); }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Dossier des logs dans Documents\GeoExpert\Logs
                string appFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\GeoExpert\\";
                string logFolder = Path.Combine(appFolder, "Logs");
                if (!Directory.Exists(logFolder))
                {
                    Directory.CreateDirectory(logFolder);
                }

                // Définir la propriété LogDir globale pour log4net
                log4net.GlobalContext.Properties["LogDir"] = logFolder;

                // Idempotence : réutiliser le repository s'il existe déjà
                log4net.Repository.ILoggerRepository repository;
                try
                {
                    // GetRepository throws when the name is not registered, so the catch creates
                    // it; a repeated call reuses it instead of failing on a duplicate name.
                    repository = LogManager.GetRepository(RepoName);
                }
                catch
                {
                    repository = LogManager.CreateRepository(RepoName);
                }

                // Config depuis App.config
                XmlConfigurator.Configure(repository);

                Log.Info("=== Démarrage application ===");

                // The invariant culture keeps number and date formatting independent of regional
                // settings, for example "1.5" rather than "1,5".
                System.Windows.Forms.Application.CurrentCulture = CultureInfo.InvariantCulture;

                System.Windows.Forms.Application.EnableVisualStyles();
                // This must run before any window is created.
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                WorkBench oWorkBench = null;
                if (args.Length > 0)
                {
                    oWorkBench = new WorkBench(args[0]);
                }
                else
                {
                    oWorkBench = new WorkBench(null);
                }

                // Run blocks until the form closes, so the stop message is logged only on a normal
                // exit.
                System.Windows.Forms.Application.Run(oWorkBench);
                Log.Info("=== Arrêt application ===");
            }
            catch (Exception err)
            {
                try
                {
                    Log.Error("Erreur application", err);
                }
                catch
                {
                    // fallback si log4net pas encore init
                }

                // With no inner exception, the null-conditional yields null and the text just ends
                // with blank lines.
                string errorText = "Svp, veuillez contacter l'éditeur du logiciel. L'erreur suivante a été déclenchée.\n\n" + err.Message + "\n\n" + err.StackTrace + "\n\n" + err.InnerException?.StackTrace;
                MessageBox.Show(errorText, "Erreur Application", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
