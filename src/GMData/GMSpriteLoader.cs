/*
 * Keeps a serialized list of sprites with their names and serves them as a name-to-sprite
 * dictionary. AddSprite records each sprite under its own name, and the lookup is built from that
 * list on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

public class GMSpriteLoader : ScriptableObject
{
    public List<SpriteData> _spriteList = new List<SpriteData>();

    /// <summary>
    /// Lookup cache that is filled only while empty. Once it has entries, later AddSprite or
    /// ClearSprite calls don't change it.
    /// </summary>
    private Dictionary<string, Sprite> _dicData = new Dictionary<string, Sprite>();

    public void ClearSprite()
    {
        _spriteList.Clear();
    }

    public void AddSprite(Sprite sprite)
    {
        SpriteData spriteData = new SpriteData();
        spriteData.sprite = sprite;
        spriteData.fileName = sprite.name;

        _spriteList.Add(spriteData);
    }

    public Dictionary<string, Sprite> GetListToDictionaryData()
    {
        if (_dicData.Count <= 0)
        {
            for (int i = 0; i < _spriteList.Count; i++)
            {
                // Duplicate names keep the first sprite in list order.
                if (_dicData.ContainsKey(_spriteList[i].fileName))
                    continue;

                _dicData.Add(_spriteList[i].fileName, _spriteList[i].sprite);
            }
        }

        return _dicData;
    }
}

namespace GMData
{
    [System.Serializable]
    public class SpriteData
    {
        public Sprite sprite;
        public string fileName = string.Empty;
    }
}
