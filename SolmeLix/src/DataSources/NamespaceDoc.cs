/*
 * Empty class that only marks the SolmeLix.DataSources namespace.
 */
using SolmeLix.Channels;


namespace SolmeLix.DataSources
{
    class NamespaceDoc
    { }
}
