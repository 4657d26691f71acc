// Stand-in for Welletec.Pilot.ClientCore.ObjectCard's ObjectCardAttributeValue (the maker's library
// is not available): the value of one card attribute with its link settings.
using System;
using System.Collections.Generic;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.ClientCore.ObjectCard
{
    public class ObjectCardAttributeValue
    {
        public ObjectCardAttributeValue(object value, bool isCreateLink, IEnumerable<Guid> targetIds)
        {
            DValue = value == null ? null : value as DValue ?? new DValue(value);
            IsCreateLink = isCreateLink;
            TargetIds = targetIds;
        }

        public DValue DValue { get; }

        public bool IsCreateLink { get; }

        public IEnumerable<Guid> TargetIds { get; }
    }
}
