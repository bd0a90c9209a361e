/*
 * Maps the link table that pairs one round with one objective, keyed on RoundId and ObjectiveId
 * together. Each side has a raw key property and a reference property. The reference setters keep
 * the key, this object's reference and the other side's EventRoundObjectives set in agreement. The
 * key setters refuse to change once the matching reference is loaded or assigned.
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
	public class EventRoundObjective : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _RoundId;
		
		private int _ObjectiveId;

		private EntityRef<EventRound> _EventRound;
		
		private EntityRef<Objective> _Objective;

		public EventRoundObjective()
		{
			// Both references start empty and unloaded, so the first assignment to either
			// reference property goes through even when the value is null.
			this._EventRound = default(EntityRef<EventRound>);
			this._Objective = default(EntityRef<Objective>);
		}

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoundId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int RoundId
		{
			get
			{
				return this._RoundId;
			}
			set
			{
				if ((this._RoundId != value))
				{
					// Once the EventRound reference is loaded or assigned, the key can only change
					// through that reference. Changing the number alone would let key and
					// reference disagree, so LINQ to SQL's exception is thrown instead.
					if (this._EventRound.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RoundId = value;
					this.SendPropertyChanged("RoundId");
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventRound_EventRoundObjective", Storage="_EventRound", ThisKey="RoundId", OtherKey="RoundId", IsForeignKey=true)]
		public EventRound EventRound
		{
			get
			{
				return this._EventRound.Entity;
			}
			set
			{
				EventRound previousValue = this._EventRound.Entity;
				// Runs when the round differs, or when the reference was never loaded or assigned,
				// so setting the same value or null on a fresh link still marks it as assigned.
				if (((previousValue != value) 
							|| (this._EventRound.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old round's set is touched. Remove
						// calls the round's detach callback, which sets this property to null
						// again. With the reference already null and assigned, that nested call
						// stops at the check above instead of recursing.
						this._EventRound.Entity = null;
						previousValue.EventRoundObjectives.Remove(this);
					}
					this._EventRound.Entity = value;
					if ((value != null))
					{
						// Add runs the round's attach callback, which assigns this property again;
						// the reference already holds value, so that nested call does nothing. The
						// key is then copied: a round with RoundId 7 sets RoundId here to 7.
						value.EventRoundObjectives.Add(this);
						this._RoundId = value.RoundId;
					}
					else
					{
						// Unlinking leaves the key at 0, the same value an unsaved identity row
						// reads.
						this._RoundId = default(int);
					}
					this.SendPropertyChanged("EventRound");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_EventRoundObjective", Storage="_Objective", ThisKey="ObjectiveId", OtherKey="ObjectiveId", IsForeignKey=true)]
		public Objective Objective
		{
			get
			{
				return this._Objective.Entity;
			}
			set
			{
				Objective previousValue = this._Objective.Entity;
				// Same steps as the EventRound setter, applied to the objective's
				// EventRoundObjectives set and to ObjectiveId.
				if (((previousValue != value) 
							|| (this._Objective.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Objective.Entity = null;
						previousValue.EventRoundObjectives.Remove(this);
					}
					this._Objective.Entity = value;
					if ((value != null))
					{
						value.EventRoundObjectives.Add(this);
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
}
#pragma warning restore 1591
