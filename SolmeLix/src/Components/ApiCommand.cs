/*
 * Pairs a command name with its value as two plain strings.
 */
namespace SolmeLix.Components
{
    internal struct ApiCommand
    {
        public string CName;
        public string CValue;

        public ApiCommand(string n, string v)
        {
            CName = n;
            CValue = v;
        }
    }
}
