/*
 * The main tabbed workspace. The constructor fixes the en-AU culture and hooks Loaded and Closing.
 * Loaded creates the view model that status and title updates write into, then opens configuration
 * tabs when the title is empty or the window was created for a cloned event. Tabs are keyed by
 * their header text: SpawnTab selects an existing tab with that header, while CloseAndSpawnTab
 * replaces it with new content.
 */
using C1.WPF;
using Simpler.Tenpin.Sprint.DataPanels;
using Simpler.Tenpin.Sprint.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Simpler.Tenpin.Sprint
{
    public partial class MainWindow : Window
    {


        #region Members
        /// <summary>
        /// Set from the constructor and read only once the window has loaded, to open the full set
        /// of configuration tabs.
        /// </summary>
        bool loadAsClone;
        #endregion

        #region Constructors

        public MainWindow(bool cloneLoad = false)
        {
            loadAsClone = cloneLoad;

            //Set language
            this.Language = XmlLanguage.GetLanguage("en-AU");
            // Sets the culture of the calling (UI) thread so that dates and numbers formatted in
            // code use Australian conventions, and Language does the same for XAML bindings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-AU");

            InitializeComponent();
            this.Cursor = Cursors.Arrow;

            this.Closing +=MainWindow_Closing;

            //Handle the loaded event
            this.Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// This casts DataContext, so it must be called only after Loaded has created the view
        /// model.
        /// </summary>
        internal void UpdateTitle()
        {
            (this.DataContext as MainWindowViewModel).Title = DataService.Settings.Title;
        }

    #endregion

        #region Events

        /// <summary>
        /// The DataContext is assigned first because UpdateStatus, called right after, writes into
        /// this view model.
        /// </summary>
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //Set the datacontext for the bowler classification
            this.DataContext = new MainWindowViewModel() { Title = DataService.Settings.Title };

            //Update the status bar
            UpdateStatus("Loaded and ready!");

            //If the title was empty - we need to prompt to add
            if (String.IsNullOrEmpty(DataService.Settings.Title))
                SpawnTab("Settings", new CfgMain());
            
            //If we are loading as a clone
            if (loadAsClone)
            {
                // SpawnTab reuses tabs by header. If the empty-title check above has already
                // opened Settings, this call only selects that tab and does not add a second one.
                SpawnTab("Settings", new CfgMain()); //Settings
                SpawnTab("Objectives", new CfgObjectives()); //Objectives
                SpawnTab("Squads", new CfgSquads()); //Squads
                SpawnTab("Progressions", new CfgProgressions()); //Pathways
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update synchronously on the UI thread, so background callers
        /// such as the App's integrator handlers can call this method. It also records when the
        /// status last changed.
        /// </summary>
        internal void UpdateStatus(string message)
        {
            this.Dispatcher.Invoke(new Action(() => { 
                var view = this.DataContext as MainWindowViewModel;
                view.Status = message;
                view.StatusDate = DateTime.Now;
            }));
        }

        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Answering No cancels the close and keeps the window open. Yes lets it close without
            // saving anything here.
            if (MessageBox.Show("Do you wish to close the software? Any unsaved changes will be lost.", "Confirm", MessageBoxButton.YesNo) == MessageBoxResult.No)
                e.Cancel = true;
        }

        /// <summary>
        /// The loop keeps the last tab whose header matches. That tab is removed, and a new tab
        /// with the given content is added and selected. Calling it with "Results" while a Results
        /// tab is open throws away the old tab's content.
        /// </summary>
        internal void CloseAndSpawnTab(string header, object content)
        {
            C1TabItem titem = null;

            foreach (C1.WPF.C1TabItem it in tabControl.Items)
                if (it.Header.ToString() == header)
                    titem = it;

            if (titem != null)
                tabControl.Items.Remove(titem);

            C1.WPF.C1TabItem item = new C1.WPF.C1TabItem()
            {
                Content = content,
                Header = header,
                CanUserClose = true,
                TabShape = C1.WPF.C1TabItemShape.Rounded,
                VerticalContentAlignment = VerticalAlignment.Stretch, //Imbecilic right?
                HorizontalContentAlignment = HorizontalAlignment.Stretch //Imbecilic right?
            };
            tabControl.Items.Add(item);
            tabControl.SelectedItem = item;
        }

        /// <summary>
        /// It returns at the first tab whose header matches. The content argument is then not used,
        /// so the control a caller built for it is discarded.
        /// </summary>
        internal void SpawnTab(string header, object content)
        {
            //Loop
            foreach (C1.WPF.C1TabItem it in tabControl.Items)
                if (it.Header.ToString() == header)
                {
                    tabControl.SelectedItem = it;
                    return;
                }

            C1.WPF.C1TabItem item = new C1.WPF.C1TabItem()
            {
                Content = content,
                Header = header,
                CanUserClose=true,
                TabShape = C1.WPF.C1TabItemShape.Rounded,
                VerticalContentAlignment=VerticalAlignment.Stretch, //Imbecilic right?
                HorizontalContentAlignment=HorizontalAlignment.Stretch //Imbecilic right?
            };
            tabControl.Items.Add(item);
            tabControl.SelectedItem = item;
        }

        #endregion

        #region Top Button Events

        void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            //Spawn
            SpawnTab("Settings", new CfgMain()); 
        }

        void ObjectivesButton_Click(object sender, RoutedEventArgs e)
        {
            //Spawn
            SpawnTab("Objectives", new CfgObjectives());
        }

        void SquadsButton_Click(object sender, RoutedEventArgs e)
        {
            //Spawn
            SpawnTab("Squads", new CfgSquads());
        }

        void ProgressionsButton_Click(object sender, RoutedEventArgs e)
        {
            //Spawn
            SpawnTab("Progressions", new CfgProgressions());
        }

        void BowlersButton_Click(object sender, RoutedEventArgs e)
        {
            //Spawn
            SpawnTab("Bowlers", new ManageBowlers());
        }

        /// <summary>
        /// The wait cursor is set before the ScoreInput argument is built, so it covers that
        /// construction. Setting it to null afterwards restores the normal cursors of each element.
        /// </summary>
        void ScoringButton_Click(object sender, RoutedEventArgs e)
        {
            //Set mouse now
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            //Spawn
            SpawnTab("Scoring", new ScoreInput());
            
            //Clear mouse
            Mouse.OverrideCursor = null;
        }

        void ResultsButton_Click(object sender, RoutedEventArgs e)
        {
            //Spawn
            SpawnTab("Results", new ViewResults());
        }

        void BackupButton_Click(object sender, RoutedEventArgs e)
        {
            //Prompt for save location
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog { AddExtension = true, FileName = DataService.Settings.Title, DefaultExt = ".zip", Filter = "Zip files (*.zip)|*.zip|All files (*.*)|*.*" };

            //Show the dialog
            bool? saved = sfd.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled. Only an explicit true
            // with a file name goes on to the backup.
            if ((saved != null && saved.Value == true) && !String.IsNullOrEmpty(sfd.FileName))
            {
                // Adds the file named by DataService.FILENAME to the archive at the chosen path,
                // using the highest compression level.
                C1.C1Zip.C1ZipFile zip = new C1.C1Zip.C1ZipFile(sfd.FileName);
                zip.CompressionLevel = C1.C1Zip.CompressionLevelEnum.BestCompression;
                zip.Entries.Add(DataService.FILENAME);
            }
        }

        #endregion


    }
}
