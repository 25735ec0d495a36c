/*
 * Recolours the Image on this button's GameObject between two Inspector-set colours, for an active
 * or inactive look. It also exposes the Button's click event and the first Text found in its
 * children, so callers can subscribe and relabel without reaching into the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NextFloorButton : MonoBehaviour
{
    [SerializeField]
    private Color inactiveColor;
    [SerializeField]
    private Color activeColor;

    public void ChangeColorActive()
    {
        var buttonImage = GetComponent<Button>().GetComponent<Image>();
        buttonImage.color = activeColor;
    }

    public void ChangeColorInactive()
    {
        var buttonImage = GetComponent<Button>().GetComponent<Image>();
        buttonImage.color = inactiveColor;
    }

    /// <summary>
    /// Hands out the Button's own event object, so listeners added here fire on a real click.
    /// </summary>
    public Button.ButtonClickedEvent OnClick
    {
        get
        {
            return GetComponent<Button>().onClick;
        }
    }

    public Text ChildText
    {
        get
        {
            return GetComponentInChildren<Text>();
        }
    }
}
