// Stand-in for the Welletec.Pilot.Controls namespace of the maker's library (not available): the
// program imports this namespace (DocumentTabViewModel.cs, ExceptionHandler.cs) but uses no type from
// it, so this empty holder only makes the namespace exist.
namespace Welletec.Pilot.Controls
{
    internal static class ControlsNamespace
    {
    }
}
