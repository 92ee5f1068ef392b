/*
 * Starts a chest's LIGHT animator flag off, then turns it on after a random 4 to 6 second wait
 * each time LightOff runs.
 */
using UnityEngine;
using System.Collections;

public class GMChest : MonoBehaviour 
{
	public Animator _animator;

	// Use this for initialization
	void Start () 
	{
		LightOff();
	}
	
	IEnumerator Light()
	{
		yield return new WaitForSeconds(Random.Range(4.0f,6.0f));
		_animator.SetBool("LIGHT", true);
	}
	
	public void LightOff()
	{
		_animator.SetBool("LIGHT", false);
		StartCoroutine(Light());
	}
}
