/*
 * Serializable pair of an ID and its text, both null by default.
 */
using UnityEngine;

namespace GMLocal
{
    [System.Serializable]
    public struct LocalData
    {
        // 아이디
        public string ID;
        // 텍스트
        public string TEXT;
    }
}
