/*
 * Holds an empty class that marks the simulated component namespace.
 */
namespace SolmeLix.Components.Simulated
{
    class NamespaceDoc
    {
    }
}
