/*
 * Serializable list of integer recipe entries, starting empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace GMSvData
{
    [Serializable]
    public class RecipeSvData
    {
        public List<int> reicpeList = new List<int>();
    }
}
