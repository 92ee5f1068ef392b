using UnityEngine;

/// <summary>
/// Pooled hit effect on a mined block; like every pooled particle it returns to the pool by
/// deactivating once its particle stops.
/// </summary>
public class GMMiningEffect : GMParticleEffect
{
	public float randomRange = 3f;

	/// <summary>
	/// Automatic hits (dwarves, auto click) are spread by up to randomRange so repeated hits do not
	/// stack on one spot; a tap lands exactly on the block.
	/// </summary>
	public void PlayEffect(Vector3 pos, bool isRandomPos)
	{
		if (isRandomPos)
		{
			pos.x += Random.Range(-randomRange, randomRange);
			pos.y += Random.Range(-randomRange, randomRange);
		}

		transform.position = pos;
		gameObject.SetActive(true);
	}
}
