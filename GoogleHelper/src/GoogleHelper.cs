using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using Utils;

namespace GoogleHelper
{
    public class GoogleHelper
    {
        /// <summary>
        /// Static and shared by every call in the process. Each call overwrites it.
        /// </summary>
        private static UserCredential Credential = null;
        /// <summary>
        /// Authorizes the user against Google with the client secrets embedded in the entry assembly,
        /// retrying a limited number of times, and refreshes the access token when it has expired.
        /// </summary>
        /// <param name="credentialsResourceName">Credentials json file embedded as assembly resource inside the entry assembly</param>
        /// <param name="userToAuthorize">User to authorize</param>
        /// <param name="scopes"></param>
        /// <returns></returns>
        public static async Task<UserCredential> GetCredentials(string credentialsResourceName, string userToAuthorize, string[] scopes)
        {
            Logger.Trace("GoogleHelper.GetCredentials begin");

            Credential = null;
            int maxAttemptCount = 3;
            int currentAttempt = 0;
            int secondsToWaitPerAttempt = 5 * 60;  // 5 min

            while (true)
            {
                Logger.Trace("GoogleHelper.GetCredentials: attemptCount is {0}", currentAttempt);

                Task<UserCredential> task = TryAuthorizeAsync(credentialsResourceName, userToAuthorize, scopes);
                // Blocks the caller for at most 300 seconds. A task that has not finished by then
                // is not cancelled and keeps running, while the next attempt starts a new
                // authorization. A failed attempt counts like one that timed out.
                try
                {
                    task.Wait(TimeSpan.FromSeconds(secondsToWaitPerAttempt));
                }
                catch (AggregateException)
                {
                }

                Logger.Trace("GoogleHelper.GetCredentials: task status after {0} seconds of waiting is {1}", secondsToWaitPerAttempt, task.Status);

                if (task.Status == TaskStatus.RanToCompletion)
                {
                    Credential = task.Result;
                    break;
                }

                if (task.Status != TaskStatus.RanToCompletion)
                {
                    ++currentAttempt;
                }
                // With 3 attempts of up to 300 seconds each, a caller can wait about 15 minutes
                // before this exception is thrown.
                if (currentAttempt == maxAttemptCount)
                {
                    Logger.Error("GoogleHelper.GetCredentials: max attempt count reached.");
                    throw new GoogleAuthConnectionException("GoogleHelper.GetCredentials: max attempt count reached.");
                }
            }

            if (Credential != null)
            {
                // Expiry is judged against the system clock. A credential loaded from the store
                // may already be expired even though authorization succeeded.
                if (Credential.Token.IsExpired(Google.Apis.Util.SystemClock.Default))
                {
                    Logger.Trace("GoogleHelper.GetCredentials: access token expired, refresh token");

                    // A failed refresh is only logged. The credential is still returned with its
                    // expired access token.
                    if (AsyncHelpers.RunSync<bool>(RefreshTokenAsync))
                    {
                        Logger.Trace("GoogleHelper.GetCredentials: RefreshTokenAsync true");
                    }
                    else
                    {
                        Logger.Warn("GoogleHelper.GetCredentials: RefreshTokenAsync false");
                    }
                }
            }

            Logger.Trace("GoogleHelper.GetCredentials end");
            return Credential;
        }

        /// <summary>
        /// Reads the static Credential, so it must only run after GetCredentials has assigned a
        /// non-null value.
        /// </summary>
        private static async Task<bool> RefreshTokenAsync()
        {
            return await Credential.RefreshTokenAsync(System.Threading.CancellationToken.None);
        }

        private static async Task<UserCredential> TryAuthorizeAsync(string credentialsResourceName, string userToAuthorize, string[] scopes)
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            
            // The stream is null when no resource of this name is embedded in the entry assembly.
            using (var stream = assembly.GetManifestResourceStream(credentialsResourceName)) 
            { 
                // Make sure this credentials resource has its "Build Action" set to Embedded Resource
                // The caller blocks in Wait, so the rest of this method must not need its thread.
                return await GoogleWebAuthorizationBroker.AuthorizeAsync(
                GoogleClientSecrets.Load(stream).Secrets,
                scopes,
                userToAuthorize,
                System.Threading.CancellationToken.None,
                new FileDataStore(Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName)), null).ConfigureAwait(false);
            }
        }
    }   //end of class

    public class  GoogleAuthConnectionException : InvalidOperationException
    {
        public GoogleAuthConnectionException(string message)
           : base(message)
        {

        }
    }
}
