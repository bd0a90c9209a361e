/*
 * Describes one objective with its handicap settings and selection flag. ToString returns Title,
 * which is the text a control shows when it displays the object directly. No property calls
 * NotifyPropertyChanged, so changes, IsChecked included, are not announced.
 */
using System.ComponentModel;
using Simpler.Tenpin.Controls;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class ObjectivesViewModel : INotifyPropertyChanged, ISelectableItem
  {
    public override string ToString()
    {
      return Title;
    }
    public event PropertyChangedEventHandler PropertyChanged;
    void NotifyPropertyChanged(string property)
    {
      if (PropertyChanged == null) return;
      PropertyChanged(this, new PropertyChangedEventArgs(property));
    }
    public int Id { get; set; }
    public string Title { get; set; }
    public bool IsHcp { get; set; }
    public bool IsGendered { get; set; }
    public int HcpPercent { get; set; }
    public int HcpThreshold { get; set; }
    public int AppearanceCount { get; set; }
    public bool IsMatchplay { get; set; }
    public bool IsChecked { get; set; }
    public bool IsPointBased { get; set; }
  }
}
