/*
 * Stand-in for Vexe's runtime extensions (Vexe.Runtime.Extensions): the game's files import the
 * namespace but call none of its extensions, so it holds only an empty marker to exist.
 */
namespace Vexe.Runtime.Extensions
{
    internal static class VexeExtensionsNamespace
    {
    }
}
