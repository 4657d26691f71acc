// Stand-in for Welletec.Pilot.VisualElements' SelectedNodesChangedEventArgs (the maker's library is not
// available): tells that the tree's selected nodes changed; the tree's SelectedNodes holds them.
using System;

namespace Welletec.Pilot.VisualElements.Controls
{
    public class SelectedNodesChangedEventArgs : EventArgs
    {
    }
}
