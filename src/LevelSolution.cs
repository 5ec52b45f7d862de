/*
 * Asset holding an ordered on/off sequence that Timeline saves and later replays, created from the
 * editor menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SolutionData", menuName = "RoboChef/Solution", order = 1)]
public class LevelSolution : ScriptableObject
{
    public List<bool> solutionSequence = new List<bool>();
}
