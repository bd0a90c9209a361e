/*
 * Binds the settings form to DataService.Settings, saves the bound ConfigurationViewModel through
 * DataService after confirmation, and restores a database by extracting a .sdf entry from a chosen
 * zip file into DataService.DBPATH. The form is bound to DataService.Settings again on load, on
 * cancel and after each successful save. A failed save keeps the current binding and reports every
 * message in the exception chain.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using C1.C1Zip;
using Microsoft.Win32;
using Simpler.Tenpin.Sprint.ViewModels;
using Simpler.Tenpin.Integration;

namespace Simpler.Tenpin.Sprint.DataPanels
{
	/// <summary>
	/// Interaction logic for CfgMain.xaml
	/// </summary>
	public partial class CfgMain : UserControl
	{
        public CfgMain()
        {
            InitializeComponent();
            Loaded += CfgMain_Loaded;
        }

        void CfgMain_Loaded(object sender, RoutedEventArgs e)
        {
            // This runs on each Loaded event, so the form is bound again whenever the control is
            // loaded.
            DataContext = DataService.Settings;
        }

        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DataContext = DataService.Settings;
        }

        void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure you wish to save these settings?", "Save Settings", MessageBoxButton.YesNo) == MessageBoxResult.No) return;
            DoSave();
        }

        public void DoSave()
        {
            try
            {
                DataService.SaveConfig(DataContext as ConfigurationViewModel);
                App.MainDockWindow.UpdateStatus("Configuration Saved");
                DataContext = DataService.Settings;
                App.MainDockWindow.UpdateTitle();
            }
            catch(Exception ex)
            {
                // Collects the outer message and each inner one, one per line with a "- " prefix;
                // an outer "A" wrapping "B" yields "- A" followed by "- B".
                var sb = new StringBuilder();
                sb.AppendLine("- " + ex.Message);
                var inner = ex.InnerException;
                while (inner!=null)
                {
                    sb.AppendLine("- " + inner.Message);
                    inner = inner.InnerException;
                }
                MessageBox.Show("Unfortunately, an error has occurred and your settings are NOT saved. The error message is:\n" + sb);
            }
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            var openDialog = new OpenFileDialog
            {
                AddExtension = true,
                DefaultExt = ".zip",
                Filter = "Zip files (*.zip)|*.zip|All files (*.*)|*.*"
            };
            if (openDialog.ShowDialog() == true && !string.IsNullOrEmpty(openDialog.FileName))
            {
                var zip = new C1ZipFile(openDialog.FileName);
               // Only the first entry the user confirms is extracted, because the method returns
               // straight after it; answering No moves on to the next matching entry.
               foreach(var entry in zip.Entries)
                {
                   // Matches ".sdf" anywhere in the entry name, not only as the extension.
                   if (entry.FileName.Contains(".sdf"))
                   {
                       var target = String.Format("{0}\\{1}", DataService.DBPATH, entry.FileName);
                       // An entry whose resolved path falls outside DBPATH, such as one named
                       // "..\x.sdf", is skipped without a prompt.
                       if (!IsInsideFolder(DataService.DBPATH, target)) continue;
                       if (MessageBox.Show("Warning: Restoring a database will overwrite existing data. Are you sure?", "Confirm Restore", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            entry.Extract(target);
                            MessageBox.Show("Restore Completed, Please restart to load your restored database");
                            return;
                        }
                   }
                }
            }

        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // A separator is added before and after normalising, so "C:\Data" matches only paths
            // under "C:\Data\" and not "C:\Data2\x.sdf". The length check rejects the folder
            // itself, and the comparison ignores case.
            var baseFull = Path.GetFullPath(String.Format("{0}\\", folder));
            if (!baseFull.EndsWith("\\")) baseFull += "\\";
            var full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) && full.Length > baseFull.Length;
        }
	}
}
