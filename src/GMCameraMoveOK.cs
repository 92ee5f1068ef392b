/*
 * Removes its own GameObject from the scene when MoveOK is invoked.
 */
using UnityEngine;

public class GMCameraMoveOK : MonoBehaviour {
	public void MoveOK()
	{
		Destroy(gameObject);
	}
}
