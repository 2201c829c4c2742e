/*
 * Indexes this object's children by the first run of digits in each name, so a child named Point12
 * is found with the key "12". The map is built on first use by the indexer or SetToPoint, or from
 * the Init context menu. SetToPoint moves GO to the child keyed by Point.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Text.RegularExpressions;

public class MissionaPoints : MonoBehaviour
{
    public Dictionary<string, Transform> Points;
    public List<Transform> points;
    public GameObject GO;
    public string Point = "1";

    public static MissionaPoints _instance = null;
    public static MissionaPoints instance
    {
        get
        {
            // Searches the scene while nothing is cached and keeps the result in _instance.
            if (_instance == null)
                _instance = FindObjectOfType<MissionaPoints>();
            return _instance;
        }
    }

    [ContextMenu("Init")]
    void Init()
    {
        Points = new Dictionary<string, Transform>();
        points = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            string number = Regex.Match(child.name, @"[0-9]+").Value;
            // Two children with the same number make Add throw and stop the build.
            Points.Add(number, child);
            points.Add(child);
        }
    }

    [ContextMenu("Set tO point ")]
    public void SetToPoint()
    {
        if (Points == null) { Init(); }
        if (GO)
        {
            // Point must match a child's number; otherwise the indexer returns null.
            GO.transform.position = this[Point].position;
        }
    }

    void PrintDict()
    {
        string str = string.Empty;
        foreach (KeyValuePair<string, Transform> t in Points)
        {
            str += string.Format("[{0}] = {1} \n", t.Key, t.Value);
        }
        Debug.Log(str);
    }

    public Transform this[string Key]
    {
        get
        {
            if (Points == null) { Init(); }
            // An unknown key gives null rather than an exception.
            if (Points.ContainsKey(Key))
            {
                return Points[Key];
            }
            else
            {
                return null;
            }
        }
    }
}
