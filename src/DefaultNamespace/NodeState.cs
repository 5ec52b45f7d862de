/*
 * Three node states: on, off, or not yet simulated.
 */
namespace DefaultNamespace
{
    public enum NodeState
    {
        On,
        Off,
        Unsimulated
    }
}
