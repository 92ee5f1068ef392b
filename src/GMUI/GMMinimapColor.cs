/*
 * Serializable colour and sprite settings for a minimap tab; each part holds an open and a closed
 * colour, and GetColor picks one by selection state.
 */
namespace GMUI
{
    using System;
    using UnityEngine;

    [Serializable]
    public class GMMinimapColor
    {
        public GMMinimapDataColor text;
        public GMMinimapDataColor box;
        public GMMinimapDataColor icon;
        public GMMinimapDataColor bg;

        public string labelLocalID;
        public string boxSpriteName;
        public string iconSpriteName;

    }

    [Serializable]
    public struct GMMinimapDataColor
    {

        public Color openColor;
        public Color closeColor;


        public Color GetColor(bool isSelected)
        {
            return isSelected ? openColor : closeColor;
        }
    }
}
