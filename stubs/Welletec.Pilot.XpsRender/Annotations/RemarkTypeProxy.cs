// Stand-in for Welletec.Pilot.XpsRender's RemarkTypeProxy and RemarkKindProxy (the maker's library is
// not available): a remark type offered to the user, with its kinds (colours).
using System.Collections.Generic;

namespace Welletec.Pilot.XpsRender.Annotations
{
    public class RemarkTypeProxy
    {
        public string TypeName { get; set; }

        public string TypeTitle { get; set; }

        /// <summary>
        /// The icon's image file bytes.
        /// </summary>
        public byte[] Icon { get; set; }

        public int TypeId { get; set; }

        public List<RemarkKindProxy> Kinds { get; set; }
    }

    public class RemarkKindProxy
    {
        public string Kind { get; set; }

        /// <summary>
        /// A colour as #AARRGGBB.
        /// </summary>
        public string Color { get; set; }
    }
}
