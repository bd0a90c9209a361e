/*
 * Builds one tab per squad when the control loads, each tab holding a SquadScoreInput for that
 * squad's id.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using C1.WPF;

namespace Simpler.Tenpin.Sprint.DataPanels
{
    /// <summary>
    /// Interaction logic for ScoreInput.xaml
    /// </summary>
    public partial class ScoreInput : UserControl
    {
        public ScoreInput()
        {
            this.InitializeComponent();
            this.Loaded+= new RoutedEventHandler(ScoreInput_Loaded);
        }

        private void ScoreInput_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is shown again; the empty-tabs check stops
            // the squad tabs from being added twice.
            if (this.tabs.Items.Count < 1)
            {
                foreach (var s in DataService.GetSquads())
                {
                    this.tabs.Items.Add(new C1TabItem { Header = s.Title, Content = new SquadScoreInput(s.Id) });
                }
            }
        }
    }
}
