/*
 * Static name-to-transform registry for tutorial targets: the first registration of a name wins,
 * later ones are ignored, and Get returns null for an unknown name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GMUI
{
    static public class Tutorial
    {
        static Dictionary<string, Transform> Item = new Dictionary<string, Transform>();
        static public void Add(string key, Transform trs)
        {
            if (Item.ContainsKey(key) == false)
            {
                Item.Add(key, trs);
            }
        }
        static public Transform Get(string key)
        {
            Transform trs = null;
            return Item.TryGetValue(key, out trs) ? trs : null;
        }
    }
}
