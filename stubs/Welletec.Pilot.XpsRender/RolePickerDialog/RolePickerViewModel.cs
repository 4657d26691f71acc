// Stand-in for Welletec.Pilot.XpsRender's RolePickerViewModel (the maker's library is not
// available): the role picked for signing.
using System.Collections.Generic;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.RolePickerDialog
{
    public class RolePickerViewModel
    {
        public RolePickerViewModel(IEnumerable<Role> roles)
        {
        }

        public Role SelectedRole { get; set; }
    }
}
