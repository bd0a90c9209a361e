/*
 * Startup window that lists saved events and lets the user start a new event, open, clone or
 * restore one before the main window exists. On load it configures the results web API, choosing
 * the pilot or live target from App.pilotOverride. A background worker then lists the events and
 * fills the combo on the UI thread, newest start first. Opening and cloning pass the selected
 * event's file to DataService, assign a new MainWindow to App.MainDockWindow (flagged as a clone
 * when cloning), show it and close the splash. The two background workers share one completion
 * handler, which resets the cursor and reports any error.
 */
using Simpler.Tenpin.Controls;
using Simpler.Tenpin.Integration;
using Simpler.Tenpin.Integration.Generic;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Simpler.Tenpin.Sprint
{
    public partial class SplashScreen : Window
    {
        #region Members

        Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// worker lists events when the window loads. loader opens the selected event when Open is
        /// clicked.
        /// </summary>
        BackgroundWorker worker = new BackgroundWorker();
        BackgroundWorker loader = new BackgroundWorker();

        #endregion

        #region Constructors

        public SplashScreen()
        {
            InitializeComponent();

            //Set the version text
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            // For example, version 2.1.3 shows "v2.1.3", while a version with build 0 such as
            // 2.1.0 shows "v2.1".
            versionBox.Text = String.Format("Australian Edition v{0}.{1}{2}", version.Major,version.Minor,(version.Build > 0 ? "." + version.Build.ToString() : String.Empty));

            //Handle the loaded event
            this.Loaded += SplashScreen_Loaded;

            //Update cursor to indicate loader
            this.Cursor = Cursors.AppStarting;

            //Setup backgroundworker
            worker.DoWork += worker_DoWork;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;

            //Setup loader
            loader.DoWork += loader_DoWork;
            // Deliberately the same handler as worker's, so a failure while opening an event is
            // reported with the same "Unable to load the events" message.
            loader.RunWorkerCompleted += worker_RunWorkerCompleted;
        }

        /// <summary>
        /// An exception thrown inside either DoWork arrives here as e.Error and is shown in a
        /// message box rather than crashing. The cursor returns to the arrow whether the work
        /// succeeded or failed.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Clean up backgroundworker
            stopwatch = null;

            //Update cursor
            this.Cursor = Cursors.Arrow;

            //Listing or opening events failed
            if (e.Error != null)
                MessageBox.Show("Unable to load the events: " + e.Error.Message);
        }

        /// <summary>
        /// Runs on a background thread, so ListEvents does not block the UI. Setting ItemsSource
        /// and Visibility has to happen on the UI thread, which is why they are wrapped in
        /// Dispatcher.Invoke.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Start
            stopwatch.Start();

            //Load events
            var events = DataService.ListEvents();

            //Handle
            this.Dispatcher.Invoke(new Action(() => {
                //Assigns the events to the drop down
                champList.ItemsSource = events.OrderByDescending(x => x.Start);
                // The combo shows each event's Title. The list is sorted by Start, newest first.
                champList.DisplayMemberPath = "Title";

                //Unhide the combo
                loadOptions.Visibility = Visibility.Visible;
            }));
        }

        #endregion

        void SplashScreen_Loaded(object sender, EventArgs e)
        {
            // The API configuration and target are set before the worker starts, so they are in
            // place before any event listing runs.
            TenpinResultsWebAPI.SetConfiguration(new ConfigSettings() { ApiKey = "YOUR_API_KEY", ApiPassword = "YOUR_API_PASSWORD" });
            // When /pilot was passed, requests go to the pilot environment. Otherwise they go to
            // live.
            TenpinResultsWebAPI.TARGET = App.pilotOverride ? TargetEnvironment.Pilot : TargetEnvironment.Live;
            worker.RunWorkerAsync();
        }

        #region Events

        void New_Click(object sender, RoutedEventArgs e)
        {
            //Load the main window and close this
            App.MainDockWindow = new MainWindow();
            // MainDockWindow is assigned before Show so that App's status handlers have a window
            // to write to.
            App.MainDockWindow.Show();
            this.Close();
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        void Open_Click(object sender, RoutedEventArgs e)
        {
            loader.RunWorkerAsync();
        }

        /// <summary>
        /// This runs on the loader's background thread, yet OpenFile runs inside the first Invoke
        /// and therefore on the UI thread. Invoke is synchronous, so the load flag is already set
        /// when it is checked below.
        /// </summary>
        private void loader_DoWork(object sender, DoWorkEventArgs e)
        {
            bool load = false;
            // The combo's selection can only be read on the UI thread. With no selection the
            // method returns and nothing opens.
            this.Dispatcher.Invoke(new Action(() => {

                //Check for you!
                if (champList.SelectedItem != null)
                {
                    //Get the slected file
                    var eventFile = (champList.SelectedItem as SelectableEvent).File;
                    // The wait cursor stays until the shared completion handler sets the arrow
                    // back.
                    this.Cursor = Cursors.Wait;
                    DataService.OpenFile(eventFile.FullName);
                    load = true;
                }
            }));

            //Didnt find an event to open
            if (!load)
                return;

            //Handle
            this.Dispatcher.Invoke(new Action(() => { 
                //Load the main window and close this
                App.MainDockWindow = new MainWindow(); 
                App.MainDockWindow.Show(); 
                this.Close();
            }));
        }

        /// <summary>
        /// Scans the chosen archive for entries whose name contains ".sdf" and asks for
        /// confirmation on each one. The first confirmed entry is extracted into the database
        /// folder, the event list is refreshed and the scan stops. Answering No moves on to the
        /// next matching entry, which brings up the prompt again.
        /// </summary>
        void Restore_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog chooser = new Microsoft.Win32.OpenFileDialog { AddExtension = true, DefaultExt = ".zip", Filter = "Zip files (*.zip)|*.zip|All files (*.*)|*.*" };
            bool? chosen = chooser.ShowDialog();
            if ((chosen != null && chosen.Value == true) && !String.IsNullOrEmpty(chooser.FileName))
            {
                //Load the zipper
                var archives = new C1.C1Zip.C1ZipFile(chooser.FileName);

                //See if its valid
                foreach(var file in archives.Entries)
                {
                    // This is a substring match, so a name such as "old.sdf.bak" also qualifies.
                    if (file.FileName.Contains(".sdf"))
                    {
                        //Only extract entries that resolve inside the database folder
                        string target = String.Format("{0}\\{1}", DataService.DBPATH, file.FileName);
                        // The trailing backslash means a sibling folder is rejected. With DBPATH
                        // "C:\Data", a target resolving to "C:\DataOld\x.sdf" does not start with
                        // "C:\Data\" and is skipped.
                        string baseFolder = Path.GetFullPath(String.Format("{0}\\", DataService.DBPATH));
                        // Windows paths are case-insensitive, so the prefix check ignores case.
                        if (!Path.GetFullPath(target).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                            continue;

                        //Check for confirm
                        if (MessageBox.Show("Warning: Restoring a database will overwrite existing data. Are you sure?", "Confirm Restore", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            //Extract database
                            file.Extract(target);

                            //Load events
                            var events = DataService.ListEvents();
                            // Unlike the initial load, the refreshed list is shown in the order
                            // ListEvents returns it, not sorted by Start.
                            this.Dispatcher.Invoke(new Action(() => {
                                //Assigns the events to the drop down
                                champList.ItemsSource = events;
                                champList.DisplayMemberPath = "Title";

                                //Unhide the combo
                                loadOptions.Visibility = Visibility.Visible;
                            }));
                            MessageBox.Show("Restore Completed, you may select the restored event from the list.");
                            // Only one database is restored from each archive.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs entirely on the UI thread. With no event selected it does nothing. Otherwise it has
        /// DataService clone the selected file and opens the main window with the clone flag set.
        /// </summary>
        void Clone_Click(object sender, RoutedEventArgs e)
        {
            bool load = false;
            this.Dispatcher.Invoke(new Action(() => {

                //Check for you!
                if (champList.SelectedItem != null)
                {
                    //Get the slected file
                    var eventFile = (champList.SelectedItem as SelectableEvent).File;
                    this.Cursor = Cursors.Wait;
                    DataService.CloneFile(eventFile.FullName);
                    load = true;
                }
            }));

            //Didnt find an event to open
            if (!load)
                return;

            //Handle
            this.Dispatcher.Invoke(new Action(() => { 
                //Load the main window and close this
                App.MainDockWindow = new MainWindow(true); 
                // The clone flag makes MainWindow open its Settings, Objectives, Squads and
                // Progressions tabs once it loads.
                App.MainDockWindow.Show(); 
                this.Close();
            }));
        }


        #endregion
    }
}
