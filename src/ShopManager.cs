/*
 * Holds the shop's space object, which the scene sets.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public GameObject ShopSpaceObj;
}
