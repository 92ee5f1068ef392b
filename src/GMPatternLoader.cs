/*
 * Converts CSV tables into 5x5 block layouts, with one GMPatternFloor for each TextAsset. Every
 * five CSV rows make one pattern. Columns A1 to A5 fill Block_low and B1 to B5 fill Block_high,
 * row by row, and the Step column supplies the map code. Floors 0 and 1 are returned by the normal
 * and high monster getters, and RandomPattern picks one pattern from a floor at random.
 */
using UnityEngine;
using System.Collections.Generic;
using CSVLoader;
[System.Serializable]
public class GMPatternData 
{ 
	public enum BLOCK_TYPE
	{
		BLOCK,
		MINERAL,  		
		GEMSTONE,   	
		TREASURE_CHEST, 
		MONSTER,
		MONSTER_HIGH,

		MAX,
	}
	public string MAP_CODE = string.Empty;

	public BLOCK_TYPE[]	Block_low		= new BLOCK_TYPE [25];
	public BLOCK_TYPE[]	Block_high		= new BLOCK_TYPE [25];

	/// <summary>
	/// Matching ignores case, so "mo" gives MONSTER; unknown or empty codes fall back to BLOCK.
	/// </summary>
	public static BLOCK_TYPE ConverToBlockType( string Name)
	{
		Name = Name.ToUpper ();
		switch (Name) {
		case "BL":
			return BLOCK_TYPE.BLOCK;
		case "MO":
			return BLOCK_TYPE.MONSTER;
		case "MH":
			return BLOCK_TYPE.MONSTER_HIGH;
		case "MI":
			return BLOCK_TYPE.MINERAL;
		case "GS":
			return BLOCK_TYPE.GEMSTONE;
		case "TC":
			return BLOCK_TYPE.TREASURE_CHEST;
		}

		return BLOCK_TYPE.BLOCK;
	}
}

[System.Serializable]
public class GMPatternFloor
{
	public List<GMPatternData> BlockData = new List<GMPatternData>();

	public GMPatternData RandomPattern
	{
		get
		{
			// Picks an index from 0 to Count - 1. With an empty list Range(0, 0) gives 0, and
			// indexing then throws ArgumentOutOfRangeException.
			return BlockData[Random.Range(0, BlockData.Count)];
		}	
	}
}

public class GMPatternLoader : ScriptableObject {
    [SerializeField]
    private GMPatternFloor[] floor;

	public void LoadData(TextAsset[] textAsset)
	{
		// A null array leaves the floors from any earlier load in place.
		if( textAsset != null)
		{
			floor = new GMPatternFloor[textAsset.Length];
			for (int i = 0; i < textAsset.Length; i++)
			{
				floor[i] = new GMPatternFloor();

				List<Dictionary<string, object>> csvData = ZKCSV.Read (textAsset[i]);
		        GMPatternData pattern = null;

		        // Integer division drops the leftover rows: 12 rows make 2 patterns, and the last
		        // 2 rows are ignored.
		        for(int j = 0; j < csvData.Count / 5; j++)
		        {
					pattern = new GMPatternData();

					for(int k = 0; k < 5; k++)
					{
						for(int z = 0; z < 5; z++)
						{
							string temp = string.Empty;
							switch (z)
							{
							case 0:
								temp = "A1";
								break;
							case 1:
								temp = "A2";
								break;
							case 2:
								temp = "A3";
								break;
							case 3:
								temp = "A4";
								break;
							case 4:
								temp = "A5";
								break;
							}
							// Row k of pattern j is CSV row j*5+k, and the cell lands at k*5+z;
							// for example, j=1, k=2, z=3 reads CSV row 7 into slot 13.
							pattern.Block_low[(k * 5) + z] = GMPatternData.ConverToBlockType 
							(
								csvData[(j * 5) + k][temp].ToString()
							);

						}
						for(int z = 0; z < 5; z++)
						{
							string temp = string.Empty;
							switch (z)
							{
							case 0:
								temp = "B1";
								break;
							case 1:
								temp = "B2";
								break;
							case 2:
								temp = "B3";
								break;
							case 3:
								temp = "B4";
								break;
							case 4:
								temp = "B5";
								break;
							}
							
							pattern.Block_high[(k * 5) + z] = GMPatternData.ConverToBlockType 
							(
								csvData[(j * 5) + k][temp].ToString()
							);
						}

						// Only non-empty Step cells count, so the last one in the five rows sets
						// the map code.
						string mapcode = csvData[(j * 5) + k]["Step"].ToString();
						if(!string.IsNullOrEmpty(mapcode))
						{
							pattern.MAP_CODE = mapcode;
						}
					}

					floor[i].BlockData.Add(pattern);
		        }
			}
		}
	}

	public GMPatternFloor GetPattern_NormalMonster()
	{	
		// Needs at least one loaded asset; the next getter needs two.
		return (floor != null) ? floor[0] : null;
	}	

	public GMPatternFloor GetPattern_HeightMonster()
	{		
		return (floor != null) ? floor[1] : null;
	}

	public GMPatternFloor[] GetPattern()
	{		
		return (floor != null) ? floor : null;
	}
}
