/*
 * Sets up a monster's animator from its database entry. Once Init has run, it reapplies State 100
 * each time the object is enabled again.
 */
using UnityEngine;

public class GMMonster : MonoBehaviour 
{
	public int ID;
	public Animator _animator;
	private bool isInit = false;

	public void Init(int id)
	{
		isInit = true;
		GMData.MonsterDB monster = GMDBData.instance._monsterLoader.FindItem(id);
		
		if(monster != null)
		{
			if(_animator != null)
			{
				_animator.runtimeAnimatorController = monster.controller;
				_animator.SetInteger("State", 100);
				_animator.SetInteger("Sub", monster.GetRandomMonsterID);
			}
			// ID changes only when the lookup finds a monster.
			ID = id;
		}
	}

    void OnEnable()
    {
		if(isInit && _animator != null)
		{
	    	_animator.SetInteger("State", 100);
		}
    }
}
