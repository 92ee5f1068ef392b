/*
 * Exposes the boss and player anchors that GMMapBackground reads from the bottom stage piece.
 */
using UnityEngine;

public class GMBotContainer : MonoBehaviour {


    public Transform bossPos;
	public Transform[] playerPos;
}
