/*
 * Options for how the TinyIoC container handles unregistered types and failed named resolutions.
 */
namespace TinyIoC
{
    public enum UnregisteredResolutionActions
    {
        AttemptResolve,
        Fail,
        GenericsOnly,
    }

    public enum NamedResolutionFailureActions
    {
        AttemptUnnamedResolution,
        Fail,
    }
}
