/*
 * Forwards scrape and watcher events from the Integrator to the main window's status bar as short
 * messages, and records whether the app was started with the /pilot switch. It subscribes in
 * OnStartup. Each handler writes through the static MainDockWindow, which the splash screen
 * assigns when it opens the main window, so the handlers rely on that window existing by the time
 * an event fires. The static squad events let any code announce squad changes without holding a
 * reference to the listeners.
 */
using System;
using System.Linq;
using System.Windows;

namespace Simpler.Tenpin.Sprint
{
    public partial class App : Application
    {
        #region Overrides

        protected override void OnStartup(StartupEventArgs e)
        {
            //Onstartup, create needed things
            base.OnStartup(e);

            //Wire up integrator
            Integrator.OnScrapeStarted += Integrator_OnScrapeStarted;
            // The error handler receives the exception but shows only the message and the event
            // code.
            Integrator.OnScrapeError += Integrator_OnScrapeError;
            Integrator.OnWatcherStarted += Integrator_OnWatcherStarted;
            Integrator.OnWatcherTriggered += Integrator_OnWatcherTriggered;
            Integrator.OnScrapeCompleted += Integrator_OnScrapeCompleted;

            //If we should override the URL
            if (e.Args.Contains("/pilot"))
            {
                // The match is on the exact argument text, so "/pilot" sets the flag and "/Pilot"
                // or "-pilot" does not. SplashScreen_Loaded reads the flag to choose between the
                // pilot and live web API targets.
                pilotOverride = true;
            }

        }

        void Integrator_OnScrapeCompleted(string code)
        {
            // UpdateStatus marshals onto the UI thread, so these handlers work whichever thread
            // the Integrator raises them from.
            MainDockWindow.UpdateStatus("Scrape of " + code + " completed");
        }

        void Integrator_OnWatcherTriggered(string code)
        {
            MainDockWindow.UpdateStatus("Watcher triggered for " + code);
        }

        void Integrator_OnWatcherStarted(string code)
        {
            MainDockWindow.UpdateStatus("Watcher started and waiting for " + code);
        }

        void Integrator_OnScrapeError(string message, Exception exception, string code)
        {
            MainDockWindow.UpdateStatus("Error scraping computerscore for " + code + "! " + message);
        }

        void Integrator_OnScrapeStarted(string code)
        {
            MainDockWindow.UpdateStatus("Scraping for " + code);
        }

        #endregion

        #region Properties

        /// <summary>
        /// False unless OnStartup saw /pilot, and it is set before any window loads.
        /// </summary>
        public static bool pilotOverride;

        public static MainWindow MainDockWindow { get; set; }

        #endregion

        #region Events

        public delegate void SquadUpdatedHandler(int squad);
        public static event SquadUpdatedHandler OnSquadUpdated;
        /// <summary>
        /// Raises OnSquadUpdated for one squad number.
        /// </summary>
        public static void SquadUpdated(int squad)
        {
            // An event with no subscribers is null, so without this check raising it would throw a
            // NullReferenceException.
            if (OnSquadUpdated != null)
                OnSquadUpdated(squad);
        }

        public delegate void SquadsUpdatedHandler();
        public static event SquadsUpdatedHandler OnSquadsUpdated;
        /// <summary>
        /// Raises OnSquadsUpdated when squads change as a group; it carries no arguments.
        /// </summary>
        public static void SquadsUpdated()
        {
            if (OnSquadsUpdated != null)
                OnSquadsUpdated();
        }


        #endregion
    }
}
