/*
 * Holds an empty class that marks the channel namespace.
 */
namespace SolmeLix.Channels
{
    class NamespaceDoc
    {
    }
}
