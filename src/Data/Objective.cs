/*
 * Maps a table of objectives, each keyed by a database-assigned ObjectiveId. An objective carries
 * a title, a handicap switch with percent and threshold, a gender-split switch, an appearance
 * count, a match-play flag and an optional points-based flag. It is the parent of four child sets:
 * SquadObjective, BowlerObjective, EventRoundObjective and ProgressionRule rows. Each set is built
 * in the constructor with attach and detach callbacks that set or clear the child's Objective
 * reference. Scalar setters send before and after notices on each real change so a DataContext can
 * track the entity.
 */
#pragma warning disable 1591

namespace Simpler.Tenpin.Sprint.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class Objective : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ObjectiveId;
		
		private string _Title;
		
		private bool _IsHandicap;
		
		private int _HcpPercent;
		
		private int _HcpThreshold;
		
		private bool _IsGenderSplit;
		
		private int _AppearanceCount;
		
		private bool _IsMatchplay;
		
		private System.Nullable<bool> _IsPointsBased;

		private EntitySet<SquadObjective> _SquadObjectives;
		
		private EntitySet<BowlerObjective> _BowlerObjectives;
		
		private EntitySet<EventRoundObjective> _EventRoundObjectives;
		
		private EntitySet<ProgressionRule> _ProgressionRules;

		public Objective()
		{
			// The sets must exist from the start. The association getters return these fields
			// directly, and child reference setters such as EventRoundObjective.Objective call Add
			// on them.
			this._SquadObjectives = new EntitySet<SquadObjective>(new Action<SquadObjective>(this.attach_SquadObjectives), new Action<SquadObjective>(this.detach_SquadObjectives));
			this._BowlerObjectives = new EntitySet<BowlerObjective>(new Action<BowlerObjective>(this.attach_BowlerObjectives), new Action<BowlerObjective>(this.detach_BowlerObjectives));
			this._EventRoundObjectives = new EntitySet<EventRoundObjective>(new Action<EventRoundObjective>(this.attach_EventRoundObjectives), new Action<EventRoundObjective>(this.detach_EventRoundObjectives));
			this._ProgressionRules = new EntitySet<ProgressionRule>(new Action<ProgressionRule>(this.attach_ProgressionRules), new Action<ProgressionRule>(this.detach_ProgressionRules));
		}

		
		/// <summary>
		/// Identity column: the database picks the value and AutoSync reads it back after insert. A
		/// child linked before saving copies whatever value this holds at link time.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectiveId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ObjectiveId
		{
			get
			{
				return this._ObjectiveId;
			}
			set
			{
				if ((this._ObjectiveId != value))
				{
					this.SendPropertyChanging();
					this._ObjectiveId = value;
					this.SendPropertyChanged("ObjectiveId");
				}
			}
		}
		
		/// <summary>
		/// Unlike the round's title, this column has neither NOT NULL nor CanBeNull=false, so a
		/// null title maps straight through.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="NVarChar(100)")]
		public string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				if ((this._Title != value))
				{
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsHandicap", DbType="Bit NOT NULL")]
		public bool IsHandicap
		{
			get
			{
				return this._IsHandicap;
			}
			set
			{
				if ((this._IsHandicap != value))
				{
					this.SendPropertyChanging();
					this._IsHandicap = value;
					this.SendPropertyChanged("IsHandicap");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HcpPercent", DbType="Int NOT NULL")]
		public int HcpPercent
		{
			get
			{
				return this._HcpPercent;
			}
			set
			{
				if ((this._HcpPercent != value))
				{
					this.SendPropertyChanging();
					this._HcpPercent = value;
					this.SendPropertyChanged("HcpPercent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HcpThreshold", DbType="Int NOT NULL")]
		public int HcpThreshold
		{
			get
			{
				return this._HcpThreshold;
			}
			set
			{
				if ((this._HcpThreshold != value))
				{
					this.SendPropertyChanging();
					this._HcpThreshold = value;
					this.SendPropertyChanged("HcpThreshold");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsGenderSplit", DbType="Bit NOT NULL")]
		public bool IsGenderSplit
		{
			get
			{
				return this._IsGenderSplit;
			}
			set
			{
				if ((this._IsGenderSplit != value))
				{
					this.SendPropertyChanging();
					this._IsGenderSplit = value;
					this.SendPropertyChanged("IsGenderSplit");
				}
			}
		}
		
		/// <summary>
		/// Only the storage field is given, so the column name comes from the property name and no
		/// database type is stated.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AppearanceCount")]
		public int AppearanceCount
		{
			get
			{
				return this._AppearanceCount;
			}
			set
			{
				if ((this._AppearanceCount != value))
				{
					this.SendPropertyChanging();
					this._AppearanceCount = value;
					this.SendPropertyChanged("AppearanceCount");
				}
			}
		}
		
		/// <summary>
		/// The property is spelled IsMatchplay but the column is IsMatchPlay, and the Name setting
		/// maps one to the other.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="IsMatchPlay", Storage="_IsMatchplay", DbType="bit")]
		public bool IsMatchplay
		{
			get
			{
				return this._IsMatchplay;
			}
			set
			{
				if ((this._IsMatchplay != value))
				{
					this.SendPropertyChanging();
					this._IsMatchplay = value;
					this.SendPropertyChanged("IsMatchplay");
				}
			}
		}
		
		/// <summary>
		/// The only nullable flag here, it has three states: true, false and unset. Its setter's
		/// lifted comparison treats null to false as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsPointsBased", DbType="bit")]
		public System.Nullable<bool> IsPointsBased
		{
			get
			{
				return this._IsPointsBased;
			}
			set
			{
				if ((this._IsPointsBased != value))
				{
					this.SendPropertyChanging();
					this._IsPointsBased = value;
					this.SendPropertyChanged("IsPointsBased");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_SquadObjective", Storage="_SquadObjectives", ThisKey="ObjectiveId", OtherKey="ObjectiveId")]
		public EntitySet<SquadObjective> SquadObjectives
		{
			get
			{
				return this._SquadObjectives;
			}
			set
			{
				this._SquadObjectives.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_BowlerObjective", Storage="_BowlerObjectives", ThisKey="ObjectiveId", OtherKey="ObjectiveId")]
		public EntitySet<BowlerObjective> BowlerObjectives
		{
			get
			{
				return this._BowlerObjectives;
			}
			set
			{
				this._BowlerObjectives.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_EventRoundObjective", Storage="_EventRoundObjectives", ThisKey="ObjectiveId", OtherKey="ObjectiveId")]
		public EntitySet<EventRoundObjective> EventRoundObjectives
		{
			get
			{
				return this._EventRoundObjectives;
			}
			set
			{
				this._EventRoundObjectives.Assign(value);
			}
		}
		
		/// <summary>
		/// ThisKey is ObjectiveId but OtherKey is FromObjective. The rules in this set are those
		/// whose FromObjective equals this ObjectiveId; rules tied to this objective through any
		/// other column do not appear here.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_ProgressionRule", Storage="_ProgressionRules", ThisKey="ObjectiveId", OtherKey="FromObjective")]
		public EntitySet<ProgressionRule> ProgressionRules
		{
			get
			{
				return this._ProgressionRules;
			}
			set
			{
				this._ProgressionRules.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_SquadObjectives(SquadObjective entity)
		{
			// Each attach callback raises the objective's own changing notice before pointing the
			// child at it. For an EventRoundObjective, that setter also copies this ObjectiveId
			// into the child's key.
			this.SendPropertyChanging();
			entity.Objective = this;
		}
		
		private void detach_SquadObjectives(SquadObjective entity)
		{
			this.SendPropertyChanging();
			// Detach clears the child's Objective reference; for an EventRoundObjective this also
			// resets its ObjectiveId to 0.
			entity.Objective = null;
		}
		
		private void attach_BowlerObjectives(BowlerObjective entity)
		{
			this.SendPropertyChanging();
			entity.Objective = this;
		}
		
		private void detach_BowlerObjectives(BowlerObjective entity)
		{
			this.SendPropertyChanging();
			entity.Objective = null;
		}
		
		private void attach_EventRoundObjectives(EventRoundObjective entity)
		{
			this.SendPropertyChanging();
			entity.Objective = this;
		}
		
		private void detach_EventRoundObjectives(EventRoundObjective entity)
		{
			this.SendPropertyChanging();
			entity.Objective = null;
		}
		
		private void attach_ProgressionRules(ProgressionRule entity)
		{
			this.SendPropertyChanging();
			// ProgressionRule's reference is named Objective even though it is keyed through
			// FromObjective, so attaching still goes through that one property.
			entity.Objective = this;
		}
		
		private void detach_ProgressionRules(ProgressionRule entity)
		{
			this.SendPropertyChanging();
			// Removing a rule from ProgressionRules clears its Objective reference, the same way
			// as for the other three sets.
			entity.Objective = null;
		}
	}
}
#pragma warning restore 1591
