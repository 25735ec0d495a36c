/*
 * Switches a label and an image between inspector-set on and off texts and colors: SetState(true)
 * shows onText in onColor, and false shows the off pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoArea : MonoBehaviour
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Color offColor;

    [SerializeField]
    private string offText;

    [SerializeField]
    private Color onColor;

    [SerializeField]
    private string onText;

    public void SetState(bool value) {
        text.text = value ? onText : offText;
        image.color = value ? onColor : offColor;
    }
}
