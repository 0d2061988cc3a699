/*
 * Empty class in the Pipelines namespace, holding no members or behavior.
 */
using System.Runtime.CompilerServices;

namespace SolmeLix.Pipelines
{
    internal class NamespaceDoc
    {
        
    }
   
}
