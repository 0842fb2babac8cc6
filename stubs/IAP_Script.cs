// Stand-in for the billing service, on "GameTimer". It only fills the store's price strings
// from its own setting (storePrices) at start; no purchase can be made or ever succeeds here.
using UnityEngine;

public class IAP_Script : MonoBehaviour
{
    public string[] storePrices = new string[0];
    public string[] StringtempCurrency = new string[0];

    void Start()
    {
        StringtempCurrency = storePrices;
    }
}
