/*
 * Declares an empty internal class in this namespace, with no members.
 */
namespace SolmeLix.Components.TaltarexRf
{
    internal class NamespaceDoc
    {
    }
}
