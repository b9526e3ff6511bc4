using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Container;
using Container.SettingsControl;
using Container.StatusControl;
using Google.Apis.Auth.OAuth2;

namespace Example
{
    /// <summary>
    /// Runs each job of the libraries as a calling program would.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 4 && args[0] == "backup")
            {
                Backup(args[1], Path.GetFullPath(args[2]), TimeSpan.FromSeconds(int.Parse(args[3])));
            }
            else if (args.Length == 1 && args[0] == "form")
            {
                Application.Run(new ExampleForm());
            }
            else if (args.Length == 2 && args[0] == "google")
            {
                UserCredential credential = GoogleHelper.GoogleHelper.GetCredentials("client_secrets.json", args[1], new[] { "email" }).Result;
                Console.WriteLine("user: {0}", credential.UserId);
                Console.WriteLine("access token: {0}", credential.Token.AccessToken);
            }
            else
            {
                Console.Error.WriteLine("usage: Example.exe backup SOURCE DEST PERIOD_SECONDS | form | google USER");
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// One backup on demand, then the schedule runs for a little over one period.
        /// </summary>
        static void Backup(string source, string destination, TimeSpan period)
        {
            StatusModel status = new StatusModel();
            FolderCopyBackupController controller = new FolderCopyBackupController(source);
            controller.SetSettingsModel(new SettingsModel { BackupDestination = destination, BackupPeriod = period });
            controller.SetStatusModel(status);

            controller.RunBackupSync();
            PrintStatus(controller, status);

            controller.Start();
            Thread.Sleep(period + TimeSpan.FromSeconds(2));
            controller.Stop("example finished");
            PrintStatus(controller, status);
        }

        static void PrintStatus(BackupControllerBase controller, StatusModel status)
        {
            Console.WriteLine("LastBackupAt: {0}; NextBackupAt: {1}; folder size: {2} MB",
                status.LastBackupAt, status.NextBackupAt, controller.GetTotalBackupDirectorySizeMbs());
        }
    }
}
