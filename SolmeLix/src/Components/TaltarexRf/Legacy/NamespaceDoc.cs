/*
 * An empty internal class in the Legacy sensor namespace; it declares no members.
 */
namespace SolmeLix.Components.TaltarexRf.Legacy
{
    class NamespaceDoc
    {
    }
}
