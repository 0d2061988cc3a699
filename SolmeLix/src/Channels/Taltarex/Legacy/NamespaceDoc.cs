/*
 * Holds an empty class that marks the legacy Taltarex channel namespace.
 */
namespace SolmeLix.Channels.Taltarex.Legacy
{
    class NamespaceDoc
    {
    }
}
