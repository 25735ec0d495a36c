// Stand-in for UnityEngine.UI: Graphic, Image, Text, Selectable and Button, all MonoBehaviours.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>False when this or a CanvasGroup above it is not interactable.</summary>
        public bool IsInteractable()
        {
            var groups = Enumerable.Empty<CanvasGroup>();
            for (var t = transform; t != null; t = t.parent)
            {
                groups = groups.Concat(t.gameObject.components.OfType<CanvasGroup>());
            }
            // Unity stops the walk at a CanvasGroup with ignoreParentGroups set; this stub has no
            // such stop, so every group up to the root counts.
            return interactable && groups.All(g => g.interactable);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}
