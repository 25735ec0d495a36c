// Stand-in for the scroll list adapter plugin (frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter):
// a row per item under BaseParams.content from the prefab, rows reused when the count changes,
// laid out top-down by GetItemHeight, each updated through UpdateViewsHolder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    [Serializable]
    public class BaseParams
    {
        public RectTransform content;
    }

    public abstract class BaseItemViewsHolder
    {
        public RectTransform root;
        public int itemIndex;

        public virtual void Init(RectTransform rootPrefab, int itemIndex)
        {
            root = UnityEngine.Object.Instantiate(rootPrefab);
            this.itemIndex = itemIndex;
        }
    }

    public abstract class ScrollRectItemsAdapter8<TParams, TItemViewsHolder>
        where TParams : BaseParams
        where TItemViewsHolder : BaseItemViewsHolder
    {
        private readonly List<TItemViewsHolder> rows = new List<TItemViewsHolder>();

        protected TParams _Params { get; private set; }

        public void Init(TParams parameters) => _Params = parameters;

        public void ChangeItemCountTo(int itemsCount)
        {
            foreach (var extra in rows.Skip(itemsCount).ToList())
            {
                UnityEngine.Object.Destroy(extra.root.gameObject);
                rows.Remove(extra);
            }
            var y = 0f;
            // Every item gets its own row here, unlike the plugin, which keeps views only for
            // items in view and recycles them on scroll; GetItemWidth is never called, and rows
            // are only stacked top-down.
            for (var i = 0; i < itemsCount; i++)
            {
                if (i == rows.Count)
                {
                    var row = CreateViewsHolder(i);
                    row.root.SetParent(_Params.content, false);
                    rows.Add(row);
                }
                rows[i].itemIndex = i;
                rows[i].root.anchoredPosition = new Vector2(0, -y);
                y += GetItemHeight(i);
                UpdateViewsHolder(rows[i]);
            }
        }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);

        protected abstract float GetItemHeight(int index);

        protected abstract float GetItemWidth(int index);

        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);
    }
}
