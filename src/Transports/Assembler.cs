/*
 * Converts data-layer entities into view-model objects through extension methods, and adds lookup
 * helpers over lists of game view models. Each single-entity ToTransport copies fields across and
 * replaces missing nullable values with fixed defaults. Each ToTransportList loops over its source
 * and fills a new ObservableCollection in source order. The bowler and bowler-squad converters
 * call the other converters for their nested parts, so a bowler's squad entries and a squad
 * entry's games go through the same mapping. Several converters read navigation properties such as
 * Squad, Bowler and Objective, which must be populated before conversion.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Simpler.Tenpin.Sprint.Transports
{
    /// <summary>
    /// Declared static without an access modifier, the class is internal, and its methods are
    /// called as extensions, for example cfg.ToTransport(), from code in the same assembly.
    /// </summary>
    static class Assembler
    {

        /// <summary>
        /// Copies the configuration fields without defaulting or changing any value; only EventGuid
        /// is renamed, to EventId.
        /// </summary>
        public static ViewModels.ConfigurationViewModel ToTransport(this Data.Configuration cfg)
        {
            return new ViewModels.ConfigurationViewModel
            {
                EventId = cfg.EventGuid,
                Slug = cfg.Slug,
                StartDate = cfg.StartDate,
                Title = cfg.Title,
                Venue = cfg.Venue
            };
        }



        public static ViewModels.ObjectivesViewModel ToTransport(this Data.Objective obj)
        {
            // A missing IsPointsBased becomes false, while the other flags and the handicap
            // settings are copied as they are.
            return new ViewModels.ObjectivesViewModel
            {
                IsPointBased = obj.IsPointsBased ?? false,
                AppearanceCount = obj.AppearanceCount,
                HcpPercent = obj.HcpPercent,
                Id = obj.ObjectiveId,
                HcpThreshold = obj.HcpThreshold,
                IsGendered = obj.IsGenderSplit,
                IsHcp = obj.IsHandicap,
                Title = obj.Title,
                IsMatchplay= obj.IsMatchplay
            };
        }

        public static ObservableCollection<ViewModels.ObjectivesViewModel> ToTransportList(this IEnumerable<Data.Objective> objs)
        {
            // A null sequence gives an empty collection rather than null, so callers can bind to
            // or enumerate the result without a null check.
            if (objs == null) return new ObservableCollection<ViewModels.ObjectivesViewModel>();

            ObservableCollection<ViewModels.ObjectivesViewModel> list = new ObservableCollection<ViewModels.ObjectivesViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport());
            }

            return list;
        }


        public static ViewModels.SquadViewModel ToTransport(this Data.Squad obj)
        {
            // A squad with no stored BlockSize gets 2 and one with no MaxBowlers gets 0, and unset
            // matchplay or points flags read as false; ShortCode is exposed as Code and StartDate
            // as Start.
            ViewModels.SquadViewModel squad = new ViewModels.SquadViewModel
            {
                Title = obj.Title,
                FirstRound = obj.FirstRound,
                ComscoreCode = obj.ComscoreCode,
                Code = obj.ShortCode,
                BlockSize = obj.BlockSize ?? 2,
                Id = obj.SquadId,
                Start = obj.StartDate,
                GameCount = obj.GameCount,
                LaneDrawId = obj.LaneDrawId,
                LeftLane = obj.LeftLane,
                RightLane = obj.RightLane,
                MaxBowlers = obj.MaxBowlers ?? 0,
                IsMatchplay= obj.IsMatchplay ?? false,
                IsPointBased = obj.IsPointsBased ?? false
            };

            // Only the ids of the squad's linked objectives are added, not full objective view
            // models, in the order SquadObjectives yields them, into the Objectives collection the
            // new view model already holds.
            foreach (var item in obj.SquadObjectives)
            {
                squad.Objectives.Add(item.ObjectiveId);
            }

            return squad;
        }

        public static ObservableCollection<ViewModels.SquadViewModel> ToTransportList(this IEnumerable<Data.Squad> objs)
        {

            ObservableCollection<ViewModels.SquadViewModel> list = new ObservableCollection<ViewModels.SquadViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport());
            }

            return list;
        }



        public static ViewModels.ProgressionViewModel ToTransport(this Data.ProgressionRule obj)
        {
            // An unset CarryPinfall is treated as true, so pinfall carries over unless the rule
            // stores false; an unset Gender becomes 0 cast to the integration Gender enum.
            return new ViewModels.ProgressionViewModel
            {
                IsPinfallCarried = obj.CarryPinfall ?? true,
                SkipNumber = obj.SkipNumber,
                Id = obj.RuleId,
                Number = obj.Number,
                DestinationSquad = obj.ToSquad,
                SourceObjective = obj.FromObjective,
                SourceSquad = obj.FromSquad,
                Gender = (Simpler.Tenpin.Integration.Gender)(obj.Gender ?? 0)
            };
        }

        public static ObservableCollection<ViewModels.ProgressionViewModel> ToTransportList(this IEnumerable<Data.ProgressionRule> objs)
        {
            if (objs == null) return new ObservableCollection<ViewModels.ProgressionViewModel>();

            ObservableCollection<ViewModels.ProgressionViewModel> list = new ObservableCollection<ViewModels.ProgressionViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport());
            }

            return list;
        }


        public static ViewModels.BowlerViewModel ToTransport(this Data.Bowler obj)
        {
            // Ids and view models are added side by side, so Objectives[i] matches ObjectiveVMs[i]
            // and Squads[i] matches SquadVMs[i].
            ObservableCollection<int> objectives = new ObservableCollection<int>();
            ObservableCollection<int> squads = new ObservableCollection<int>();

            ObservableCollection<ViewModels.ObjectivesViewModel> ovms = new ObservableCollection<ViewModels.ObjectivesViewModel>();
            ObservableCollection<ViewModels.BowlerSquadViewModel> svms = new ObservableCollection<ViewModels.BowlerSquadViewModel>();

            foreach (var item in obj.BowlerSquads)
            {
                squads.Add(item.SquadId);
                // Each squad entry goes through the BowlerSquad converter, which reads that
                // entry's Squad and Bowler navigations.
                svms.Add(item.ToTransport());
            }

            foreach (var item in obj.BowlerObjectives)
            {
                objectives.Add(item.ObjectiveId);
                // These objective view models carry only Id and Title, read through the Objective
                // navigation; the objective's flags and handicap settings are not set here.
                ovms.Add(new ViewModels.ObjectivesViewModel { Id = item.ObjectiveId, Title = item.Objective.Title });
            }

            // An unset entering average becomes 0, an unset IsSilver becomes false, and Gender
            // follows the same 0 fallback as elsewhere.
            return new ViewModels.BowlerViewModel
            {
                BowlerId = obj.BowlerId,
                Firstname = obj.Firstname,
                Surname = obj.Surname,
                EnteringAvg = obj.EnteringAverage ?? 0,
                Membership = obj.Membership,
                Rank = obj.Rank,
                Gender = (Simpler.Tenpin.Integration.Gender)(obj.Gender ?? 0),
                Objectives = objectives,
                Squads = squads,
                ObjectiveVMs = ovms,
                SquadVMs = svms,
                IsSilver = obj.IsSilver ?? false
            };
        }

        public static ObservableCollection<ViewModels.BowlerViewModel> ToTransportList(this IEnumerable<Data.Bowler> objs)
        {
            if (objs == null) return new ObservableCollection<ViewModels.BowlerViewModel>();

            ObservableCollection<ViewModels.BowlerViewModel> list = new ObservableCollection<ViewModels.BowlerViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport());
            }

            return list;
        }


        public static ViewModels.LaneDrawViewModel ToTransport(this Data.LaneDrawMeta obj)
        {
            // Copies the lane draw's id, name and description without any defaults.
            return new ViewModels.LaneDrawViewModel
            {
                Id = obj.LaneDrawId,
                Description = obj.Description,
                Name = obj.Name
            };
        }

        public static ObservableCollection<ViewModels.LaneDrawViewModel> ToTransportList(this IEnumerable<Data.LaneDrawMeta> objs)
        {
            if (objs == null) return new ObservableCollection<ViewModels.LaneDrawViewModel>();

            ObservableCollection<ViewModels.LaneDrawViewModel> list = new ObservableCollection<ViewModels.LaneDrawViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport());
            }

            return list;
        }



        public static ViewModels.BowlerSquadViewModel ToTransport(this Data.BowlerSquad obj)
        {
            // Bowler details come from the linked Bowler and the squad name from the linked Squad,
            // so both must be loaded. EnteringAverage is copied here without the 0 fallback the
            // bowler converter applies, and the carry-in games, handicap and scratch map to the
            // Carry properties.
            return new ViewModels.BowlerSquadViewModel
            {
                SquadName = obj.Squad.Title,
                BowlerId = obj.BowlerId,
                ComscoreId = obj.BowlerCode,
                BonusPerGame = obj.BonusPerGame,
                Average = obj.Bowler.EnteringAverage,
                CarryGames = obj.CarryinGames,
                CarryHandicap = obj.CarryinHandicap,
                CarryScratch = obj.CarryinScratch,
                DrawNumber = obj.DrawPosition,
                Firstname = obj.Bowler.Firstname,
                Surname = obj.Bowler.Surname,
                Gender = (Simpler.Tenpin.Integration.Gender)(obj.Bowler.Gender ?? 0),
                Rank = obj.Bowler.Rank,
                SquadId= obj.SquadId,
                Membership = obj.Bowler.Membership
            };
        }

        public static ObservableCollection<ViewModels.BowlerSquadViewModel> ToTransportList(this IEnumerable<Data.BowlerSquad> objs)
        {
            if (objs == null) return new ObservableCollection<ViewModels.BowlerSquadViewModel>();

            ObservableCollection<ViewModels.BowlerSquadViewModel> list = new ObservableCollection<ViewModels.BowlerSquadViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport());
            }

            return list;
        }

        /// <summary>
        /// Every entry is paired with the same games sequence, and the result keeps the order of
        /// objs.
        /// </summary>
        public static ObservableCollection<ViewModels.BowlerSquadGamesViewModel> ToGameTransportList(this IEnumerable<Data.BowlerSquad> objs, IEnumerable<Data.Game> games)
        {
            if (objs == null) return new ObservableCollection<ViewModels.BowlerSquadGamesViewModel>();

            ObservableCollection<ViewModels.BowlerSquadGamesViewModel> list = new ObservableCollection<ViewModels.BowlerSquadGamesViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport(games));
            }

            return list;
        }

        public static ViewModels.BowlerSquadGamesViewModel ToTransport(this Data.BowlerSquad obj, IEnumerable<Data.Game> games)
        {
            // SquadFirstRound falls back to 1 when unset. Games is the whole games argument
            // converted with hpg 0, so it is not filtered by bowler or squad here and every game's
            // Handicap is set to 0.
            return new ViewModels.BowlerSquadGamesViewModel
            {
                BowlerId = obj.BowlerId,
                SquadFirstRound = obj.Squad.FirstRound ?? 1,
                ComscoreId = obj.BowlerCode,
                Average = obj.Bowler.EnteringAverage,
                CarryGames = obj.CarryinGames,
                CarryHandicap = obj.CarryinHandicap,
                CarryScratch = obj.CarryinScratch,
                DrawNumber = obj.DrawPosition,
                Firstname = obj.Bowler.Firstname,
                Surname = obj.Bowler.Surname,
                Gender = (Simpler.Tenpin.Integration.Gender)(obj.Bowler.Gender ?? 0),
                Rank = obj.Bowler.Rank,
                SquadId = obj.SquadId,
                Games = games.ToTransportList(0)
            };
        }

        /// <summary>
        /// hpg defaults to 0 and is passed unchanged to every game in the sequence.
        /// </summary>
        public static ObservableCollection<ViewModels.GameViewModel> ToTransportList(this IEnumerable<Data.Game> objs, int hpg = 0)
        {
            if (objs == null) return new ObservableCollection<ViewModels.GameViewModel>();

            ObservableCollection<ViewModels.GameViewModel> list = new ObservableCollection<ViewModels.GameViewModel>();

            foreach (var item in objs)
            {
                list.Add(item.ToTransport(hpg));
            }

            return list;
        }


        public static ViewModels.GameViewModel ToTransport(this Data.Game obj, int hpg)
        {
            // Lane falls back to 0, and SquadStart reads the game's Squad navigation, which must
            // be loaded. Handicap is 0 when hpg is zero or negative; otherwise it is hpg plus the
            // scratch score, so hpg 12 with scratch 180 gives 192.
            return new ViewModels.GameViewModel
            {
                BowlerId = obj.BowlerId,
                SquadId = obj.SquadId,
                SquadStart = obj.Squad.StartDate,
                GameNo = obj.GameNumber,
                Scratch = obj.ScratchScore,
                Lane = obj.Lane ?? 0,
                Bonus = obj.Bonus,
                Points = obj.Points,
                Handicap = hpg <= 0 ? (int?)0 : hpg + obj.ScratchScore
            };
        }

        public static string GetScore(this List<ViewModels.GameViewModel> games, int no)
        {
            // SingleOrDefault returns null when no game has this number, which gives an empty
            // string, and throws InvalidOperationException when two or more games share the
            // number.
            var ret = games.SingleOrDefault(x => x.GameNo == no);

            if (ret == null) return string.Empty;

            return ret.Scratch.ToString();
        }

        public static ViewModels.GameViewModel GetGame(this List<ViewModels.GameViewModel> games, int no)
        {
            // Does the same lookup as GetScore but returns the game itself, or null when none
            // matches; it throws on duplicate numbers in the same way.
            return games.SingleOrDefault(x => x.GameNo == no);
        }

        public static string Handicap(this List<ViewModels.GameViewModel> games)
        {
            // Takes the first game with a Handicap value; an empty list, or one where no game has
            // a value, gives an empty string.
            var source = games.FirstOrDefault(x => x.Handicap.HasValue);
            if (source == null) return string.Empty;

            // Recovers the per-game handicap by subtracting scratch from the handicap total, so
            // Handicap 192 with Scratch 180 gives "12".
            return (source.Handicap - source.Scratch).ToString();
        }
    }
}
