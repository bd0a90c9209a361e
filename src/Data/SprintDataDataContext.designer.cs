#pragma warning disable 1591

namespace Simpler.Tenpin.Sprint.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="CeConverter")]
	public partial class SprintDataDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		#endregion
		
    public SprintDataDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public SprintDataDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public SprintDataDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public SprintDataDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public System.Data.Linq.Table<Bowler> Bowlers
		{
			get
			{
				return this.GetTable<Bowler>();
			}
		}
		
		public System.Data.Linq.Table<SquadObjective> SquadObjectives
		{
			get
			{
				return this.GetTable<SquadObjective>();
			}
		}
		
		public System.Data.Linq.Table<BowlerObjective> BowlerObjectives
		{
			get
			{
				return this.GetTable<BowlerObjective>();
			}
		}
		
		public System.Data.Linq.Table<BowlerSquad> BowlerSquads
		{
			get
			{
				return this.GetTable<BowlerSquad>();
			}
		}
		
		public System.Data.Linq.Table<Configuration> Configurations
		{
			get
			{
				return this.GetTable<Configuration>();
			}
		}
		
		public System.Data.Linq.Table<EventRound> EventRounds
		{
			get
			{
				return this.GetTable<EventRound>();
			}
		}
		
		public System.Data.Linq.Table<EventRoundObjective> EventRoundObjectives
		{
			get
			{
				return this.GetTable<EventRoundObjective>();
			}
		}
		
		public System.Data.Linq.Table<Game> Games
		{
			get
			{
				return this.GetTable<Game>();
			}
		}
		
		public System.Data.Linq.Table<Objective> Objectives
		{
			get
			{
				return this.GetTable<Objective>();
			}
		}
		
		public System.Data.Linq.Table<Squad> Squads
		{
			get
			{
				return this.GetTable<Squad>();
			}
		}
		
		public System.Data.Linq.Table<ProgressionRule> ProgressionRules
		{
			get
			{
				return this.GetTable<ProgressionRule>();
			}
		}
		
		public System.Data.Linq.Table<LaneDrawMeta> LaneDrawMetas
		{
			get
			{
				return this.GetTable<LaneDrawMeta>();
			}
		}
		
		public System.Data.Linq.Table<LaneDrawDetail> LaneDrawDetails
		{
			get
			{
				return this.GetTable<LaneDrawDetail>();
			}
		}
		
		public System.Data.Linq.Table<AnalysisLane> AnalysisLanes
		{
			get
			{
				return this.GetTable<AnalysisLane>();
			}
		}
		
		public System.Data.Linq.Table<AnalysisBowler> AnalysisBowlers
		{
			get
			{
				return this.GetTable<AnalysisBowler>();
			}
		}
	}
}
#pragma warning restore 1591
