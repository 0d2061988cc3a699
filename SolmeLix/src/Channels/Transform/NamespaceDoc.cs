/*
 * Holds an empty class that marks the transform channel namespace.
 */
namespace SolmeLix.Channels.Transform
{
    class NamespaceDoc
    {
    }
}
