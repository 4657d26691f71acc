// Stand-in for Welletec.Pilot.XpsRender's RolePickerView (the maker's library is not available): the
// role picker's view. Plain stand-in: an empty UserControl.
using System.Windows.Controls;

namespace Welletec.Pilot.XpsRender.RolePickerDialog
{
    public class RolePickerView : UserControl
    {
    }
}
