/*
 * Maps a squad row to a LINQ to SQL entity: column properties hold the row's scalar values,
 * EntitySet collections hold child rows (objectives, bowler entries, games and progression rules
 * on either side), and EntityRef fields hold the parent round and lane draw. Each property setter
 * raises PropertyChanging before it writes and PropertyChanged after, which lets a DataContext's
 * change tracking take a snapshot before the value moves. The constructor builds every child
 * collection with attach and detach callbacks that set or clear the child's back-reference, so
 * adding or removing a child also moves its foreign key. Foreign-key integers share state with
 * their entity references: once a reference is loaded or assigned, the matching integer can no
 * longer be set directly.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.ComponentModel;

namespace Simpler.Tenpin.Sprint.Data {
    /// <summary>
    /// With no Name given, the mapping uses the class name as the table name.
    /// </summary>
    [Table()]
    public class Squad : INotifyPropertyChanging, INotifyPropertyChanged {
        
#region Table storage fields

        /// <summary>
        /// Written by the database on insert; see the SquadId column settings.
        /// </summary>
        private int _SquadId;
        private string _Title;
        private DateTime _StartDate;
        private int _LeftLane;
        private int _RightLane;
        private int _GameCount;
        /// <summary>
        /// Mirrors _EventRound's key; the EventRound setter writes this field directly, so it skips
        /// the guard in the RoundId setter.
        /// </summary>
        private int? _RoundId;
        private String _ShortCode;
        private int? _LaneDrawId;
        private int? _MaxBowlers;
        private bool? _IsMatchplay;
        private int? _BlockSize;
        private String _ComscoreCode;
        private int? _FirstRound;
        private bool? _IsPointsBased;
        /// <summary>
        /// Child collections; each one's attach and detach callbacks are bound in the constructor
        /// and keep the child's side of the link in step.
        /// </summary>
        private EntitySet<SquadObjective> _SquadObjectives;
        private EntitySet<BowlerSquad> _BowlerSquads;
        private EntitySet<Game> _Games;
        private EntitySet<ProgressionRule> _RuleSources;
        private EntitySet<ProgressionRule> _RuleTargets;
        /// <summary>
        /// Parent references; while neither loaded nor assigned, the matching id property can still
        /// be set on its own.
        /// </summary>
        private EntityRef<EventRound> _EventRound;
        private EntityRef<LaneDrawMeta> _LaneDraw;
#endregion

        public Squad() {
            // Each callback runs when an entity is added to or removed from the set, so adding a
            // child to SquadObjectives also points that child's Squad at this instance.
            _SquadObjectives = new EntitySet<SquadObjective>(new Action<SquadObjective>(this.attach_SquadObjectives), new Action<SquadObjective>(this.detach_SquadObjectives));
            _BowlerSquads = new EntitySet<BowlerSquad>(new Action<BowlerSquad>(this.attach_BowlerSquads), new Action<BowlerSquad>(this.detach_BowlerSquads));
            _Games = new EntitySet<Game>(new Action<Game>(this.attach_Games), new Action<Game>(this.detach_Games));
            _RuleSources = new EntitySet<ProgressionRule>(new Action<ProgressionRule>(this.attach_RuleSources), new Action<ProgressionRule>(this.detach_RuleSources));
            _RuleTargets = new EntitySet<ProgressionRule>(new Action<ProgressionRule>(this.attach_RuleTargets), new Action<ProgressionRule>(this.detach_RuleTargets));
            // A default EntityRef reports HasLoadedOrAssignedValue as false, which is what allows
            // RoundId and LaneDrawId to be set on a freshly built squad.
            _EventRound = default(EntityRef<EventRound>);
            _LaneDraw = default(EntityRef<LaneDrawMeta>);
        }

        /// <summary>
        /// IsDbGenerated with AutoSync OnInsert means the identity value is read back into this
        /// property after the row is inserted, so a new squad has SquadId 0 until submitted.
        /// </summary>
        [Column(Storage="_SquadId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int SquadId {
            get {
                return this._SquadId;
            }
            set {
                // Skipping equal values means assigning the current value raises no events and
                // marks nothing as changed.
                if ((this._SquadId != value)) {
                    this.SendPropertyChanging();
                    this._SquadId = value;
                    this.SendPropertyChanged("SquadId");
                }
            }
        }

        /// <summary>
        /// The 100-character limit comes from the column type; the setter itself accepts any
        /// length.
        /// </summary>
        [Column(Storage="_Title", DbType="NVarChar(100)")]
        public string Title {
            get {
                return this._Title;
            }
            set {
                if ((this._Title != value)) {
                    this.SendPropertyChanging();
                    this._Title = value;
                    this.SendPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// The column is NOT NULL, and DateTime cannot be null here either, so an unset squad sends
        /// DateTime's default value.
        /// </summary>
        [Column(Storage="_StartDate", DbType="DateTime NOT NULL")]
        public System.DateTime StartDate {
            get {
                return this._StartDate;
            }
            set {
                if ((this._StartDate != value)) {
                    this.SendPropertyChanging();
                    this._StartDate = value;
                    this.SendPropertyChanged("StartDate");
                }
            }
        }

        [Column(Storage="_LeftLane", DbType="Int")]
        public int LeftLane {
            get {
                return this._LeftLane;
            }
            set {
                if ((this._LeftLane != value)) {
                    this.SendPropertyChanging();
                    this._LeftLane = value;
                    this.SendPropertyChanged("LeftLane");
                }
            }
        }

        [Column(Storage="_RightLane", DbType="Int")]
        public int RightLane {
            get {
                return this._RightLane;
            }
            set {
                if ((this._RightLane != value)) {
                    this.SendPropertyChanging();
                    this._RightLane = value;
                    this.SendPropertyChanged("RightLane");
                }
            }
        }

        /// <summary>
        /// NOT NULL column backed by a plain int, so an unset squad stores 0.
        /// </summary>
        [Column(Storage="_GameCount", DbType="Int NOT NULL")]
        public int GameCount {
            get {
                return this._GameCount;
            }
            set {
                if ((this._GameCount != value)) {
                    this.SendPropertyChanging();
                    this._GameCount = value;
                    this.SendPropertyChanged("GameCount");
                }
            }
        }

        [Column(Storage="_RoundId")]
        public int? RoundId {
            get {
                return this._RoundId;
            }
            set {
                if ((this._RoundId != value)) {
                    // Example: after EventRound is set to a round whose RoundId is 7, this field
                    // holds 7 and setting RoundId to 8 throws
                    // ForeignKeyReferenceAlreadyHasValueException; change the EventRound reference
                    // instead.
                    if (this._EventRound.HasLoadedOrAssignedValue) {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._RoundId = value;
                    this.SendPropertyChanged("RoundId");
                }
            }
        }

        /// <summary>
        /// The four-character limit is set by the column type and is not checked in the setter.
        /// </summary>
        [Column(Storage="_ShortCode", DbType="nvarchar(4)")]
        public string ShortCode {
            get {
                return this._ShortCode;
            }
            set {
                if ((this._ShortCode != value)) {
                    this.SendPropertyChanging();
                    this._ShortCode = value;
                    this.SendPropertyChanged("ShortCode");
                }
            }
        }

        [Column(Storage="_LaneDrawId", DbType="int")]
        public int? LaneDrawId {
            get {
                return this._LaneDrawId;
            }
            set {
                if ((this._LaneDrawId != value)) {
                    // Same rule as RoundId: once LaneDraw has been loaded or assigned, this id can
                    // no longer be changed through this property.
                    if (this._LaneDraw.HasLoadedOrAssignedValue) {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._LaneDrawId = value;
                    this.SendPropertyChanged("LaneDrawId");
                }
            }
        }

        [Column(Storage="_MaxBowlers", DbType="int")]
        public int? MaxBowlers {
            get {
                return this._MaxBowlers;
            }
            set {
                if ((this._MaxBowlers != value)) {
                    this.SendPropertyChanging();
                    this._MaxBowlers = value;
                    this.SendPropertyChanged("MaxBowlers");
                }
            }
        }

        /// <summary>
        /// Nullable, so null, false and true are three distinct stored states; going from null to
        /// false counts as a change.
        /// </summary>
        [Column(Storage="_IsMatchplay", DbType="bit NULL")]
        public bool? IsMatchplay {
            get {
                return this._IsMatchplay;
            }
            set {
                if ((this._IsMatchplay != value)) {
                    this.SendPropertyChanging();
                    this._IsMatchplay = value;
                    this.SendPropertyChanged("IsMatchplay");
                }
            }
        }

        /// <summary>
        /// The property name differs from the database column, which is BlockGames.
        /// </summary>
        [Column(Name="BlockGames", Storage="_BlockSize", DbType="int")]
        public int? BlockSize {
            get {
                return this._BlockSize;
            }
            set {
                if ((this._BlockSize != value)) {
                    this.SendPropertyChanging();
                    this._BlockSize = value;
                    this.SendPropertyChanged("BlockSize");
                }
            }
        }

        /// <summary>
        /// Limited to three characters by the column type only.
        /// </summary>
        [Column(Storage="_ComscoreCode", DbType="NVarChar(3)")]
        public string ComscoreCode {
            get {
                return this._ComscoreCode;
            }
            set {
                if ((this._ComscoreCode != value)) {
                    this.SendPropertyChanging();
                    this._ComscoreCode = value;
                    this.SendPropertyChanged("ComscoreCode");
                }
            }
        }

        [Column(Storage="_FirstRound", DbType="Int")]
        public int? FirstRound {
            get {
                return this._FirstRound;
            }
            set {
                if ((this._FirstRound != value)) {
                    this.SendPropertyChanging();
                    this._FirstRound = value;
                    this.SendPropertyChanged("FirstRound");
                }
            }
        }

        [Column(Storage="_IsPointsBased", DbType="bit")]
        public bool? IsPointsBased {
            get {
                return this._IsPointsBased;
            }
            set {
                if ((this._IsPointsBased != value)) {
                    this.SendPropertyChanging();
                    this._IsPointsBased = value;
                    this.SendPropertyChanged("IsPointsBased");
                }
            }
        }

        /// <summary>
        /// Holds the SquadObjective rows whose SquadId equals this squad's SquadId.
        /// </summary>
        [Association(Name="Squad_SquadObjective", Storage="_SquadObjectives", ThisKey="SquadId", OtherKey="SquadId")]
        public EntitySet<SquadObjective> SquadObjectives {
            get {
                return this._SquadObjectives;
            }
            set {
                // Assign replaces the collection's contents with the given items rather than
                // swapping the EntitySet instance, so the attach and detach callbacks still fire.
                this._SquadObjectives.Assign(value);
            }
        }

        [Association(Name="Squad_BowlerSquad", Storage="_BowlerSquads", ThisKey="SquadId", OtherKey="SquadId")]
        public EntitySet<BowlerSquad> BowlerSquads {
            get {
                return this._BowlerSquads;
            }
            set {
                this._BowlerSquads.Assign(value);
            }
        }

        [Association(Name="Squad_Game", Storage="_Games", ThisKey="SquadId", OtherKey="SquadId")]
        public EntitySet<Game> Games {
            get {
                return this._Games;
            }
            set {
                this._Games.Assign(value);
            }
        }

        /// <summary>
        /// Holds the rules whose FromSquad column points at this squad, i.e. rules that start from
        /// it.
        /// </summary>
        [Association(Name="Squad_ProgressionRule", Storage="_RuleSources", ThisKey="SquadId", OtherKey="FromSquad")]
        public EntitySet<ProgressionRule> RuleSources {
            get {
                return this._RuleSources;
            }
            set {
                this._RuleSources.Assign(value);
            }
        }

        /// <summary>
        /// Holds the rules whose ToSquad column points at this squad; it is a separate association
        /// from RuleSources even though both hold ProgressionRule.
        /// </summary>
        [Association(Name="Squad_ProgressionRule1", Storage="_RuleTargets", ThisKey="SquadId", OtherKey="ToSquad")]
        public EntitySet<ProgressionRule> RuleTargets {
            get {
                return this._RuleTargets;
            }
            set {
                this._RuleTargets.Assign(value);
            }
        }

        [Association(Name="EventRound_Squad", Storage="_EventRound", ThisKey="RoundId", OtherKey="RoundId", IsForeignKey=true)]
        public EventRound EventRound {
            get {
                return this._EventRound.Entity;
            }
            set {
                EventRound previousValue = this._EventRound.Entity;
                // The second test lets the first assignment run even when the value is unchanged,
                // for example null to null, so the reference becomes marked as assigned.
                if (((previousValue != value) 
                            || (this._EventRound.HasLoadedOrAssignedValue == false))) {
                    this.SendPropertyChanging();
                    // Clearing Entity before calling Remove means the old round's detach callback
                    // sees this squad as already unlinked.
                    if ((previousValue != null)) {
                        this._EventRound.Entity = null;
                        previousValue.Squads.Remove(this);
                    }
                    this._EventRound.Entity = value;
                    if ((value != null)) {
                        value.Squads.Add(this);
                        // Copies the parent's key into the backing field directly, bypassing the
                        // RoundId setter and its guard.
                        this._RoundId = value.RoundId;
                    }
                    else {
                        // Assigning null clears the key too, so the squad no longer points at any
                        // round.
                        this._RoundId = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("EventRound");
                }
            }
        }

        [Association(Name="LaneDrawMeta_Squad", Storage="_LaneDraw", ThisKey="LaneDrawId", OtherKey="LaneDrawId", IsForeignKey=true)]
        public LaneDrawMeta LaneDraw {
            get {
                return this._LaneDraw.Entity;
            }
            set {
                LaneDrawMeta previousValue = this._LaneDraw.Entity;
                // This setter only swaps the referenced entity and raises the events; it writes
                // neither _LaneDrawId nor any collection on the LaneDrawMeta.
                if ((previousValue != value)) {
                    this.SendPropertyChanging();
                    this._LaneDraw.Entity = value;
                    this.SendPropertyChanged("LaneDraw");
                }
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Raised with an empty property name, so listeners learn that something is about to change
        /// but not which property.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this.PropertyChanging != null)) {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// The name passed in matches the property being set, for listeners that refresh one field.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Setting entity.Squad runs that entity's own setter, which links it to this squad from
        /// the child side.
        /// </summary>
        private void attach_SquadObjectives(SquadObjective entity) {
            this.SendPropertyChanging();
            entity.Squad = this;
        }
        
        /// <summary>
        /// Clearing the back-reference leaves the child with no parent squad.
        /// </summary>
        private void detach_SquadObjectives(SquadObjective entity) {
            this.SendPropertyChanging();
            entity.Squad = null;
        }
        
        private void attach_BowlerSquads(BowlerSquad entity) {
            this.SendPropertyChanging();
            entity.Squad = this;
        }
        
        private void detach_BowlerSquads(BowlerSquad entity) {
            this.SendPropertyChanging();
            entity.Squad = null;
        }
        
        private void attach_Games(Game entity) {
            this.SendPropertyChanging();
            entity.Squad = this;
        }
        
        private void detach_Games(Game entity) {
            this.SendPropertyChanging();
            entity.Squad = null;
        }
        
        /// <summary>
        /// The ProgressionRule.SquadFrom setter shown elsewhere copies this squad's SquadId into
        /// the rule's FromSquad.
        /// </summary>
        private void attach_RuleSources(ProgressionRule entity) {
            this.SendPropertyChanging();
            entity.SquadFrom = this;
        }
        
        /// <summary>
        /// The SquadFrom setter sets FromSquad to null when given null.
        /// </summary>
        private void detach_RuleSources(ProgressionRule entity) {
            this.SendPropertyChanging();
            entity.SquadFrom = null;
        }
        
        /// <summary>
        /// The SquadTo setter copies this squad's SquadId into the rule's ToSquad.
        /// </summary>
        private void attach_RuleTargets(ProgressionRule entity) {
            this.SendPropertyChanging();
            entity.SquadTo = this;
        }
        
        /// <summary>
        /// Since ToSquad is a non-nullable int, the SquadTo setter sets it to 0 when given null.
        /// </summary>
        private void detach_RuleTargets(ProgressionRule entity) {
            this.SendPropertyChanging();
            entity.SquadTo = null;
        }

        /// <summary>
        /// One shared instance for every PropertyChanging event, so raising the event creates no
        /// new arguments object.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
