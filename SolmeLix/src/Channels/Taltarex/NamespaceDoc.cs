/*
 * Holds an empty class that marks the Taltarex channel namespace.
 */
namespace SolmeLix.Channels.Taltarex
{
    class NamespaceDoc
    {
    }
}
