/*
 * Bindable state for the main window: a title, a status message with its date, and three
 * integration flags. Every property raises PropertyChanged through NotifyPropertyChanged when set,
 * even if the new value equals the old one, so bound controls refresh on each assignment.
 */
using System;
using System.ComponentModel;

namespace Simpler.Tenpin.Sprint.ViewModels
{
  public class MainWindowViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    void NotifyPropertyChanged(string property)
    {
      if (PropertyChanged == null) return;
      PropertyChanged(this, new PropertyChangedEventArgs(property));
    }
    #region title
    string title;
    public string Title { get { return title; } set { title = value; NotifyPropertyChanged("Title"); } }
    #endregion
    #region statusDate
    DateTime statusDate;
    /// <summary>
    /// Status and StatusDate are separate properties, and setting one does not update the other, so
    /// callers set both to keep them consistent.
    /// </summary>
    public DateTime StatusDate { get { return statusDate; } set { statusDate = value; NotifyPropertyChanged("StatusDate"); } }
    #endregion
    #region status
    string status;
    public string Status { get { return status; } set { status = value; NotifyPropertyChanged("Status"); } }
    #endregion
    #region integratedComScore
    bool integratedComScore;
    public bool IntegratedComScore { get { return integratedComScore; } set { integratedComScore = value; NotifyPropertyChanged("IntegratedComScore"); } }
    #endregion
    #region integratedBLS
    bool integratedBLS;
    public bool IntegratedBLS { get { return integratedBLS; } set { integratedBLS = value; NotifyPropertyChanged("IntegratedBLS"); } }
    #endregion
    #region integratedTR
    bool integratedTR;
    public bool IntegratedTR { get { return integratedTR; } set { integratedTR = value; NotifyPropertyChanged("IntegratedTR"); } }
    #endregion
  }
}
