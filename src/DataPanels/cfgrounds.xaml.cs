/*
 * Shows the rounds configuration layout; its add, cancel and save click handlers have empty
 * bodies, so those buttons change nothing.
 */
using System.Windows.Controls;
using System.Windows;

namespace Simpler.Tenpin.Sprint.DataPanels
{
	public partial class CfgRounds :UserControl
	{
        public CfgRounds()
        {
            InitializeComponent();
        }
        void addButton_Click(object sender, RoutedEventArgs e)
        {
        }
        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
        }
        void SaveButton_Click(object sender, RoutedEventArgs e)
        {
        }
	}
}
