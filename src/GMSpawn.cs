/*
 * Named object pools. On Awake each GMSpawn registers itself in a static dictionary under
 * SpawnpoolName and pre-creates MakeCount inactive copies of _prefab. GetSpawn<T> finds the pool
 * by name and returns a component of an inactive item, creating a new item when every existing one
 * is active. Items come back still inactive, so a caller must activate them, or the same item is
 * handed out again.
 */
using MyUtil;
using System.Collections.Generic;
using UnityEngine;

public class GMSpawn : MonoBehaviour
{    
    /// <summary>
    /// 풀링에 활용됨
    /// </summary>
    public Transform _prefab;
    Transform _thisTRS;
    public int MakeCount = 10;
    public string SpawnpoolName = string.Empty;

    List<Transform>_itemList = new List<Transform>();
    static Dictionary<string, GMSpawn> _spawnDic = new Dictionary<string,GMSpawn>();

    void Awake()
    {
        // Pools are keyed by name, so a later pool with the same SpawnpoolName replaces the
        // earlier one's entry.
        _spawnDic[SpawnpoolName] = this;
        _thisTRS = transform;
        for (int i = 0; i < MakeCount; i++)
        {
            MakeItem();
        }
    }

    Transform MakeItem()
    {
        Transform obj = MyUtil.UnityResources.Instantiate<Transform>(_prefab, _thisTRS);
        obj.gameObject.SetActive(false);
        _itemList.Add(obj);
        return obj;
    }

    Transform FindItem()
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            Transform obj = _itemList[i];
            // Null entries, such as destroyed items, are skipped. Active ones count as in use.
            if (obj!=null && !obj.gameObject.activeSelf)
            {
                return obj;
            }
        }

        // When no free item exists, the pool grows by one.
        return MakeItem();
    }


    public static T GetSpawn<T>(string SpawnName)
    {        
        GMSpawn spawn = null;
        _spawnDic.TryGetValue(SpawnName, out spawn);
        if (spawn != null)
        {
            Transform obj = spawn.FindItem();
            if (obj != null)
            {
                return spawn.FindItem().GetComponent<T>();
            }
            else
            {
                return default(T);
            }
        }
        else
        {
            // An unknown pool name yields default(T), which is null for reference types.
            return default(T);
        }        
    }
}
