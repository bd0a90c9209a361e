/*
 * Maps a database table of rounds, each keyed by a database-assigned RoundId, and holds the
 * round's EventRoundObjective and Squad children as sets. Each column setter acts only when the
 * value really differs: it raises PropertyChanging before the write and PropertyChanged after it,
 * so a tracking DataContext can record the old state before it is lost. Adding a child to either
 * set, or removing one, runs the matching attach or detach callback. That callback points the
 * child's EventRound at this round or clears it, keeping both sides of each link in step.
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
	public class EventRound : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance serves every changing notice. The empty name says only that the
		/// entity is about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _RoundId;
		
		private string _Title;
		
		private int _Sequence;

		private EntitySet<EventRoundObjective> _EventRoundObjectives;
		
		private EntitySet<Squad> _Squads;

		public EventRound()
		{
			// The callbacks passed here run on each Add and Remove, so the child's back reference
			// is fixed from this side as well as from the child's own setter.
			this._EventRoundObjectives = new EntitySet<EventRoundObjective>(new Action<EventRoundObjective>(this.attach_EventRoundObjectives), new Action<EventRoundObjective>(this.detach_EventRoundObjectives));
			this._Squads = new EntitySet<Squad>(new Action<Squad>(this.attach_Squads), new Action<Squad>(this.detach_Squads));
		}

		
		/// <summary>
		/// The database fills this identity value on insert, and AutoSync copies it back
		/// afterwards, so a new unsaved round reads 0 here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoundId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._RoundId = value;
					this.SendPropertyChanged("RoundId");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sequence", DbType="Int NOT NULL")]
		public int Sequence
		{
			get
			{
				return this._Sequence;
			}
			set
			{
				if ((this._Sequence != value))
				{
					this.SendPropertyChanging();
					this._Sequence = value;
					this.SendPropertyChanged("Sequence");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventRound_EventRoundObjective", Storage="_EventRoundObjectives", ThisKey="RoundId", OtherKey="RoundId")]
		public EntitySet<EventRoundObjective> EventRoundObjectives
		{
			get
			{
				return this._EventRoundObjectives;
			}
			set
			{
				// Assign loads the given items into the existing set rather than swapping the set
				// object, so the callbacks wired in the constructor stay in force.
				this._EventRoundObjectives.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EventRound_Squad", Storage="_Squads", ThisKey="RoundId", OtherKey="RoundId")]
		public EntitySet<Squad> Squads
		{
			get
			{
				return this._Squads;
			}
			set
			{
				this._Squads.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Sent with no property name before any write. When an entity implements
		/// INotifyPropertyChanging, LINQ to SQL's change tracker uses this notice to copy the
		/// original values before they are overwritten.
		/// </summary>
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
		
		private void attach_EventRoundObjectives(EventRoundObjective entity)
		{
			// The round raises its own changing notice first, so the tracker sees the parent as
			// touched. Setting the child's EventRound then makes it copy this RoundId into its
			// key.
			this.SendPropertyChanging();
			entity.EventRound = this;
		}
		
		private void detach_EventRoundObjectives(EventRoundObjective entity)
		{
			this.SendPropertyChanging();
			// Clearing the back reference also resets the child's RoundId to 0.
			entity.EventRound = null;
		}
		
		private void attach_Squads(Squad entity)
		{
			this.SendPropertyChanging();
			entity.EventRound = this;
		}
		
		private void detach_Squads(Squad entity)
		{
			this.SendPropertyChanging();
			entity.EventRound = null;
		}
	}
}
#pragma warning restore 1591
