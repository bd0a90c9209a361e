/*
 * Holds bindable bowler data for the UI. BowlerViewModel describes one bowler and owns collections
 * of squad and objective ids plus per-squad and per-objective view models, while
 * BowlerSquadViewModel describes one bowler's entry in a squad. Both raise PropertyChanged through
 * a private NotifyPropertyChanged helper that does nothing when no handler is subscribed. In
 * BowlerViewModel, any change to the Objectives or Squads id collections is reported as a property
 * change named after that collection, so a binding on either property re-reads it.
 */
using System.Collections.ObjectModel;
using Simpler.Tenpin.Integration;
using System.ComponentModel;
namespace Simpler.Tenpin.Sprint.ViewModels
{
  /// <summary>
  /// Only ComscoreId and DrawNumber raise change notifications; the other properties are plain
  /// auto-properties, so a bound view shows later changes to them only if it re-reads the object.
  /// </summary>
  public class BowlerSquadViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    public string SquadName { get; set; }
    public int BowlerId { get; set; }
    public int? Rank { get; set; }
    public string Surname { get; set; }
    public string Firstname { get; set; }
    public Gender Gender { get; set; }
    public int SquadId { get; set; }
    public int? CarryScratch { get; set; }
    public int? CarryHandicap { get; set; }
    public int? CarryGames { get; set; }
    public int? Average { get; set; }
    public int? BonusPerGame { get; set; }
    public string Membership { get; set; }
    #region comscoreid
    /// <summary>
    /// Backing store for ComscoreId, declared as a private auto-property rather than a field, which
    /// behaves the same within this class.
    /// </summary>
    private int? comscoreid { get; set; }
    public int? ComscoreId { get { return comscoreid; } set { comscoreid = value; NotifyPropertyChanged("ComscoreId"); } }
    #endregion
    #region drawNumber
    int? drawNumber;
    public int? DrawNumber { get { return drawNumber; } set { drawNumber = value; NotifyPropertyChanged("DrawNumber"); } }
    #endregion
    void NotifyPropertyChanged(string property)
    {
      // The event is null until a handler subscribes, so this check avoids a
      // NullReferenceException on objects that are not yet bound.
      if (PropertyChanged == null) return;
      PropertyChanged(this, new PropertyChangedEventArgs(property));
    }
  }
  public class BowlerViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    void NotifyPropertyChanged(string property)
    {
      if (PropertyChanged == null) return;
      PropertyChanged(this, new PropertyChangedEventArgs(property));
    }
    /// <summary>
    /// Fires for every kind of change to Squads (add, remove, reset and so on) and reports it as a
    /// change of the Squads property itself.
    /// </summary>
    void Squads_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      NotifyPropertyChanged("Squads");
    }
    void Objectives_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      NotifyPropertyChanged("Objectives");
    }
    /// <summary>
    /// All four collections start empty, so callers can add to them without null checks. Handlers
    /// are attached only to the Objectives and Squads instances created here: changes to SquadVMs
    /// and ObjectiveVMs raise no notification, and a collection assigned later through a setter is
    /// not hooked.
    /// </summary>
    public BowlerViewModel()
    {
      Objectives = new ObservableCollection<int>();
      Squads = new ObservableCollection<int>();
      SquadVMs = new ObservableCollection<BowlerSquadViewModel>();
      ObjectiveVMs = new ObservableCollection<ObjectivesViewModel>();
      Objectives.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Objectives_CollectionChanged);
      Squads.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Squads_CollectionChanged);

    }

    #region Bindable code
    #region bowlerId
    int bowlerId { get; set; }
    public int BowlerId { get { return bowlerId; } set { bowlerId = value; NotifyPropertyChanged("BowlerId"); } }
    #endregion
    #region firstname
    string firstname { get; set; }
    public string Firstname { get { return firstname; } set { firstname = value; NotifyPropertyChanged("Firstname"); } }
    #endregion
    #region surname
    string surname { get; set; }
    public string Surname { get { return surname; } set { surname = value; NotifyPropertyChanged("Surname"); } }
    #endregion
    #region enteringAvg
    int enteringAvg { get; set; }
    public int EnteringAvg { get { return enteringAvg; } set { enteringAvg = value; NotifyPropertyChanged("EnteringAvg"); } }
    #endregion
    #region membership
    string membership { get; set; }
    public string Membership { get { return membership; } set { membership = value; NotifyPropertyChanged("Membership"); } }
    #endregion
    #region phone
    string phone { get; set; }
    public string Phone { get { return phone; } set { phone = value; NotifyPropertyChanged("Phone"); } }
    #endregion
    #region email
    string email { get; set; }
    public string Email { get { return email; } set { email = value; NotifyPropertyChanged("Email"); } }
    #endregion
    #region bSB
    string bSB { get; set; }
    public string BSB { get { return bSB; } set { bSB = value; NotifyPropertyChanged("BSB"); } }
    #endregion
    #region account
    string account { get; set; }
    public string Account { get { return account; } set { account = value; NotifyPropertyChanged("Account"); } }
    #endregion
    #region rank
    int? rank { get; set; }
    public int? Rank { get { return rank; } set { rank = value; NotifyPropertyChanged("Rank"); } }
    #endregion
    #region gender
    Gender gender { get; set; }
    public Gender Gender { get { return gender; } set { gender = value; NotifyPropertyChanged("Gender"); } }
    #endregion
    #region IsSilver
    bool isSilver { get; set; }
    public bool IsSilver { get { return isSilver; } set { isSilver = value; NotifyPropertyChanged("IsSilver"); } }
    #endregion
    /// <summary>
    /// Objectives and Squads hold ids only, while the matching view models live in ObjectiveVMs and
    /// SquadVMs; nothing in this class keeps the two in step.
    /// </summary>
    public ObservableCollection<int> Objectives { get; set; }
    public ObservableCollection<int> Squads { get; set; }
    public ObservableCollection<BowlerSquadViewModel> SquadVMs { get; set; }
    public ObservableCollection<ObjectivesViewModel> ObjectiveVMs { get; set; }
    #endregion
  }
}
