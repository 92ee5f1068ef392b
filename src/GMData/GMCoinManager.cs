/*
 * Spawns randomly picked coin prefabs at a position through a static instance set in Awake; calls
 * made before that do nothing.
 */
using UnityEngine;
using GMData;

public class GMCoinManager : MonoBehaviour {

	static GMCoinManager instance = null;
	public CoinManagerData _1CoinPrefab;

	void Awake() {
		instance = this;
	}

	public static void MakeItem(Vector3 pos, int cnt) {
		if (instance != null) {
				int min = Mathf.Min(0, 1);
				// Spawns at most one fewer coin than there are prefabs; for example, 5 prefabs and
				// cnt 10 give 4.
				min = Mathf.Min (cnt, instance._1CoinPrefab._coinPrefab.Length-1);
				for (int i=0; i < min; i++) {
					instance._1CoinPrefab.MakeItem (pos);
				}
		}
	}
}

namespace GMData {
	[System.Serializable]
	public class CoinManagerData {
		public Transform[] _coinPrefab;

		public void MakeItem(Vector3 pos) {
			Transform coin = _coinPrefab [Random.Range (0, _coinPrefab.Length)];

			if (coin != null) {
				Transform tr = MyUtil.UnityResources.Instantiate<Transform> (coin);

				if (tr != null) {
					tr.position = pos;
				}
			}
		}
	}
}
