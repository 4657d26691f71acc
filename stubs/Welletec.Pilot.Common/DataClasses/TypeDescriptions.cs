// Stand-in for Welletec.Pilot.DataClasses' object type descriptions INType, INAttribute, MType,
// MAttribute and MAttrType (the maker's library is not available).
using System.Collections.Generic;

namespace Welletec.Pilot.DataClasses
{
    public interface INType
    {
    }

    public interface INAttribute
    {
        string Name { get; }
    }

    public enum MAttrType
    {
        attrString
    }

    public class MType : INType
    {
        public List<MAttribute> Attributes { get; } = new List<MAttribute>();
    }

    public class MAttribute : INAttribute
    {
        public MAttrType Type { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public int DisplayHeight { get; set; }

        public int DisplaySortOrder { get; set; }

        public bool ShowInTree { get; set; }
    }
}
