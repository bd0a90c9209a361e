/*
 * LINQ to SQL entity for one lane draw row: a round number, a left lane, two team numbers and a
 * gender value, keyed by a database-generated identity. Each column setter does nothing when the
 * value is unchanged. On a real change it raises PropertyChanging before writing and
 * PropertyChanged after, so change tracking can capture the old value. The LaneDrawMeta
 * association keeps the LaneDrawId foreign key and the parent's LaneDrawDetails collection in step
 * with the referenced parent.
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
	public class LaneDrawDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, so changing notifications signal only
		/// that some value is about to change, without naming which one.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _LaneDrawId;
		
		private int _RoundNumber;
		
		private int _LeftLane;
		
		private int _LeftTeam;
		
		private int _RightTeam;
		
		private int _Gender;

		private int _LaneDrawDetailId;

		/// <summary>
		/// Holds the parent LaneDrawMeta; the default value means no parent has been loaded or
		/// assigned yet.
		/// </summary>
		private EntityRef<LaneDrawMeta> _LaneDrawMeta;

		public LaneDrawDetail()
		{
			this._LaneDrawMeta = default(EntityRef<LaneDrawMeta>);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LaneDrawId", DbType="int not null")]
		public int LaneDrawId
		{
			get
			{
				return this._LaneDrawId;
			}
			set
			{
				if ((this._LaneDrawId != value))
				{
					// Once the parent reference is loaded or assigned, changing the raw key would
					// make key and reference disagree, so the setter throws; assign LaneDrawMeta
					// instead.
					if (this._LaneDrawMeta.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._LaneDrawId = value;
					this.SendPropertyChanged("LaneDrawId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RoundNumber", DbType="int not null")]
		public int RoundNumber 
		{
			get 
			{ 
				return this._RoundNumber; 
			}
			set 
			{
				if ((this._RoundNumber != value))
				{
					this.SendPropertyChanging();
					this._RoundNumber = value;
					this.SendPropertyChanged("RoundNumber");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LeftLane", DbType="int not null")]
		public int LeftLane
		{
			get 
			{ 
				return this._LeftLane; 
			}
			set 
			{
				if ((this._LeftLane != value))
				{
					this.SendPropertyChanging();
					this._LeftLane = value;
					this.SendPropertyChanged("LeftLane");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LeftTeam", DbType="int not null")]
		public int LeftTeam 
		{
			get 
			{ 
				return this._LeftTeam; 
			}
			set 
			{
				if ((this._LeftTeam != value))
				{
					this.SendPropertyChanging();
					this._LeftTeam = value;
					this.SendPropertyChanged("LeftTeam");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RightTeam", DbType="int not null")]
		public int RightTeam
		{
			get
			{
				return this._RightTeam;
			}
			set
			{
				if ((this._RightTeam != value))
				{
					this.SendPropertyChanging();
					this._RightTeam = value;
					this.SendPropertyChanged("RightTeam");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Gender", DbType="int not null")]
		public int Gender 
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
		
		/// <summary>
		/// Identity column: the database fills it on insert and AutoSync copies it back, so a new
		/// instance holds 0 until it has been submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LaneDrawDetailId", AutoSync=AutoSync.OnInsert, DbType="INT NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int LaneDrawDetailId
		{
			get
			{
				return this._LaneDrawDetailId;
			}
			set
			{
				if ((this._LaneDrawDetailId != value))
				{
					this.SendPropertyChanging();
					this._LaneDrawDetailId = value;
					this.SendPropertyChanged("LaneDrawDetailId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="LaneDrawMeta_LaneDrawDetail", Storage="_LaneDrawMeta", ThisKey="LaneDrawId", OtherKey="LaneDrawId", IsForeignKey=true)]
		public LaneDrawMeta LaneDrawMeta
		{
			get
			{
				return this._LaneDrawMeta.Entity;
			}
			set
			{
				LaneDrawMeta previousValue = this._LaneDrawMeta.Entity;
				// Also runs when the same value is reassigned but nothing was loaded or assigned
				// yet, so even a first assignment of null marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._LaneDrawMeta.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Detach from the old parent by clearing the reference, then dropping this
						// row from that parent's LaneDrawDetails.
						this._LaneDrawMeta.Entity = null;
						previousValue.LaneDrawDetails.Remove(this);
					}
					this._LaneDrawMeta.Entity = value;
					if ((value != null))
					{
						value.LaneDrawDetails.Add(this);
						// Writes the field directly because the LaneDrawId setter would throw now
						// that the reference has an assigned value.
						this._LaneDrawId = value.LaneDrawId;
					}
					else
					{
						// With no parent the key falls back to 0.
						this._LaneDrawId = default(int);
					}
					this.SendPropertyChanged("LaneDrawMeta");
				}
			}
		}

		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual, so subclasses can change how notifications are raised; the event fires only
		/// when a handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
