/*
 * On-screen log. Log writes to the Unity console and, once an instance exists, queues the text.
 * Update turns each queued line into a UI item and then empties the queue. Both sides lock the
 * same instance, so Log can be called from other threads while Update drains the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestLog : MonoBehaviour
{
    public GameObject itemPrefab;
    public Transform scrollPanel;

    public static TestLog self;

    public List<string> logs;
    public List<GameObject> items;

    public int maxCount = 50;

    private void Awake()
    {
        self = this;
        logs = new List<string>();
        items = new List<GameObject>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        lock(this)
        {
            for (int i = 0; i < logs.Count; i++)
            {
                ShowLog(logs[i]);
            }
            logs.Clear();
        }
    }

    public static void Log(string val)
    {
        Debug.Log(val);

        // Before Awake sets self, messages reach the console only and are not queued.
        if (self == null)
            return;

        lock(self)
        {
            self.logs.Add(val);
        }
    }

    public static void LogError(string val)
    {
        Debug.LogError(val);
        LogRed(val);
    }

    public static void LogRed(string val)
    {
        Log("<color=red>"+val+"</color>");
    }

    public void ShowLog(string val)
    {
        var item = Instantiate(itemPrefab);
        item.SetActive(true);
        item.transform.SetParent(scrollPanel, false);
        var text = item.GetComponent<Text>();
        text.text = val;

        // The trim runs before the new item is added, so the list holds at most maxCount + 1
        // items. With maxCount 50 and 51 items, one item is destroyed, leaving 50, and the add
        // brings the list back to 51.
        if (items.Count > maxCount)
        {
            int deleteCount = items.Count - maxCount;

            var deleteItems = items.GetRange(0, deleteCount);
            for (int i = 0; i < deleteItems.Count; i++)
            {
                Destroy(deleteItems[i]);
            }
            items.RemoveRange(0, deleteCount);
        }

        items.Add(item);
    }
}
