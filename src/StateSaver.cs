/*
 * Records every node's state per tick so the simulation can be rewound to any saved tick. Each
 * tick owns a fixed-size array with one slot per node; SaveTick fills the next free slot for its
 * tick, and ApplyTick writes the saved states back into the nodes, including TimeSwitchNode local
 * ticks. Ticks have to be saved in turn starting at 0, since at most one array is appended per
 * call.
 */
using System.Collections.Generic;
using DefaultNamespace;
using UnityEngine;

public class StateSaver
{
    /// <summary>
    /// List index is the tick; each array holds maxNodes entries in the order the nodes were saved.
    /// </summary>
    private List<NodeStateStruct[]> nodeStateStructs;
    private int maxNodes;
    /// <summary>
    /// Next free slot in the current tick's array; it goes back to 0 when a new tick starts.
    /// </summary>
    private int nodeTmpCounter;
    private int lastSaveTick;

    private struct NodeStateStruct
    {
        public Node node;
        public bool state;
        public int? localTick; // used for TimeSwitchNode
    }


    public StateSaver(int maxNodes)
    {
        nodeStateStructs = new List<NodeStateStruct[]>();
        this.maxNodes = maxNodes;
    }

    public void Reset()
    {
        nodeStateStructs = new List<NodeStateStruct[]>();
        nodeTmpCounter = 0;
    }

    public void SaveTick(int tick, Node n, NodeState ns)
    {
        // A new tick number restarts slot filling.
        if (lastSaveTick != tick)
        {
            lastSaveTick = tick;
            nodeTmpCounter = 0;
        }
        else if (nodeTmpCounter == maxNodes)
        {
            Debug.LogWarning("Please dont repeat every 1 Tick *_*");
            nodeTmpCounter = 0;
        }

        // Appends exactly one array, so tick must not exceed the current count.
        if (nodeStateStructs.Count <= tick)
        {
            nodeStateStructs.Add(new NodeStateStruct[maxNodes]);
        }

        if (ns == NodeState.Unsimulated)
        {
            Debug.LogError(
                $"state should not be Unsimulated while saving (Tick: {tick}, Node:{n.name}");
            return;
        }

        // The check is on the exact type, so subclasses of TimeSwitchNode are saved without a
        // local tick.
        if (n.GetType() == typeof(TimeSwitchNode))
        {
            var localTick = ((TimeSwitchNode)n).GetLocalTick();
            nodeStateStructs[tick][nodeTmpCounter] = new NodeStateStruct
            {
                node = n,
                state = (ns == NodeState.On) ? true : false,
                localTick = localTick
            };
        }
        else
        {
            // localTick stays null here, which ApplyTick passes on unchanged.
            nodeStateStructs[tick][nodeTmpCounter] = new NodeStateStruct
            {
                node = n,
                state = (ns == NodeState.On) ? true : false
            };
        }

        nodeTmpCounter++;
    }

    public void ApplyTick(int tick)
    {
        // Walks all maxNodes slots, so every slot of this tick should have been filled.
        foreach (var nsStruct in nodeStateStructs[tick])
        {
            nsStruct.node.SetNodeState(nsStruct.state ? NodeState.On : NodeState.Off, nsStruct.localTick);
        }
    }

    public void PrintSavedStates(int tick)
    {
        var s = $"Tick: {tick} => ";
        foreach (var structs in nodeStateStructs[tick])
        {
            var localTick = structs.localTick.HasValue ? "/" + structs.localTick : "";
            s += $"{structs.node.name}={structs.state}{localTick}, ";
        }

        Debug.Log(s);
    }

    public int GetTickCount()
    {
        return nodeStateStructs.Count;
    }
}
