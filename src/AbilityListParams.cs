/*
 * Adapter parameters adding the row prefab, whose size sets every item's width and height.
 */
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AbilityListParams : BaseParams
{
    public RectTransform prefab;
}
