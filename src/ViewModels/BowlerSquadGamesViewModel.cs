/*
 * Extends the bowler squad view model with its games and a scratch total.
 */
using System.Collections.Generic;
using System.Linq;

namespace Simpler.Tenpin.Sprint.ViewModels
{
    public class BowlerSquadGamesViewModel : BowlerSquadViewModel 
    {
        public IEnumerable<GameViewModel> Games { get; set; }
        
        public int? ScratchTotal
        {
            // Null when Games is unset; an empty sequence sums to 0.
            get { return Games == null ? default(int?) : Games.Sum(x => x.Scratch); }
        }

        public int SquadFirstRound { get; set; }
    }
}
