using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class GoogleHelperTests
    {
        [Fact]
        public async Task FailedAttemptsAreRetriedThenReportedAsConnectionError()
        {
            Stopwatch watch = Stopwatch.StartNew();

            // No attempt can succeed for an unknown resource name. After the retries, callers see
            // only this exception type.
            await Assert.ThrowsAsync<GoogleHelper.GoogleAuthConnectionException>(() => GoogleHelper.GoogleHelper.GetCredentials("no.such.resource", "tester", new[] { "email" }));

            // All retries together must end within a minute.
            Assert.True(watch.Elapsed < TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// The secrets come from the entry assembly, so the example program runs as a process, with a
        /// home folder that holds an unexpired stored token for the user.
        /// </summary>
        [Fact]
        public void ExampleUsesTheUnexpiredStoredToken()
        {
            string home = Path.Combine(Path.GetTempPath(), "google-tests-" + Guid.NewGuid().ToString("N"));
            // This is the token store the example reads under this HOME. The file name ends with
            // the user name given on the command line.
            string store = Path.Combine(home, ".local", "share", "google-filedatastore", "mono-sgen");
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "Google.Apis.Auth.OAuth2.Responses.TokenResponse-tester"),
                "{\"access_token\":\"stored-access-token\",\"token_type\":\"Bearer\",\"expires_in\":3600,"
                + "\"refresh_token\":\"stored-refresh-token\",\"IssuedUtc\":\"" + DateTime.UtcNow.ToString("o") + "\"}");

            ProcessStartInfo start = new ProcessStartInfo("mono", "Example.exe google tester");
            // Example.exe is run from the folder of the test assembly.
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["HOME"] = home;
            // Without XDG_DATA_HOME, the data folder falls back under HOME.
            start.EnvironmentVariables.Remove("XDG_DATA_HOME");

            try
            {
                using (Process process = Process.Start(start))
                {
                    // Output is read to the end before waiting, so a full pipe can't stall the
                    // child.
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();

                    Assert.Equal(0, process.ExitCode);
                    Assert.Contains("user: tester", output);
                    Assert.Contains("access token: stored-access-token", output);
                }
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
