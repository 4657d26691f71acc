// Stand-in for Welletec.Pilot.Common.States' AnnotationStatesInfo (the maker's library is not
// available): the states of one annotation, by state name.
using System.Collections.Generic;

namespace Welletec.Pilot.Common.States
{
    public class AnnotationStatesInfo
    {
        public Dictionary<string, string> States { get; } = new Dictionary<string, string>();
    }
}
