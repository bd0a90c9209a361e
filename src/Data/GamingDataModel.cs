#pragma warning disable 1591

namespace Simpler.Tenpin.Sprint.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System;
	using System.ComponentModel;
	
	
	/// <summary>
	/// A bowler row with a database-generated key and four one-to-many child collections. Each
	/// collection is keyed on BowlerId and kept in step with the child's Bowler reference by the
	/// attach and detach callbacks at the end of the class.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class Bowler : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument object serves every PropertyChanging event of this class. Listeners
		/// learn only that something is about to change, never which property, and no allocation
		/// happens per setter call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BowlerId;
		
		private string _Firstname;
		
		private string _Surname;
		
		private System.Nullable<int> _EnteringAverage;
		
		private string _Membership;
		
		private string _Phone;
		
		private string _Email;
		
		private string _Bsb;
		
		private string _Account;
		
		private System.Nullable<int> _Gender;
		
		private System.Nullable<int> _Rank;
		
		private System.Nullable<bool> _IsSilver;
		
		/// <summary>
		/// These sets are created once in the constructor and are never replaced. The setters below
		/// refill them in place, so anything holding a set keeps seeing the live contents.
		/// </summary>
		private EntitySet<BowlerObjective> _BowlerObjectives;
		
		private EntitySet<BowlerSquad> _BowlerSquads;
		
		private EntitySet<Game> _Games;
		
		private EntitySet<AnalysisBowler> _AnalysisBowlers;
		
		public Bowler()
		{
			// Each set gets an add callback and a remove callback. Adding a child sets that
			// child's Bowler reference, and removing it clears the reference. Without them the
			// object graph and the child's BowlerId foreign key could disagree.
			this._BowlerObjectives = new EntitySet<BowlerObjective>(new Action<BowlerObjective>(this.attach_BowlerObjectives), new Action<BowlerObjective>(this.detach_BowlerObjectives));
			this._BowlerSquads = new EntitySet<BowlerSquad>(new Action<BowlerSquad>(this.attach_BowlerSquads), new Action<BowlerSquad>(this.detach_BowlerSquads));
			this._Games = new EntitySet<Game>(new Action<Game>(this.attach_Games), new Action<Game>(this.detach_Games));
			this._AnalysisBowlers = new EntitySet<AnalysisBowler>(new Action<AnalysisBowler>(this.attach_AnalysisBowlers), new Action<AnalysisBowler>(this.detach_AnalysisBowlers));
		}
		
		/// <summary>
		/// Identity primary key. The database assigns the value on insert, and AutoSync.OnInsert
		/// reads it back into this field after the insert, so a new Bowler reports 0 until then. A
		/// value set by the caller is not written as the insert's key.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BowlerId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int BowlerId
		{
			get
			{
				return this._BowlerId;
			}
			set
			{
				// Assigning an equal value returns at once and raises no events, so listeners and
				// change tracking see only real changes.
				if ((this._BowlerId != value))
				{
					// Changing must fire before the field is written. LINQ to SQL's change tracker
					// copies the entity's original values on this event, and firing it later would
					// lose the old value.
					this.SendPropertyChanging();
					this._BowlerId = value;
					this.SendPropertyChanged("BowlerId");
				}
			}
		}
		
		/// <summary>
		/// The column is NOT NULL and mapped with CanBeNull=false, but the setter makes no check of
		/// its own. A null is caught only when changes are submitted, not here. The same holds for
		/// Surname.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Firstname", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Firstname
		{
			get
			{
				return this._Firstname;
			}
			set
			{
				if ((this._Firstname != value))
				{
					this.SendPropertyChanging();
					this._Firstname = value;
					this.SendPropertyChanged("Firstname");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Surname", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Surname
		{
			get
			{
				return this._Surname;
			}
			set
			{
				if ((this._Surname != value))
				{
					this.SendPropertyChanging();
					this._Surname = value;
					this.SendPropertyChanged("Surname");
				}
			}
		}
		
		/// <summary>
		/// Nullable because the column allows NULL. The != test is lifted, so a move from null to 0
		/// or from 0 to null counts as a change and raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnteringAverage", DbType="Int")]
		public System.Nullable<int> EnteringAverage
		{
			get
			{
				return this._EnteringAverage;
			}
			set
			{
				if ((this._EnteringAverage != value))
				{
					this.SendPropertyChanging();
					this._EnteringAverage = value;
					this.SendPropertyChanged("EnteringAverage");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Membership", DbType="NVarChar(25)")]
		public string Membership
		{
			get
			{
				return this._Membership;
			}
			set
			{
				if ((this._Membership != value))
				{
					this.SendPropertyChanging();
					this._Membership = value;
					this.SendPropertyChanged("Membership");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Phone", DbType="NVarChar(100)")]
		public string Phone
		{
			get
			{
				return this._Phone;
			}
			set
			{
				if ((this._Phone != value))
				{
					this.SendPropertyChanging();
					this._Phone = value;
					this.SendPropertyChanged("Phone");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Email", DbType="NVarChar(100)")]
		public string Email
		{
			get
			{
				return this._Email;
			}
			set
			{
				if ((this._Email != value))
				{
					this.SendPropertyChanging();
					this._Email = value;
					this.SendPropertyChanged("Email");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Bsb", DbType="NVarChar(7)")]
		public string Bsb
		{
			get
			{
				return this._Bsb;
			}
			set
			{
				if ((this._Bsb != value))
				{
					this.SendPropertyChanging();
					this._Bsb = value;
					this.SendPropertyChanged("Bsb");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Account", DbType="NVarChar(10)")]
		public string Account
		{
			get
			{
				return this._Account;
			}
			set
			{
				if ((this._Account != value))
				{
					this.SendPropertyChanging();
					this._Account = value;
					this.SendPropertyChanged("Account");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Gender", DbType="int")]
		public System.Nullable<int> Gender
		{
			get
			{
				return this._Gender;
			}
			set
			{
				if ((this._Gender != value))
				{
					this.SendPropertyChanging();
					this._Gender = value;
					this.SendPropertyChanged("Gender");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Rank", DbType="int")]
		public System.Nullable<int> Rank
		{
			get
			{
				return this._Rank;
			}
			set
			{
				if ((this._Rank != value))
				{
					this.SendPropertyChanging();
					this._Rank = value;
					this.SendPropertyChanged("Rank");
				}
			}
		}
		
		/// <summary>
		/// Three states: null, false and true. A move between any two of them is a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsSilver", DbType="bit NULL")]
		public System.Nullable<bool> IsSilver
		{
			get
			{
				return this._IsSilver;
			}
			set
			{
				if ((this._IsSilver != value))
				{
					this.SendPropertyChanging();
					this._IsSilver = value;
					this.SendPropertyChanged("IsSilver");
				}
			}
		}
		
		/// <summary>
		/// One-to-many link: the set holds the rows whose BowlerId equals this bowler's BowlerId.
		/// The getter returns the same set object on every call.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Bowler_BowlerObjective", Storage="_BowlerObjectives", ThisKey="BowlerId", OtherKey="BowlerId")]
		public EntitySet<BowlerObjective> BowlerObjectives
		{
			get
			{
				return this._BowlerObjectives;
			}
			set
			{
				// Assign replaces the contents of the existing set with the given items instead of
				// swapping the set object. The attach and detach callbacks wired in the
				// constructor therefore still fire for the items added and removed.
				this._BowlerObjectives.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Bowler_BowlerSquad", Storage="_BowlerSquads", ThisKey="BowlerId", OtherKey="BowlerId")]
		public EntitySet<BowlerSquad> BowlerSquads
		{
			get
			{
				return this._BowlerSquads;
			}
			set
			{
				this._BowlerSquads.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Bowler_Game", Storage="_Games", ThisKey="BowlerId", OtherKey="BowlerId")]
		public EntitySet<Game> Games
		{
			get
			{
				return this._Games;
			}
			set
			{
				this._Games.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Bowler_AnalysisBowler", Storage="_AnalysisBowlers", ThisKey="BowlerId", OtherKey="BowlerId")]
		public EntitySet<AnalysisBowler> AnalysisBowlers
		{
			get
			{
				return this._AnalysisBowlers;
			}
			set
			{
				this._AnalysisBowlers.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before any field change, and also by the attach and detach callbacks when a child
		/// joins or leaves a collection. It is virtual so a subclass can extend or replace the
		/// notification.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the field has been written, with a fresh argument that carries the property
		/// name. The null check keeps an entity with no listeners down to a single comparison.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a BowlerObjective is added to BowlerObjectives. Setting entity.Bowler makes
		/// the child's setter drop it from any previous bowler's set and copy this BowlerId into
		/// its key. When that setter itself caused the add, its reference already equals this
		/// Bowler, so the nested assignment does nothing and the loop ends.
		/// </summary>
		private void attach_BowlerObjectives(BowlerObjective entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = this;
		}
		
		/// <summary>
		/// Runs when a BowlerObjective leaves the set. Assigning null through its Bowler property
		/// clears the reference and resets the child's BowlerId to 0.
		/// </summary>
		private void detach_BowlerObjectives(BowlerObjective entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = null;
		}
		
		/// <summary>
		/// Same pattern as attach_BowlerObjectives, for squad entries. The BowlerSquad.Bowler
		/// setter copies this BowlerId into the entry's key.
		/// </summary>
		private void attach_BowlerSquads(BowlerSquad entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = this;
		}
		
		private void detach_BowlerSquads(BowlerSquad entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = null;
		}
		
		/// <summary>
		/// Games joining this set are handed this Bowler through their own Bowler property.
		/// </summary>
		private void attach_Games(Game entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = this;
		}
		
		private void detach_Games(Game entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = null;
		}
		
		/// <summary>
		/// Analysis rows joining this set are handed this Bowler through their Bowler property, as
		/// the other callbacks do.
		/// </summary>
		private void attach_AnalysisBowlers(AnalysisBowler entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = this;
		}
		
		private void detach_AnalysisBowlers(AnalysisBowler entity)
		{
			this.SendPropertyChanging();
			entity.Bowler = null;
		}
	}
	
	/// <summary>
	/// A link row that pairs one squad with one objective. Its primary key is both id columns
	/// together, so a given pair appears at most once in the table. Each half holds an id field and
	/// an EntityRef, and the setters below keep the two consistent.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class SquadObjective : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SquadId;
		
		private int _ObjectiveId;
		
		private EntityRef<Objective> _Objective;
		
		private EntityRef<Squad> _Squad;
		
		public SquadObjective()
		{
			// A default EntityRef counts as neither loaded nor assigned. That keeps the raw id
			// setters usable until a reference is set or loaded.
			this._Objective = default(EntityRef<Objective>);
			this._Squad = default(EntityRef<Squad>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SquadId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int SquadId
		{
			get
			{
				return this._SquadId;
			}
			set
			{
				if ((this._SquadId != value))
				{
					// Once the Squad reference is loaded or assigned, the reference owns the id.
					// Changing SquadId alone would leave the two disagreeing, so the setter
					// throws, and the caller must assign Squad instead. On a fresh object the id
					// can still be set directly.
					if (this._Squad.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SquadId = value;
					this.SendPropertyChanged("SquadId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectiveId", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
					if (this._Objective.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ObjectiveId = value;
					this.SendPropertyChanged("ObjectiveId");
				}
			}
		}
		
		/// <summary>
		/// The foreign-key side of the Objective link. ThisKey ObjectiveId here is matched against
		/// the ObjectiveId of the Objective row.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_SquadObjective", Storage="_Objective", ThisKey="ObjectiveId", OtherKey="ObjectiveId", IsForeignKey=true)]
		public Objective Objective
		{
			get
			{
				return this._Objective.Entity;
			}
			set
			{
				Objective previousValue = this._Objective.Entity;
				// An assignment of the same object is skipped, except while the reference is still
				// unset. An unset reference runs the body even for null, which marks it as
				// assigned and so blocks later raw ObjectiveId changes.
				if (((previousValue != value) 
							|| (this._Objective.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old parent's collection is told. Any
						// callback from that collection then finds this side already detached.
						this._Objective.Entity = null;
						previousValue.SquadObjectives.Remove(this);
					}
					// The new reference is stored before Add, so a callback from the new parent's
					// collection finds the value already in place.
					this._Objective.Entity = value;
					if ((value != null))
					{
						value.SquadObjectives.Add(this);
						// Writes the key field directly, bypassing the ObjectiveId setter and its
						// guard. No ObjectiveId event is raised; only Objective is announced. For
						// example, assigning an Objective whose ObjectiveId is 7 leaves
						// ObjectiveId at 7.
						this._ObjectiveId = value.ObjectiveId;
					}
					else
					{
						// Clearing the reference resets the key to 0 rather than leaving the old
						// id in place.
						this._ObjectiveId = default(int);
					}
					this.SendPropertyChanged("Objective");
				}
			}
		}
		
		/// <summary>
		/// Mirror of Objective for the squad half. The same order applies: clear, remove from the
		/// old parent, store, add to the new parent, copy the key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Squad_SquadObjective", Storage="_Squad", ThisKey="SquadId", OtherKey="SquadId", IsForeignKey=true)]
		public Squad Squad
		{
			get
			{
				return this._Squad.Entity;
			}
			set
			{
				Squad previousValue = this._Squad.Entity;
				if (((previousValue != value) 
							|| (this._Squad.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Squad.Entity = null;
						previousValue.SquadObjectives.Remove(this);
					}
					this._Squad.Entity = value;
					if ((value != null))
					{
						value.SquadObjectives.Add(this);
						this._SquadId = value.SquadId;
					}
					else
					{
						this._SquadId = default(int);
					}
					this.SendPropertyChanged("Squad");
				}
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
	}
	
	/// <summary>
	/// A link row that pairs a bowler with an objective, keyed on both ids. Its Bowler half is the
	/// other end of Bowler.BowlerObjectives.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class BowlerObjective : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BowlerId;
		
		private int _ObjectiveId;
		
		private EntityRef<Bowler> _Bowler;
		
		private EntityRef<Objective> _Objective;
		
		public BowlerObjective()
		{
			this._Bowler = default(EntityRef<Bowler>);
			this._Objective = default(EntityRef<Objective>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BowlerId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int BowlerId
		{
			get
			{
				return this._BowlerId;
			}
			set
			{
				if ((this._BowlerId != value))
				{
					// Same guard as in SquadObjective: once Bowler is set or loaded, the link is
					// changed through Bowler, not through BowlerId.
					if (this._Bowler.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._BowlerId = value;
					this.SendPropertyChanged("BowlerId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectiveId", DbType="Int NOT NULL", IsPrimaryKey=true)]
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
					if (this._Objective.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ObjectiveId = value;
					this.SendPropertyChanged("ObjectiveId");
				}
			}
		}
		
		/// <summary>
		/// Trace of an assignment of bowler b. The setter stores b, then
		/// b.BowlerObjectives.Add(this) fires attach_BowlerObjectives, which assigns Bowler = b
		/// again. In that nested call previousValue equals b and the reference counts as assigned,
		/// so it does nothing. Control then returns here to copy b.BowlerId.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Bowler_BowlerObjective", Storage="_Bowler", ThisKey="BowlerId", OtherKey="BowlerId", IsForeignKey=true)]
		public Bowler Bowler
		{
			get
			{
				return this._Bowler.Entity;
			}
			set
			{
				Bowler previousValue = this._Bowler.Entity;
				if (((previousValue != value) 
							|| (this._Bowler.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Storing null before Remove matters here. The detach_BowlerObjectives
						// callback that Remove triggers assigns Bowler = null, meets a reference
						// that is already null and assigned, and does nothing.
						this._Bowler.Entity = null;
						previousValue.BowlerObjectives.Remove(this);
					}
					this._Bowler.Entity = value;
					if ((value != null))
					{
						value.BowlerObjectives.Add(this);
						this._BowlerId = value.BowlerId;
					}
					else
					{
						this._BowlerId = default(int);
					}
					this.SendPropertyChanged("Bowler");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_BowlerObjective", Storage="_Objective", ThisKey="ObjectiveId", OtherKey="ObjectiveId", IsForeignKey=true)]
		public Objective Objective
		{
			get
			{
				return this._Objective.Entity;
			}
			set
			{
				Objective previousValue = this._Objective.Entity;
				if (((previousValue != value) 
							|| (this._Objective.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Objective.Entity = null;
						previousValue.BowlerObjectives.Remove(this);
					}
					this._Objective.Entity = value;
					if ((value != null))
					{
						value.BowlerObjectives.Add(this);
						this._ObjectiveId = value.ObjectiveId;
					}
					else
					{
						this._ObjectiveId = default(int);
					}
					this.SendPropertyChanged("Objective");
				}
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
	}
	
	/// <summary>
	/// One bowler's entry in one squad, keyed on BowlerId plus SquadId. It holds per-entry numbers
	/// and the games played under this entry.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class BowlerSquad : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BowlerId;
		
		private int _SquadId;
		
		private System.Nullable<int> _CarryinScratch;
		
		private System.Nullable<int> _CarryinHandicap;
		
		private System.Nullable<int> _CarryinGames;
		
		/// <summary>
		/// The only non-nullable number among these columns. A new entry holds 0 until it is set,
		/// and that 0 is what gets inserted.
		/// </summary>
		private int _Average;
		
		private System.Nullable<int> _DrawPosition;
		
		private System.Nullable<int> _BonusPerGame;
		
		private System.Nullable<int> _BowlerCode;
		
		private EntitySet<Game> _Games;
		
		private EntityRef<Bowler> _Bowler;
		
		private EntityRef<Squad> _Squad;
		
		public BowlerSquad()
		{
			// The games in this set share both key columns with this entry. The attach callback
			// sets each game's BowlerSquad reference to this entry.
			this._Games = new EntitySet<Game>(new Action<Game>(this.attach_Games), new Action<Game>(this.detach_Games));
			this._Bowler = default(EntityRef<Bowler>);
			this._Squad = default(EntityRef<Squad>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BowlerId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int BowlerId
		{
			get
			{
				return this._BowlerId;
			}
			set
			{
				if ((this._BowlerId != value))
				{
					// Same guard as the other link keys: once Bowler is set or loaded, change the
					// bowler through the Bowler property.
					if (this._Bowler.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._BowlerId = value;
					this.SendPropertyChanged("BowlerId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SquadId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int SquadId
		{
			get
			{
				return this._SquadId;
			}
			set
			{
				if ((this._SquadId != value))
				{
					if (this._Squad.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SquadId = value;
					this.SendPropertyChanged("SquadId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarryinScratch", DbType="Int")]
		public System.Nullable<int> CarryinScratch
		{
			get
			{
				return this._CarryinScratch;
			}
			set
			{
				if ((this._CarryinScratch != value))
				{
					this.SendPropertyChanging();
					this._CarryinScratch = value;
					this.SendPropertyChanged("CarryinScratch");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarryinHandicap", DbType="Int")]
		public System.Nullable<int> CarryinHandicap
		{
			get
			{
				return this._CarryinHandicap;
			}
			set
			{
				if ((this._CarryinHandicap != value))
				{
					this.SendPropertyChanging();
					this._CarryinHandicap = value;
					this.SendPropertyChanged("CarryinHandicap");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarryinGames", DbType="Int")]
		public System.Nullable<int> CarryinGames
		{
			get
			{
				return this._CarryinGames;
			}
			set
			{
				if ((this._CarryinGames != value))
				{
					this.SendPropertyChanging();
					this._CarryinGames = value;
					this.SendPropertyChanged("CarryinGames");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Average", DbType="Int NOT NULL")]
		public int Average
		{
			get
			{
				return this._Average;
			}
			set
			{
				if ((this._Average != value))
				{
					this.SendPropertyChanging();
					this._Average = value;
					this.SendPropertyChanged("Average");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DrawPosition", DbType="int")]
		public System.Nullable<int> DrawPosition
		{
			get
			{
				return this._DrawPosition;
			}
			set
			{
				if ((this._DrawPosition != value))
				{
					this.SendPropertyChanging();
					this._DrawPosition = value;
					this.SendPropertyChanged("DrawPosition");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BonusPerGame", DbType="int NULL")]
		public System.Nullable<int> BonusPerGame
		{
			get
			{
				return this._BonusPerGame;
			}
			set
			{
				if ((this._BonusPerGame != value))
				{
					this.SendPropertyChanging();
					this._BonusPerGame = value;
					this.SendPropertyChanged("BonusPerGame");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BowlerCode", DbType="Int")]
		public System.Nullable<int> BowlerCode
		{
			get
			{
				return this._BowlerCode;
			}
			set
			{
				if ((this._BowlerCode != value))
				{
					this.SendPropertyChanging();
					this._BowlerCode = value;
					this.SendPropertyChanged("BowlerCode");
				}
			}
		}
		
		/// <summary>
		/// Composite association: a Game belongs here only when both its BowlerId and its SquadId
		/// match this entry's. The two column lists pair up by position.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BowlerSquad_Game", Storage="_Games", ThisKey="BowlerId,SquadId", OtherKey="BowlerId,SquadId")]
		public EntitySet<Game> Games
		{
			get
			{
				return this._Games;
			}
			set
			{
				this._Games.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Bowler_BowlerSquad", Storage="_Bowler", ThisKey="BowlerId", OtherKey="BowlerId", IsForeignKey=true)]
		public Bowler Bowler
		{
			get
			{
				return this._Bowler.Entity;
			}
			set
			{
				Bowler previousValue = this._Bowler.Entity;
				if (((previousValue != value) 
							|| (this._Bowler.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Bowler.Entity = null;
						// As in BowlerObjective.Bowler, the reference is cleared before Remove.
						// The detach_BowlerSquads callback, which assigns null back through this
						// setter, then has nothing to do.
						previousValue.BowlerSquads.Remove(this);
					}
					this._Bowler.Entity = value;
					if ((value != null))
					{
						value.BowlerSquads.Add(this);
						// Copies the parent's current key. For a Bowler that has not been inserted
						// yet, this copies 0, because its identity value arrives only after the
						// insert.
						this._BowlerId = value.BowlerId;
					}
					else
					{
						this._BowlerId = default(int);
					}
					this.SendPropertyChanged("Bowler");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Squad_BowlerSquad", Storage="_Squad", ThisKey="SquadId", OtherKey="SquadId", IsForeignKey=true)]
		public Squad Squad
		{
			get
			{
				return this._Squad.Entity;
			}
			set
			{
				Squad previousValue = this._Squad.Entity;
				if (((previousValue != value) 
							|| (this._Squad.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Squad.Entity = null;
						previousValue.BowlerSquads.Remove(this);
					}
					this._Squad.Entity = value;
					if ((value != null))
					{
						value.BowlerSquads.Add(this);
						// Copies the squad's key into this entry's half of the composite primary
						// key.
						this._SquadId = value.SquadId;
					}
					else
					{
						this._SquadId = default(int);
					}
					this.SendPropertyChanged("Squad");
				}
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
		
		/// <summary>
		/// Called when a Game joins Games. It sets the game's BowlerSquad reference to this entry.
		/// </summary>
		private void attach_Games(Game entity)
		{
			this.SendPropertyChanging();
			entity.BowlerSquad = this;
		}
		
		private void detach_Games(Game entity)
		{
			this.SendPropertyChanging();
			entity.BowlerSquad = null;
		}
	}
	
	/// <summary>
	/// An event settings row keyed on a Guid, with no associations. The key is not
	/// database-generated, so the caller must supply it before insert.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class Configuration : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _EventGuid;
		
		private string _Title;
		
		private System.DateTime _StartDate;
		
		private string _Venue;
		
		private string _Slug;
		
		private System.Nullable<System.Guid> _ParentEventGuid;
		
		private System.Nullable<int> _MatchDrawBonus;

        private System.Nullable<int> _MatchWinBonus;

        /// <summary>
        /// There are no child collections or references to prepare, so every field keeps its type's
        /// default.
        /// </summary>
        public Configuration()
		{
		}
		
		/// <summary>
		/// The caller-chosen primary key. Guid != compares by value, so re-assigning an equal Guid
		/// raises nothing.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EventGuid", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid EventGuid
		{
			get
			{
				return this._EventGuid;
			}
			set
			{
				if ((this._EventGuid != value))
				{
					this.SendPropertyChanging();
					this._EventGuid = value;
					this.SendPropertyChanged("EventGuid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartDate", DbType="DateTime")]
		public System.DateTime StartDate
		{
			get
			{
				return this._StartDate;
			}
			set
			{
				if ((this._StartDate != value))
				{
					this.SendPropertyChanging();
					this._StartDate = value;
					this.SendPropertyChanged("StartDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Venue", DbType="NVarChar(100)")]
		public string Venue
		{
			get
			{
				return this._Venue;
			}
			set
			{
				if ((this._Venue != value))
				{
					this.SendPropertyChanging();
					this._Venue = value;
					this.SendPropertyChanged("Venue");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Slug", DbType="NVarChar(25)")]
		public string Slug
		{
			get
			{
				return this._Slug;
			}
			set
			{
				if ((this._Slug != value))
				{
					this.SendPropertyChanging();
					this._Slug = value;
					this.SendPropertyChanged("Slug");
				}
			}
		}
		
		/// <summary>
		/// A nullable Guid with a lifted comparison, so a move from null to a value counts as a
		/// change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentEventGuid", DbType="uniqueidentifier")]
		public System.Nullable<System.Guid> ParentEventGuid
		{
			get
			{
				return this._ParentEventGuid;
			}
			set
			{
				if ((this._ParentEventGuid != value))
				{
					this.SendPropertyChanging();
					this._ParentEventGuid = value;
					this.SendPropertyChanged("ParentEventGuid");
				}
			}
		}
		
		/// <summary>
		/// The two bonus columns are nullable ints with the same compare-then-notify setter as
		/// every other column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MatchDrawBonus", DbType="int")]
		public System.Nullable<int> MatchDrawBonus
		{
			get
			{
				return this._MatchDrawBonus;
			}
			set
			{
				if ((this._MatchDrawBonus != value))
				{
					this.SendPropertyChanging();
					this._MatchDrawBonus = value;
					this.SendPropertyChanged("MatchDrawBonus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MatchWinBonus", DbType="int")]
		public System.Nullable<int> MatchWinBonus
		{
			get
			{
				return this._MatchWinBonus;
			}
			set
			{
				if ((this._MatchWinBonus != value))
				{
					this.SendPropertyChanging();
					this._MatchWinBonus = value;
					this.SendPropertyChanged("MatchWinBonus");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Shares the class's single empty-name argument, so listeners learn only that some
		/// property of this row is about to change.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Carries the exact property name, as passed by each setter, so data-binding listeners can
		/// refresh only that value.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
