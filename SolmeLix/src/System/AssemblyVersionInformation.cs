/*
 * Holds the assembly title, description, product and version strings as internal constants.
 * Version and file version share one value, so both must change together to stay matched.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using SolmeLix;

namespace System
{
    internal static class AssemblyVersionInformation
    {
        internal const string AssemblyTitle = "SolmeLix PCL";
        internal const string AssemblyDescription = "SolmeLix Library";
        internal const string AssemblyProduct = "SolmeLix";
        internal const string AssemblyVersion = "1.6.0.814";
        internal const string AssemblyFileVersion = "1.6.0.814";
    }
}
