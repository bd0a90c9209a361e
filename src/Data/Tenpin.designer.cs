using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace Simpler.Tenpin.Sprint.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.ComponentModel;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="")]
	public class ProgressionRule : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _RuleId;

		private System.Nullable<int> _FromSquad;

		private System.Nullable<int> _FromObjective;

		private int _ToSquad;

		private System.Nullable<int> _Number;

		private System.Nullable<int> _Gender;

		private System.Nullable<bool> _CarryPinfall;

		private System.Nullable<int> _SkipNumber;

		private EntityRef<Objective> _Objective;

		private EntityRef<Squad> _SquadFrom;

		private EntityRef<Squad> _SquadTo;

		public ProgressionRule()
		{
			this._Objective = default(EntityRef<Objective>);
			this._SquadFrom = default(EntityRef<Squad>);
			this._SquadTo = default(EntityRef<Squad>);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RuleId", IsPrimaryKey=true, IsDbGenerated=true)]
		public int RuleId
		{
			get
			{
				return this._RuleId;
			}
			set
			{
				if ((this._RuleId != value))
				{
					this.SendPropertyChanging();
					this._RuleId = value;
					this.SendPropertyChanged("RuleId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FromSquad")]
		public System.Nullable<int> FromSquad
		{
			get
			{
				return this._FromSquad;
			}
			set
			{
				if ((this._FromSquad != value))
				{
					if (this._SquadFrom.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FromSquad = value;
					this.SendPropertyChanged("FromSquad");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FromObjective")]
		public System.Nullable<int> FromObjective
		{
			get
			{
				return this._FromObjective;
			}
			set
			{
				if ((this._FromObjective != value))
				{
					if (this._Objective.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FromObjective = value;
					this.SendPropertyChanged("FromObjective");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ToSquad")]
		public int ToSquad
		{
			get
			{
				return this._ToSquad;
			}
			set
			{
				if ((this._ToSquad != value))
				{
					if (this._SquadTo.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ToSquad = value;
					this.SendPropertyChanged("ToSquad");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Number", DbType="int NULL")]
		public System.Nullable<int> Number
		{
			get
			{
				return this._Number;
			}
			set
			{
				if ((this._Number != value))
				{
					this.SendPropertyChanging();
					this._Number = value;
					this.SendPropertyChanged("Number");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Gender", DbType="int NULL")]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarryPinfall", DbType="bit")]
		public System.Nullable<bool> CarryPinfall
		{
			get
			{
				return this._CarryPinfall;
			}
			set
			{
				if ((this._CarryPinfall != value))
				{
					this.SendPropertyChanging();
					this._CarryPinfall = value;
					this.SendPropertyChanged("CarryPinfall");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="SkipNumber ", Storage="_SkipNumber", DbType="int NULL")]
		public System.Nullable<int> SkipNumber
		{
			get
			{
				return this._SkipNumber;
			}
			set
			{
				if ((this._SkipNumber != value))
				{
					this.SendPropertyChanging();
					this._SkipNumber = value;
					this.SendPropertyChanged("SkipNumber");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Objective_ProgressionRule", Storage="_Objective", ThisKey="FromObjective", OtherKey="ObjectiveId", IsForeignKey=true)]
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
						previousValue.ProgressionRules.Remove(this);
					}
					this._Objective.Entity = value;
					if ((value != null))
					{
						value.ProgressionRules.Add(this);
						this._FromObjective = value.ObjectiveId;
					}
					else
					{
						this._FromObjective = default(Nullable<int>);
					}
					this.SendPropertyChanged("Objective");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Squad_ProgressionRule", Storage="_SquadFrom", ThisKey="FromSquad", OtherKey="SquadId", IsForeignKey=true)]
		public Squad SquadFrom
		{
			get
			{
				return this._SquadFrom.Entity;
			}
			set
			{
				Squad previousValue = this._SquadFrom.Entity;
				if (((previousValue != value) 
							|| (this._SquadFrom.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._SquadFrom.Entity = null;
						previousValue.RuleSources.Remove(this);
					}
					this._SquadFrom.Entity = value;
					if ((value != null))
					{
						value.RuleSources.Add(this);
						this._FromSquad = value.SquadId;
					}
					else
					{
						this._FromSquad = default(Nullable<int>);
					}
					this.SendPropertyChanged("SquadFrom");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Squad_ProgressionRule1", Storage="_SquadTo", ThisKey="ToSquad", OtherKey="SquadId", IsForeignKey=true)]
		public Squad SquadTo
		{
			get
			{
				return this._SquadTo.Entity;
			}
			set
			{
				Squad previousValue = this._SquadTo.Entity;
				if (((previousValue != value) 
							|| (this._SquadTo.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._SquadTo.Entity = null;
						previousValue.RuleTargets.Remove(this);
					}
					this._SquadTo.Entity = value;
					if ((value != null))
					{
						value.RuleTargets.Add(this);
						this._ToSquad = value.SquadId;
					}
					else
					{
						this._ToSquad = default(int);
					}
					this.SendPropertyChanged("SquadTo");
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

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}

	[global::System.Data.Linq.Mapping.TableAttribute]
	public class LaneDrawMeta : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _LaneDrawId;

		private string _Name;

		private string _Description;

		private int _Teams;

		private string _Calculation;

		private EntitySet<LaneDrawDetail> _LaneDrawDetails;

		public LaneDrawMeta()
		{
			this._LaneDrawDetails = new EntitySet<LaneDrawDetail>(new Action<LaneDrawDetail>(this.attach_LaneDrawDetails), new Action<LaneDrawDetail>(this.detach_LaneDrawDetails));
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LaneDrawId", AutoSync=AutoSync.OnInsert, DbType="int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._LaneDrawId = value;
					this.SendPropertyChanged("LaneDrawId");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="nvarchar(200) not null", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="nvarchar(1000)")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Teams", DbType="int not null")]
		public int Teams
		{
			get
			{
				return this._Teams;
			}
			set
			{
				if ((this._Teams != value))
				{
					this.SendPropertyChanging();
					this._Teams = value;
					this.SendPropertyChanged("Teams");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Calculation", DbType="NVarchar(10)")]
		public string Calculation
		{
			get
			{
				return this._Calculation;
			}
			set
			{
				if ((this._Calculation != value))
				{
					this.SendPropertyChanging();
					this._Calculation = value;
					this.SendPropertyChanged("Calculation");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="LaneDrawMeta_LaneDrawDetail", Storage="_LaneDrawDetails", ThisKey="LaneDrawId", OtherKey="LaneDrawId")]
		public EntitySet<LaneDrawDetail> LaneDrawDetails
		{
			get
			{
				return this._LaneDrawDetails;
			}
			set
			{
				this._LaneDrawDetails.Assign(value);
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
		
		private void attach_LaneDrawDetails(LaneDrawDetail entity)
		{
			this.SendPropertyChanging();
			entity.LaneDrawMeta = this;
		}
		
		private void detach_LaneDrawDetails(LaneDrawDetail entity)
		{
			this.SendPropertyChanging();
			entity.LaneDrawMeta = null;
		}

		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
#pragma warning restore 1591
