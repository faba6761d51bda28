// Stand-in for Mopsicus Infinite Scroll (Mopsicus.InfiniteScroll): InitData builds one row from the
// prefab per index under the scroll content, stacked top-down at the heights OnHeight gives, and
// hands each row with its index to OnFill.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mopsicus.InfiniteScroll
{
    public class InfiniteScroll : MonoBehaviour
    {
        public GameObject Prefab;
        public int TopPadding = 10;
        public int BottomPadding = 10;
        public int ItemSpace = 2;

        public Action<int, GameObject> OnFill = delegate { };
        public Func<int, int> OnHeight;

        public void InitData(int count)
        {
            var scroll = GetComponent<ScrollRect>();
            Transform content = scroll != null && scroll.content != null ? scroll.content : transform;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Destroy(content.GetChild(i).gameObject);
            }
            float y = TopPadding;
            for (int i = 0; i < count; i++)
            {
                int height = OnHeight != null ? OnHeight(i) : 100;
                var item = Instantiate(Prefab, content, false);
                item.name = Prefab.name + i;
                item.SetActive(true);
                if (item.transform is RectTransform rect)
                {
                    rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y);
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
                }
                OnFill?.Invoke(i, item);
                y += height + ItemSpace;
            }
            if (content is RectTransform contentRect)
            {
                contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, y - (count > 0 ? ItemSpace : 0) + BottomPadding);
            }
        }
    }
}
