// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Core): the splash screen service. The stand-in opens no
// splash window: Show and Close only record which splash screen was asked for.
using System;

namespace DevExpress.Xpf.Core
{
    /// <summary>What a splash screen window offers to the splash screen service.</summary>
    public interface ISplashScreen
    {
        void Progress(double value);

        void CloseSplashScreen();

        void SetProgressState(bool isIndeterminate);
    }

    public static class DXSplashScreen
    {
        private static readonly object Sync = new object();

        private static Type requestedSplashScreen;

        /// <summary>The splash screen type last shown and not closed since, or null.</summary>
        public static Type RequestedSplashScreen
        {
            get { lock (Sync) return requestedSplashScreen; }
        }

        /// <summary>Whether a splash screen window is open: never, as the stand-in opens none.</summary>
        public static bool IsActive
        {
            get { return false; }
        }

        public static void Show<T>()
        {
            lock (Sync) requestedSplashScreen = typeof(T);
        }

        public static void Close()
        {
            lock (Sync) requestedSplashScreen = null;
        }

        /// <summary>Calls into the open splash screen window; with none open, nothing is called.</summary>
        public static void CallSplashScreenMethod<T>(Action<T> action)
        {
        }
    }
}
