// Stand-in for Welletec.Pilot.ClientCore.ObjectCard.Controls' ValueChangedEventArgs (the maker's
// library is not available): raised when a card field's value changes.
using System;

namespace Welletec.Pilot.ClientCore.ObjectCard.Controls
{
    public class ValueChangedEventArgs : EventArgs
    {
    }
}
