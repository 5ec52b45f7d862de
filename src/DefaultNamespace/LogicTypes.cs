/*
 * Names the four gate operations: AND, OR, XOR and INVERT.
 */
namespace DefaultNamespace
{
    public enum LogicTypes
    {
        AND,
        OR,
        XOR,
        INVERT
    }
}
