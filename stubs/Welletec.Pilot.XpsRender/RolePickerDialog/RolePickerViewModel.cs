// Stand-in for Welletec.Pilot.XpsRender's RolePickerViewModel (the maker's library is not
// available): the roles offered for signing and the one picked.
using System.Collections.Generic;
using System.Linq;
using Welletec.Pilot.Common;

namespace Welletec.Pilot.XpsRender.RolePickerDialog
{
    public class RolePickerViewModel
    {
        public RolePickerViewModel(IEnumerable<Role> roles)
        {
            Roles = roles?.ToList() ?? new List<Role>();
        }

        public IReadOnlyList<Role> Roles { get; }

        public Role SelectedRole { get; set; }
    }
}
