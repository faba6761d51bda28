/*
 * Fills an InfiniteScroll with Count rows, writing each row's index into a child Text and giving
 * every row a fixed height of 150.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mopsicus.InfiniteScroll;

public class Demo1 : MonoBehaviour {

    [SerializeField]
    private InfiniteScroll Scroll;

    [SerializeField]
    private int Count = 100;
    
    void Start () {
        Scroll.OnFill += OnFillItem;
        Scroll.OnHeight += OnHeightItem;
        // Both handlers are subscribed before InitData(Count), so any fill or height request
        // raised from it already reaches them.
        Scroll.InitData(Count);
    }
    
    private void OnFillItem (int index, GameObject item) {
        item.GetComponentInChildren<Text>().text = index.ToString();
    }

    private int OnHeightItem (int index) {
        return 150;
    }

    public void SceneLoad (int index) {
        SceneManager.LoadScene(index);
    }
}
