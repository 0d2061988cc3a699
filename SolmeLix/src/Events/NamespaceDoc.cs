namespace SolmeLix.Events
{
    /// <summary>
    /// The Events namespace.
    /// </summary>
    class NamespaceDoc
    {
    }
}
