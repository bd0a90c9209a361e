/*
 * Steps a five-page wizard back and forth by switching which of step1 to step5 is visible, so
 * visibility is the wizard's only record of its position. Each button checks the pages in order
 * and moves one page from the first visible page it finds. Prev on step1 and Next on step5 change
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Simpler.Tenpin.Sprint.Panels.Dialogs;
using Simpler.Tenpin.Sprint.Panels;

namespace Simpler.Tenpin.Sprint.DataPanels
{
    /// <summary>
    /// Interaction logic for CfgWizard.xaml
    /// </summary>
    public partial class CfgWizard : UserControl
    {
        public CfgWizard()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Checks run from step5 down, so if several pages were visible at once, the highest
        /// visible page is the one that steps back.
        /// </summary>
        private void prev_Click(object sender, RoutedEventArgs e)
        {
            if (step5.Visibility == System.Windows.Visibility.Visible)
            {
                step5.Visibility = System.Windows.Visibility.Collapsed;
                step4.Visibility = System.Windows.Visibility.Visible;
            }
            else if (step4.Visibility == System.Windows.Visibility.Visible)
            {
                step4.Visibility = System.Windows.Visibility.Collapsed;
                step3.Visibility = System.Windows.Visibility.Visible;
            }
            else if (step3.Visibility == System.Windows.Visibility.Visible)
            {
                step3.Visibility = System.Windows.Visibility.Collapsed;
                step2.Visibility = System.Windows.Visibility.Visible;
            }
            else if (step2.Visibility == System.Windows.Visibility.Visible)
            {
                step2.Visibility = System.Windows.Visibility.Collapsed;
                step1.Visibility = System.Windows.Visibility.Visible;
            }
        }

    
        /// <summary>
        /// Only leaving step1 calls DoSave; steps 2 to 4 move on without any save call here.
        /// </summary>
        private void next_Click(object sender, RoutedEventArgs e)
        {
            if (step1.Visibility == System.Windows.Visibility.Visible)
            {
                // DoSave runs before the pages switch, so if it throws, step1 stays visible.
                step1.DoSave();
                step1.Visibility = System.Windows.Visibility.Collapsed;
                step2.Visibility = System.Windows.Visibility.Visible;
            }
            else if (step2.Visibility == System.Windows.Visibility.Visible)
            {
                step2.Visibility = System.Windows.Visibility.Collapsed;
                step3.Visibility = System.Windows.Visibility.Visible;
            }
            else if (step3.Visibility == System.Windows.Visibility.Visible)
            {
                step3.Visibility = System.Windows.Visibility.Collapsed;
                step4.Visibility = System.Windows.Visibility.Visible;
            }
            else if (step4.Visibility == System.Windows.Visibility.Visible)
            {
                step4.Visibility = System.Windows.Visibility.Collapsed;
                step5.Visibility = System.Windows.Visibility.Visible;
            }

        }

    
    }
}
