using System;
using System.Collections.Generic;
using UnityEngine;

// Scritpable Object that contains a list of Stats
public class StatList : ScriptableObject
{
    /// <summary>
    /// Entries keep only type and value; base values are rebuilt when loaded.
    /// </summary>
    public List<App.Stat> list = new List<App.Stat>();
}
