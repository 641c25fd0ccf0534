using System.Collections.Generic;
using UnityEngine;

namespace Dorteria.UnityEngine.UI.Ext
{
    /// <summary>The owner of a DynamicScrollRect binds a recycled row object to the row at an index.</summary>
    public interface IEventDynamicScrollRect
    {
        GameObject GetReplaceObject(GameObject replaceObj, int index);
    }

    /// <summary>
    /// A scroll list of many rows drawn with a few row objects: as the content scrolls, the rows
    /// that leave the view are handed back to the owner to show the rows that come into it.
    /// </summary>
    public class DynamicScrollRect : MonoBehaviour
    {
        public RectTransform content;

        IEventDynamicScrollRect owner;
        readonly List<GameObject> items = new List<GameObject>();
        int totalCount;
        int columns = 1;
        float step;
        float paddingTop;
        int firstIndex;

        public void Init(IEventDynamicScrollRect owner, List<GameObject> items, int totalCount, float itemSize, float itemSpacing)
        {
            Init(owner, items, totalCount, itemSize, itemSpacing, 1, 0f, 0f);
        }

        /// <summary>Lays the row objects out from the top and sizes the content for all the rows.</summary>
        public void Init(IEventDynamicScrollRect owner, List<GameObject> items, int totalCount, float itemSize, float itemSpacing, int columns, float paddingTop, float paddingBottom)
        {
            this.owner = owner;
            this.items.Clear();
            this.items.AddRange(items);
            this.totalCount = totalCount;
            this.columns = Mathf.Max(1, columns);
            step = itemSize + itemSpacing;
            this.paddingTop = paddingTop;
            firstIndex = 0;
            int rows = (totalCount + this.columns - 1) / this.columns;
            content.sizeDelta = new Vector2(content.sizeDelta.x, paddingTop + rows * step + paddingBottom);
            for (int i = 0; i < this.items.Count; i++)
            {
                Place(this.items[i], i);
            }
        }

        void Place(GameObject item, int index)
        {
            item.transform.localPosition = new Vector3(0, -(paddingTop + index / columns * step), 0);
        }

        public GameObject GetFirstListItem()
        {
            return items.Count > 0 ? items[0] : null;
        }

        public void RemoveAllListObjects()
        {
            foreach (GameObject item in items)
            {
                Destroy(item);
            }
            items.Clear();
            totalCount = 0;
            firstIndex = 0;
        }

        /// <summary>When the content has scrolled past whole rows, the row objects move to the rows now in view.</summary>
        void Update()
        {
            if (owner == null || step <= 0 || items.Count == 0)
            {
                return;
            }
            int first = Mathf.Clamp(Mathf.FloorToInt((content.localPosition.y - paddingTop) / step) * columns, 0, Mathf.Max(0, totalCount - items.Count));
            if (first == firstIndex)
            {
                return;
            }
            firstIndex = first;
            for (int i = 0; i < items.Count; i++)
            {
                Place(items[i], first + i);
                items[i] = owner.GetReplaceObject(items[i], first + i);
            }
        }
    }
}
