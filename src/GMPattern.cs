/*
 * Holds the blocks of one pattern and picks blocks from it for other code. Blocks are added with
 * AddBlock and removed with DeleteBlock, and PatternDataRefresh prunes destroyed entries before
 * monster searches. The pickers skip the first 25 entries whenever the list holds more than 25.
 * They share _SearchBlockList as a scratch list that each search clears and refills.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMPattern : MonoBehaviour {
	public List<GMBlock> _blockList = new List<GMBlock>();

	/// <summary>
	/// Before the pattern goes away, each GMDwarf below it has its _thisTRS unparented.
	/// </summary>
	void OnDestroy() {
		GMDwarf[] dwarfArr = gameObject.GetComponentsInChildren<GMDwarf> ();

		if (dwarfArr != null) {
			for (int i=0; i < dwarfArr.Length; i++) {
				dwarfArr [i]._thisTRS.parent = null;
			}
		}
	}

	public void AddBlock(GMBlock block) {
		_blockList.Add (block);
	}

	public void PatternDataRefresh() {
		// Walks backwards so that RemoveAt does not shift entries still to be checked; destroyed
		// Unity objects compare equal to null and are dropped here.
		for(int i=_blockList.Count-1; i >= 0; i--) {
			if(_blockList[i] == null) {
				_blockList.RemoveAt(i);
			}
		}
	}

	public void DeletePattern() {
		Destroy (this.gameObject);
	}

	public void DeleteBlock(GMBlock block) {
		// Only a block that was in the list is deleted and reported to GMMapMaker.
		if (_blockList.Remove (block) == true) {
			block.DeleteBlock ();
			PatternDataRefresh ();
			GMMapMaker.Instance.PatternRefresh (this);
		}
	}

    public GMBlock RandomBlock_Monster
    {
        get
        {
            PatternDataRefresh();

			int defPosCnt = 0;

			// With 30 blocks the search covers indexes 25 to 29; with 25 or fewer it starts at 0.
			if (_blockList.Count > 25) {
				defPosCnt = 25;
			}

            // Returns the first monster block in list order, not a random one, and falls back to
            // RandomBlock when none exists.
            for(int i=defPosCnt; i < _blockList.Count; i++)
            {
				if (_blockList [i]._blockType == GMPatternData.BLOCK_TYPE.MONSTER || _blockList [i]._blockType == GMPatternData.BLOCK_TYPE.MONSTER_HIGH) {
					return _blockList [i];
				}
            }

            return RandomBlock;
        }
    }

	public List<GMBlock> _SearchBlockList = new List<GMBlock>();

	public GMBlock RandomBlock {
		get {
			int defPosCnt = 0;

			if (_blockList.Count > 25) {
				defPosCnt = 25;
			}

			_SearchBlockList.Clear ();

			if (_SearchBlockList.Count > 0) {
				return _SearchBlockList [Random.Range (0, _SearchBlockList.Count)];
			}

			// Picks uniformly from defPosCnt to the last index, so the list must hold at least one
			// block.
			int idx = Random.Range (defPosCnt, _blockList.Count);
			return _blockList [idx];
		}
	}

    public GMBlock RandomBlock_touchBlock
    {
        get
        {
			int defPosCnt = 0;

			if (_blockList.Count > 25) {
				defPosCnt = 25;
			}

			_SearchBlockList.Clear ();

			// Collects BLOCK, GEMSTONE and MINERAL blocks past the skipped range; null is returned
			// when none qualify.
			for (int i=defPosCnt; i < _blockList.Count; i++) {
				if (_blockList [i]._blockType == GMPatternData.BLOCK_TYPE.BLOCK || _blockList [i]._blockType == GMPatternData.BLOCK_TYPE.GEMSTONE || _blockList [i]._blockType == GMPatternData.BLOCK_TYPE.MINERAL) {
					_SearchBlockList.Add (_blockList [i]);
				}
			}

			if (_SearchBlockList.Count > 0) {
				return _SearchBlockList [Random.Range (0, _SearchBlockList.Count)];
			}

            return null;
        }
    }


	/// <summary>
	/// Like the touch-block search but limited to plain BLOCK blocks; returns null when none exist.
	/// </summary>
	public GMBlock RandomBlock_OnlyBlock
	{
		get
		{
			int defPosCnt = 0;

			if (_blockList.Count > 25) {
				defPosCnt = 25;
			}

			_SearchBlockList.Clear ();

			for (int i=defPosCnt; i < _blockList.Count; i++) {
				if (_blockList [i]._blockType == GMPatternData.BLOCK_TYPE.BLOCK) {
					_SearchBlockList.Add (_blockList [i]);
				}
			}

			if (_SearchBlockList.Count > 0) {
				return _SearchBlockList [Random.Range (0, _SearchBlockList.Count)];
			}

			return null;
		}
	}

}
