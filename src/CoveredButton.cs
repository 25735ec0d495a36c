/*
 * Wraps a child Button with a cover image that is shown while the button is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoveredButton : MonoBehaviour
{
    [SerializeField]
    private Image cover;

    public void SetEnable(bool isEnable)
    {
        cover.gameObject.SetActive(!isEnable);
        GetComponentInChildren<Button>().interactable = isEnable;
    }

    /// <summary>
    /// Text and OnClick look up the first matching component on this object or its children on
    /// every access.
    /// </summary>
    public Text Text
    {
        get
        {
            return GetComponentInChildren<Text>();
        }
    }

    public Button.ButtonClickedEvent OnClick {
        get
        {
            return GetComponentInChildren<Button>().onClick;
        }
    }
}
