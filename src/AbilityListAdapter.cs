/*
 * Feeds a scroll list of ability rows for browsing: the assigned list is reordered with unreleased
 * abilities first, and each row shows a name, a cost and a status line. The base adapter calls the
 * overrides below to build rows from the prefab, size them and fill them as they come into view,
 * indexing into the reordered list.
 */
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AbilityListAdapter : ScrollRectItemsAdapter8<AbilityListParams, AbilityViewHolder>
{
    private List<AbilityShownData> abilityList = new List<AbilityShownData>();
    
    public List<AbilityShownData> AbilityList
    {
        get
        {
            return abilityList;
        }
        set
        {
            var list = new List<AbilityShownData>();
            // Two passes keep the original order within each group, so [A released, B, C released]
            // becomes [B, A, C]; the getter then returns this new list, not the one assigned.
            list.AddRange(value.Where(it => it.Released == false));
            list.AddRange(value.Where(it => it.Released == true));
            abilityList = list;
            // The item count must follow the new list so that row indexes stay in range.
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
        // Every row takes the prefab's size, so all rows are the same height and width.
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

        // The button is interactable only for an ability that is unreleased and marked
        // Releaseable; no click listener is attached here.
        if (ability.Released)
        {
            newOrRecycled.SubText.text = "習得済み";
            newOrRecycled.Button.interactable = false;
        }
        else if (ability.Releaseable)
        {
            newOrRecycled.SubText.text = "転生時に習得可能";
            newOrRecycled.Button.interactable = true;
        }
        else
        {
            newOrRecycled.SubText.text = "魂P 不足";
            newOrRecycled.Button.interactable = false;
        }
    }
}
