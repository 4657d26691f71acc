// Stand-in for Welletec.Pilot.XpsRender's SignatureUtils (the maker's library is not available).
using System;

namespace Welletec.Pilot.XpsRender.Signatures
{
    public static class SignatureUtils
    {
        /// <summary>
        /// A new id for a signature slot.
        /// </summary>
        public static Guid NewSpotId()
        {
            return Guid.NewGuid();
        }
    }
}
