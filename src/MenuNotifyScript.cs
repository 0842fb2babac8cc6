/*
 * While enabled, subscribes to the message named "On_" plus the public name field; the handler
 * ignores the message.
 */
using com.ootii.Messages;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuNotifyScript : MonoBehaviour
{
    public string name;
    public TextMeshProUGUI btnText;
    public Color disable;
    private Color availColor;

    void OnEnable()
    {
        MessageDispatcher.AddListener("On_" + name, OnturnOnbutton, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("On_" + name, OnturnOnbutton, true);
    }

    void OnturnOnbutton(IMessage rMessage)
    {
    }
}
