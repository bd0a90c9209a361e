/*
 * Maps a table of single game results, each row keyed on BowlerId, SquadId and GameNumber
 * together, with nullable score, bonus, lane and points values. A row hangs off three parents: a
 * Bowler, a Squad and the BowlerSquad pair. The key columns are shared between them: BowlerId
 * serves both the Bowler and BowlerSquad links, and SquadId serves both the Squad and BowlerSquad
 * links. Reference setters copy the parent's key values into these fields and keep that parent's
 * Games set in step. The key setters refuse changes once a reference covering that column is
 * loaded or assigned.
 */
#pragma warning disable 1591

namespace Simpler.Tenpin.Sprint.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class Game : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BowlerId;
		
		private int _SquadId;
		
		private int _GameNumber;
		
		private System.Nullable<int> _ScratchScore;
		
		private System.Nullable<int> _Bonus;
		
		private System.Nullable<int> _Lane;
		
		private System.Nullable<double> _Points;

		private EntityRef<Bowler> _Bowler;
		
		private EntityRef<Squad> _Squad;
		
		private EntityRef<BowlerSquad> _BowlerSquad;

		public Game()
		{
			this._Bowler = default(EntityRef<Bowler>);
			this._Squad = default(EntityRef<Squad>);
			this._BowlerSquad = default(EntityRef<BowlerSquad>);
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
					// BowlerId belongs to two associations, so a loaded or assigned Bowler or
					// BowlerSquad reference blocks a direct change. Without this check the number
					// could stop matching the parent it came from.
					if ((this._Bowler.HasLoadedOrAssignedValue || this._BowlerSquad.HasLoadedOrAssignedValue))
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
					// Same rule for SquadId, guarded by the Squad and BowlerSquad references.
					if ((this._Squad.HasLoadedOrAssignedValue || this._BowlerSquad.HasLoadedOrAssignedValue))
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SquadId = value;
					this.SendPropertyChanged("SquadId");
				}
			}
		}
		
		/// <summary>
		/// GameNumber completes the key with no parent reference behind it, so it is the only key
		/// setter without a guard.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GameNumber", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int GameNumber
		{
			get
			{
				return this._GameNumber;
			}
			set
			{
				if ((this._GameNumber != value))
				{
					this.SendPropertyChanging();
					this._GameNumber = value;
					this.SendPropertyChanged("GameNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScratchScore", DbType="Int")]
		public System.Nullable<int> ScratchScore
		{
			get
			{
				return this._ScratchScore;
			}
			set
			{
				// Lifted comparison on Nullable<int>: null to 0 counts as a change and raises both
				// notices, while null to null does not.
				if ((this._ScratchScore != value))
				{
					this.SendPropertyChanging();
					this._ScratchScore = value;
					this.SendPropertyChanged("ScratchScore");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Bonus", DbType="Int")]
		public System.Nullable<int> Bonus
		{
			get
			{
				return this._Bonus;
			}
			set
			{
				if ((this._Bonus != value))
				{
					this.SendPropertyChanging();
					this._Bonus = value;
					this.SendPropertyChanged("Bonus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Lane", DbType="int")]
		public System.Nullable<int> Lane
		{
			get
			{
				return this._Lane;
			}
			set
			{
				if ((this._Lane != value))
				{
					this.SendPropertyChanging();
					this._Lane = value;
					this.SendPropertyChanged("Lane");
				}
			}
		}
		
		/// <summary>
		/// The property is Points, but the database column is PointsScored with a numeric type,
		/// read into a nullable double.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="PointsScored", Storage="_Points", DbType="numeric")]
		public System.Nullable<double> Points
		{
			get
			{
				return this._Points;
			}
			set
			{
				if ((this._Points != value))
				{
					this.SendPropertyChanging();
					this._Points = value;
					this.SendPropertyChanged("Points");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Bowler_Game", Storage="_Bowler", ThisKey="BowlerId", OtherKey="BowlerId", IsForeignKey=true)]
		public Bowler Bowler
		{
			get
			{
				return this._Bowler.Entity;
			}
			set
			{
				Bowler previousValue = this._Bowler.Entity;
				// Uses the same order as the other reference setters. It clears the reference
				// before removing this row from the old parent's Games, so any nested call back
				// into this setter finds nothing left to undo. It then sets the new reference,
				// adds the row to that parent's Games and copies the parent's key.
				if (((previousValue != value) 
							|| (this._Bowler.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Bowler.Entity = null;
						previousValue.Games.Remove(this);
					}
					this._Bowler.Entity = value;
					if ((value != null))
					{
						value.Games.Add(this);
						// Only BowlerId is copied here: a Bowler with BowlerId 12 sets this row's
						// BowlerId to 12, and SquadId keeps its current value.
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Squad_Game", Storage="_Squad", ThisKey="SquadId", OtherKey="SquadId", IsForeignKey=true)]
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
						previousValue.Games.Remove(this);
					}
					this._Squad.Entity = value;
					if ((value != null))
					{
						value.Games.Add(this);
						// Only SquadId is copied, taken from the linked squad, and BowlerId is
						// left as it is.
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BowlerSquad_Game", Storage="_BowlerSquad", ThisKey="BowlerId,SquadId", OtherKey="BowlerId,SquadId", IsForeignKey=true)]
		public BowlerSquad BowlerSquad
		{
			get
			{
				return this._BowlerSquad.Entity;
			}
			set
			{
				BowlerSquad previousValue = this._BowlerSquad.Entity;
				// The pair parent carries both halves of the key, so one assignment moves the row
				// between BowlerSquad Games sets and rewrites two key fields.
				if (((previousValue != value) 
							|| (this._BowlerSquad.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._BowlerSquad.Entity = null;
						previousValue.Games.Remove(this);
					}
					this._BowlerSquad.Entity = value;
					if ((value != null))
					{
						value.Games.Add(this);
						// Both key fields come from the pair: a BowlerSquad with BowlerId 12 and
						// SquadId 3 gives this row 12 and 3.
						this._BowlerId = value.BowlerId;
						this._SquadId = value.SquadId;
					}
					else
					{
						// Unlinking the pair resets both key fields to 0, while GameNumber keeps
						// its value.
						this._BowlerId = default(int);
						this._SquadId = default(int);
					}
					this.SendPropertyChanged("BowlerSquad");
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
		
		/// <summary>
		/// A new event args object is built per call because, unlike the changing notice, it
		/// carries the property name.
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
