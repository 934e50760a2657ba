/*
 * Serializable record of one save: level and diggin-set names, digger position, int-keyed tunnel
 * and diggin maps, and a time value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class saveData
{
    public string m_LevelName { get; set; }
    public string m_DigginSet { get; set; }
    public Vector2 m_DiggerLocation { get; set; }
    public SortedDictionary<int, int> m_tunnels { get; set; }
    public Dictionary<int, string> m_diggins { get; set; }
    public Double m_time { get; set; }
}
