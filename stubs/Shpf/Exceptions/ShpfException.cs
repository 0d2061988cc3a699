// Small working replacement of the recording file format library (not the real library), written from the app's calls.
using System;

namespace Shpf.Exceptions
{
    /// <summary>
    /// Raised for a file that is not a recording or is cut short.
    /// </summary>
    public class ShpfException : Exception
    {
        public ShpfException(string message) : base(message)
        {
        }
    }
}
