/*
 * Holds one generator's earnings per cycle, set per generator.
 */
using UnityEngine;

public class GeneratorScript : MonoBehaviour
{
    public double earningsPerCycle;
}
