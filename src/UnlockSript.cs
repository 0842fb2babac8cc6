using UnityEngine;

/// <summary>
/// The levels at which one generator unlocks a bonus.
/// </summary>
public class UnlockSript : MonoBehaviour
{
    public int[] numLevels;
}
