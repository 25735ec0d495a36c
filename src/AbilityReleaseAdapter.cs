/*
 * Feeds the scroll list where the player picks an ability to learn. Rows keep the order given and
 * show a name, a cost and a status, and a finger points at each row that can be selected. A click
 * plays a sound when sound is enabled and passes the row's definition to OnSelectAbility. The base
 * adapter calls the overrides to build, size and refill rows, which are recycled across indexes.
 */
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityReleaseAdapter : ScrollRectItemsAdapter8<AbilityListParams, AbilityViewHolder>
{
    private List<AbilityShownData> abilityList = new List<AbilityShownData>();

    private System.Action<AbilityDefinition> onSelectAbility;

    public System.Action<AbilityDefinition> OnSelectAbility
    {
        get
        {
            return onSelectAbility;
        }
        set
        {
            onSelectAbility = value;
        }
    }

    public List<AbilityShownData> AbilityList
    {
        get
        {
            return abilityList;
        }
        set
        {
            // Unlike the browsing list, this one is stored as given, without reordering or
            // copying, so row indexes follow the caller's order.
            abilityList = value;
            ChangeItemCountTo(abilityList.Count);
        }
    }

    protected override AbilityViewHolder CreateViewsHolder(int itemIndex)
    {
        var item = new AbilityViewHolder();
        item.Init(_Params.prefab, itemIndex);
        return item;
    }

    protected override float GetItemHeight(int index)
    {
        return _Params.prefab.rect.height;
    }

    protected override float GetItemWidth(int index)
    {
        return _Params.prefab.rect.width;
    }

    protected override void UpdateViewsHolder(AbilityViewHolder newOrRecycled)
    {
        var ability = abilityList[newOrRecycled.itemIndex];

        newOrRecycled.NameText.text = ability.Name;
        newOrRecycled.PointText.text = $"必要 魂P {ability.Point}";

        // A learnable ability shows no sub text; it is cleared, as a recycled row may still hold one.
        if (ability.Released)
        {
            newOrRecycled.SubText.text = "習得済み";
        }
        else if (ability.Releaseable == false)
        {
            newOrRecycled.SubText.text = "魂P 不足";
        }
        else
        {
            newOrRecycled.SubText.text = string.Empty;
        }

        // Selectable means not yet released and marked Releaseable; the finger and the button both
        // follow this one flag.
        var isReleasable = ability.Released == false && ability.Releaseable;
        if (isReleasable)
        {
            newOrRecycled.Finger.Show();
        }
        else
        {
            newOrRecycled.Finger.Hide();
        }

        newOrRecycled.Button.interactable = isReleasable;
        // Rows are recycled, so the old listener must be removed; otherwise one click would also
        // fire for every ability this row showed earlier.
        newOrRecycled.Button.onClick.RemoveAllListeners();
        // The closure captures the ability bound now, so a click reports the ability the row
        // currently shows.
        newOrRecycled.Button.onClick.AddListener(() =>
        {
            if (ConfigUtility.IsEnableSound())
            {
                // The scene is searched for a SeManager at click time, not when the row is bound.
                Object.FindObjectOfType<SeManager>().PlayLevelUpCount();
            }
            // With no handler set, a click only plays the sound.
            OnSelectAbility?.Invoke(ability.AbilityDefinition);
        });
    }
}
