/*
 * Holds one game's score row for a bowler in a squad. Scratch, Bonus and Points raise
 * PropertyChanged when set, so a bound grid updates as scores are entered. The remaining
 * properties, Handicap included, are plain and raise nothing.
 */
using System;
using System.ComponentModel;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class GameViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    void NotifyPropertyChanged(string property)
    {
      // Skips raising the event while no handler is subscribed, because the event field is null in
      // that case.
      if (PropertyChanged == null) return;
      PropertyChanged(this, new PropertyChangedEventArgs(property));
    }

    public int BowlerId { get; set; }
    public int SquadId { get; set; }
    public DateTime SquadStart { get; set; }
    public int GameNo { get; set; }
    #region scratch
    int? scratch { get; set; }
    public int? Scratch { get { return scratch; } set { scratch = value; NotifyPropertyChanged("Scratch"); } }
    #endregion
    #region bonus
    int? bonus { get; set; }
    public int? Bonus { get { return bonus; } set { bonus = value; NotifyPropertyChanged("Bonus"); } }
    #endregion
    public int? Handicap { get; set; }
    public int Lane { get; set; }
    public bool IsMatchplay { get; set; }
    #region points
    double? points { get; set; }
    public double? Points { get { return points; } set { points = value; NotifyPropertyChanged("Points"); } }
    #endregion
  }
}
