/*
 * Empty internal class with no members, declared inside this namespace.
 */
using System.Runtime.CompilerServices;

namespace SolmeLix.EvrelixDevices
{
    class NamespaceDoc
    {
    }
}
