/*
 * Downloads and starts a ClickOnce application from an absolute deployment URL, blocking the
 * caller until each asynchronous step finishes. Install keeps an InPlaceHostingManager in the host
 * field for the length of its using block, and runs the manifest fetch, the requirements check and
 * the download in that order inside it. The two asynchronous steps share one AutoResetEvent: each
 * completion handler signals it while the calling thread waits on it. On failure a step prints the
 * message and ends the process with its own exit code: 3 for the manifest, 4 for requirements and
 * 5 for the download. Launch is separate and opens the deployment through dfshim via rundll32.
 */
using System;
using System.Deployment.Application;
using System.Diagnostics;
using System.Threading;

namespace ObroRio.EasyAccess.Bootstrapper.BackgroundWorker
{
    class ClickOnceInstaller
    {
        private readonly Uri deploymentUri;
        private InPlaceHostingManager host;

        /// <summary>
        /// Starts unsignaled and resets after releasing one WaitOne, so the same handle can gate
        /// the manifest wait and then the download wait.
        /// </summary>
        private readonly AutoResetEvent waitHandle = new AutoResetEvent(false);

        public ClickOnceInstaller(string url)
        {
            // UriKind.Absolute makes a relative or malformed url throw UriFormatException in the
            // constructor, before anything is downloaded.
            this.deploymentUri = new Uri(url, UriKind.Absolute);
        }

        public void Install()
        {
            Console.WriteLine("Installing {0}", deploymentUri);
            using (this.host = new InPlaceHostingManager(this.deploymentUri, false))
            {
                this.GetApplicationManifest();
                this.AssertApplicationRequirements();
                this.DownloadApplication();
            }
            Console.WriteLine("Successfully installed {0}", deploymentUri);
        }

        public void Launch()
        {
            Console.WriteLine("Launching {0}", deploymentUri);
            String commandLine = "rundll32.exe";
            String arguments = "dfshim.dll,ShOpenVerbApplication " + deploymentUri.ToString();
            Process.Start(commandLine, arguments);
        }

        private void GetApplicationManifest()
        {
            Console.WriteLine("Retrieving application manifest.");
            this.host.GetManifestCompleted +=
                (s, e) =>
                {
                    if (e.Error != null)
                    {
                        // Environment.Exit ends the process here, so Set is never reached and the
                        // waiting thread never resumes.
                        this.ExitWithError(e.Error, 3);
                    }

                    Console.WriteLine("Product: {0}", e.ProductName);
                    Console.WriteLine("Log: {0}", e.LogFilePath);

                    this.waitHandle.Set();
                };
            this.host.GetManifestAsync();

            // Blocks until the completion handler above sets the event.
            this.waitHandle.WaitOne();
        }

        private void AssertApplicationRequirements()
        {
            Console.WriteLine("Verifying system requirements.");
            try
            {
                this.host.AssertApplicationRequirements(true);
            }
            catch (Exception e)
            {
                this.ExitWithError(e, 4);
            }
        }

        private void DownloadApplication()
        {
            Console.WriteLine("Downloading application.");
            this.host.DownloadApplicationCompleted +=
                (sender, e) =>
                {
                    if (e.Error != null)
                    {
                        this.ExitWithError(e.Error, 5);
                    }

                    Console.WriteLine("Download completed.");

                    this.waitHandle.Set();
                };
            this.host.DownloadApplicationAsync();

            // Reuses the handle that the manifest step already consumed; it is unsignaled again by
            // now because AutoResetEvent reset itself.
            this.waitHandle.WaitOne();
        }

        private void ExitWithError(Exception error, int exitCode)
        {
            Console.WriteLine("Error: {0}", error.Message);
            Console.WriteLine();
            Environment.Exit(exitCode);
        }
    }
}
