/*
 * Reads the hp column of a CSV asset into an int array, one entry per row in row order; rows 100
 * and 250 give [100, 250]. Every hp cell must be an integer.
 */
using UnityEngine;
using System.Collections.Generic;
using MyUtil;

public class GMSculptHPLoader
{
    public int[] GetHPList(TextAsset HPCsv)
    {
        List<Dictionary<string, object>> data = ZKCSV.Read(HPCsv);
        int size = data.Count;

        int[] retArray = new int[size];

        int index = 0;

        foreach (Dictionary<string, object> d in data)
        {
            retArray[index++] = int.Parse(d["hp"].ToString());
        }

        return retArray;
    }
}
