using UnityEngine;

/// <summary>
/// The world's generators, by index: code name, display name and icon.
/// </summary>
public class MainGeneratorScript : MonoBehaviour
{
    public string[] genNames_Code;
    public string[] genNamesString;
    public Sprite[] genIcons;
}
