/*
 * Exposes the widgets of one ability row by looking up the `AbilityCell` on `root` at each access.
 * The root object must carry that component.
 */
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using UnityEngine.UI;

public class AbilityViewHolder : BaseItemViewsHolder
{
    public Text NameText { get { return root.GetComponent<AbilityCell>().NameText; } }
    public Text PointText { get { return root.GetComponent<AbilityCell>().PointText; } }
    public Text SubText { get { return root.GetComponent<AbilityCell>().SubText; } }
    public Button Button { get { return root.GetComponent<AbilityCell>().Button; } }
    public FingerView Finger { get { return root.GetComponent<AbilityCell>().Finger; } }
}
