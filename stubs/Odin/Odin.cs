/*
 * Stand-in for Sirenix's Odin Inspector (Sirenix.OdinInspector, Sirenix.Utilities): an editor-only
 * inspector plug-in. The game's files import its namespaces but use none of its attributes or
 * helpers, so each namespace holds only an empty marker to exist.
 */
namespace Sirenix.OdinInspector
{
    internal static class OdinInspectorNamespace
    {
    }
}

namespace Sirenix.Utilities
{
    internal static class OdinUtilitiesNamespace
    {
    }
}
