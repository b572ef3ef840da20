/*
 * Three states, where None (0) is the default and differs from either explicit state.
 */
namespace Dallatix.Core
{
    public enum ExpandedCollapsed
    {
        None = 0,
        Expanded = 1,
        Collapsed = 2
    }
}
