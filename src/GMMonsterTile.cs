/*
 * Picks the tile sprite for the current map on Start; a key missing from the sprite dictionary
 * throws.
 */
using UnityEngine;

public class GMMonsterTile : MonoBehaviour 
{

	// Use this for initialization
	public SpriteRenderer _spriteRenderer;
	
	void Start () 
	{
		string spriteName = MyUtil.GMConst.GMConstData.GetMonsterTileImageName(GMData.Player.Playdata.MAP);
		
		_spriteRenderer.sprite = GMDBData.instance._spriteLoader.GetListToDictionaryData()[spriteName];
	}
}
