using UnityEngine;

/// <summary>
/// The levels at which the gold rewards unlock.
/// </summary>
public class UnlockGoldScript : MonoBehaviour
{
    public int[] numLevels;
}
