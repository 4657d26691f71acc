// Stand-in for Welletec.Pilot.DataClasses' system names SystemAttributesNames, SystemObjectAttributes
// and SystemTypesNames (the maker's library is not available). The remark text has one attribute
// name, whichever class names it.
namespace Welletec.Pilot.DataClasses
{
    public static class SystemAttributesNames
    {
        public const string SYS_ATTR_NAME_TEXT = "text";
    }

    public static class SystemObjectAttributes
    {
        public const string TEXT = SystemAttributesNames.SYS_ATTR_NAME_TEXT;
    }

    public static class SystemTypesNames
    {
        public const string ANNOTATION_TYPE_NAME = "annotation";
    }
}
