/*
 * Scene-wide lookup of point transforms by key, found on first use. Keys come from the digits in
 * each child's name. The dictionary is not serialized by Unity, so it is rebuilt from the children
 * on the first lookup.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class MissionPoints : MonoBehaviour
{
    private static MissionPoints _instance;
    public static MissionPoints instance
    {
        get {
            if (_instance == null) _instance = FindObjectOfType<MissionPoints>();
            return _instance;
        }
    }

    [Serializable]
    public class Point
    {
        public string key;
        public Transform t_point;

        public Point(string newKey, Transform new_t_point)
        {
            key = newKey;
            t_point = new_t_point;
        }
    }
    public List<Point> points;
    Dictionary<string, Transform> Points;

    [ContextMenu("InitPoints")]
    public void InitPoints()
    {
        if (points == null)
        {
            points = new List<Point>();
        }
        else
        {
            points.Clear();
        }
        Points = new Dictionary<string, Transform>();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t_point = transform.GetChild(i);
            // The key is the first run of digits, so a child named Point12 gets 12. Two children
            // with the same digits, such as A3 and B3, make Dictionary.Add throw an
            // ArgumentException.
            var key= Regex.Match(t_point.name, @"[0-9]+").Value;
            points.Add(new Point(key, t_point));
            Points.Add(key, t_point);
        }
    }

    public Transform this[string key] {
        get {
            if (Points == null) InitPoints();

            if (Points.ContainsKey(key))
                return Points[key];
            // Unknown keys return null rather than throwing.
            return null;
        }
    }

    public bool Contains(string key)
    {
        if (Points == null) InitPoints();
        return Points.ContainsKey(key);
    }
}
