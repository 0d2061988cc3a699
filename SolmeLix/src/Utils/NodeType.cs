/*
 * Marks a node as root, parent, leaf, or not yet set.
 */
namespace SolmeLix.Utils
{
    public enum NodeType
    {
        ROOT,
        PARENT,
        LEAF,
        NOT_SET
    }
}
