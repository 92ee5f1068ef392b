/*
 * Shows one dropped item. Init plays a sound by item part, places the sprite near a target with a
 * random sideways scatter, restarts its tweens, and activates it only when a sprite exists for the
 * ID. OnClose hides it again.
 */
using UnityEngine;

public class GMMaterial : MonoBehaviour 
{
	public SpriteRenderer _spriteRenderer;
	Transform _thisTRS;

	// Use this for initialization
	void Awake () 
	{
		_thisTRS = transform;
	}
	
	public void Init(Transform target, int ID, float delay = 0.0f)
	{
		
		GMData.ItemData data = GMDBData.instance._itemLoader.FindItem(ID);
		
		if(data != null)
		{
			if(data.part == GMData.ITEM_PART.GEM)
			{
				Sound.Manager.PlayEffect("Effect_UI_Drop_Jewel");
			}
			else if(data.part == GMData.ITEM_PART.ORE)
			{
				Sound.Manager.PlayEffect("Effect_UI_Drop_Metal");
			}
		}
		
		Vector3 pos = target.position;
		// x scatters within ±5. The delay also raises y and shifts z by delay * 0.001, so
		// staggered drops are offset from one another.
		pos.x += Random.Range(-5.0f, 5.0f);
		pos.y += delay;
		pos.z += delay * 0.001f;
		_thisTRS.position = pos;
		_spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		UITweener [] tweens= gameObject.GetComponentsInChildren<UITweener>();

		for(int i = 0; i < tweens.Length; ++i)
		{
			tweens[i].delay = delay;	
			tweens[i].ResetToBeginning();
			tweens[i].PlayForward();
		}
		
		Sprite sp = null;
		if(GMDBData.instance._spriteLoader.GetListToDictionaryData().TryGetValue(ID.ToString(), out sp))
		{
			_spriteRenderer.sprite = sp;
			gameObject.SetActive(true);
		}
	}
	
	public void OnClose()
	{
		gameObject.SetActive(false);
	}
}
