/*
 * Builds a scroll view whose content rect starts zero tall, and puts a row template under the
 * inactive prefabs holder. The template goes to InfiniteScroll as its Prefab, and that
 * InfiniteScroll goes to Demo1 through its "Scroll" field.
 */
using Mopsicus.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// The infinite-scroll sample: a scroll view whose rows Demo1 fills.
    /// </summary>
    public static class Demo1Scene
    {
        public static void Build()
        {
            Common.MainCamera(new Vector3(0, 0, -10), Quaternion.identity);
            var canvas = Common.Canvas("Canvas").transform;
            var scroll = Common.Rect("Scroll", canvas, Vector2.zero, new Vector2(600, 1000)).gameObject.AddComponent<ScrollRect>();
            scroll.content = Common.Rect("Content", scroll.transform, Vector2.zero, new Vector2(600, 0));
            var row = Common.Rect("Row", Common.Prefabs(), Vector2.zero, new Vector2(600, 100));
            // A null term means no Localize, so the row's text is left for code to set.
            Common.Label("Text", row, null, Vector2.zero, new Vector2(600, 100));
            var infinite = scroll.gameObject.AddComponent<InfiniteScroll>();
            infinite.Prefab = row.gameObject;
            Wire.Add<Demo1>("Demo1").Set("Scroll", infinite);
        }
    }
}
