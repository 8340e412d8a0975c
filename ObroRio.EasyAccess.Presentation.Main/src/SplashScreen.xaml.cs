using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Core;

using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Splash;
using ObroRio.EasyAccess.Common.Core.Helpers;
using System.Threading;
using System.Globalization;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Licensing;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : ISplashScreen
    {
        public SplashScreen()
        {
            // The culture is switched before InitializeComponent so that the XAML and the
            // localized string lookups below already resolve in the chosen language.
            ChangeUICulture();
            InitializeComponent();

            // Allow the window to be dragged on its surface.
            MouseLeftButtonDown += (sender, args) => DragMove();

            this.VersionTextBlock.Text = SeaSystemInfo.GetApplicationVersion();
            // This loading label stays until SetLicenseInfo replaces it with an edition name.
            this.ApplicationEditionTextBlock.Text = SplashStrings.LicenseLoadingLabel;
        }

        /// <summary>
        /// Ändert die Sprache der Oberfläche auf die des Betriebssystems bzw. lädt die Sprache aus der Registry.
        /// </summary>
        private void ChangeUICulture()
        {
            var settings = new LanguageSettings();
            var locale = settings.LoadLanguageFromRegistry();

            CultureInfo newCulture;

            //Wenn die ID kein Standard ID ist (0 oder 1), dann wird die ID als CultureInfo ID behandelt. 
            //Wenn die ID ein Standard ID ist, wird die Kultur anhand der vom OS umgestellt.
            if (locale != 0 && locale != 1)
            {
                newCulture = settings.GetCultureInfoFromId(locale);
            }
            else
            {
                var neutralCulture = CultureInfoHelper.GetNeutralCulture(Thread.CurrentThread.CurrentCulture).Name;
                // Of the system languages, only French is kept. Every other neutral culture,
                // including English, falls back to German.
                if (neutralCulture == "fr")
                {
                    newCulture = CultureInfo.GetCultureInfoByIetfLanguageTag(neutralCulture);
                }
                else
                {
                    newCulture = CultureInfo.GetCultureInfoByIetfLanguageTag("de");
                }
            }

            // Both formatting and resource lookup change, but only on the current thread.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(newCulture.LCID);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(newCulture.LCID);
        }

        /// <summary>
        /// Closes the splash screen.
        /// </summary>
        public void CloseSplashScreen()
        {
            Close();
        }

        /// <summary>
        /// Displays progress.
        /// </summary>
        public void Progress(double value)
        {
        }

        /// <summary>
        /// Sets the progress state.
        /// </summary>
        public void SetProgressState(bool isIndeterminate)
        {
        }

        /// <summary>
        /// Set about splash license information.
        /// </summary>
        public void SetLicenseInfo(ILicenseInfo licenseInfo = null)
        {
            // With no license, the edition shows Demo, and the customer and modules text blocks
            // keep whatever they held.
            if (licenseInfo != null)
            {
                this.CustomerTextBlock.Text = licenseInfo.Licensee;

                // Pro wins over Basic if both flags are set. A license with neither flag counts as
                // Demo.
                if (licenseInfo.IsPro)
                {
                    this.ApplicationEditionTextBlock.Text = BackstageStrings.Pro;
                }
                else if (licenseInfo.IsBasic)
                {
                    this.ApplicationEditionTextBlock.Text = BackstageStrings.Basic;
                }
                else
                {
                    this.ApplicationEditionTextBlock.Text = BackstageStrings.Demo;
                }

                var availableModules = new List<string>();
                if (licenseInfo.IsMechanics)
                {
                    availableModules.Add(BackstageStrings.Mechanics);
                }

                if (licenseInfo.IsVisualization)
                {
                    availableModules.Add(BackstageStrings.Visualization);
                }

                if (licenseInfo.IsOnline)
                {
                    availableModules.Add(BackstageStrings.Online);
                }

                // With no licensed modules, this gives an empty string. Modules keep the fixed
                // order Mechanics, Visualization, Online.
                this.ModulesTextBlock.Text = string.Join(", ", availableModules);
            }
            else
            {
                this.ApplicationEditionTextBlock.Text = BackstageStrings.Demo;
            }
        }
    }
}
