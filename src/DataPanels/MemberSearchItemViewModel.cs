/*
 * Carries one member search result as plain settable properties, including a match confidence
 * score and a silver flag; [Serializable] lets the runtime serialize instances.
 */
using System;

namespace Simpler.Tenpin.Sprint.DataPanels
{
    [Serializable]
    public class MemberSearchItemViewModel 
    {
        public string Membership { get; set;}
        public string Surname {get; set;}
        public string Firstname { get; set; }
        public string HomeAssociation { get; set; }
        public string Flag { get; set; }
        public string Products { get; set; }
        public int MatchConfidence { get; set; }
        public bool IsSilver { get; set; }
    
    }
}
