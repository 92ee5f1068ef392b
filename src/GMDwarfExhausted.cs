using UnityEngine;

/// <summary>
/// Pooled marker over an exhausted dwarf; it stays on the dwarf until its rest timer runs out.
/// </summary>
public class GMDwarfExhausted : MonoBehaviour
{
	private GMDwarf _dwarf;

	public void SetPosition(GMDwarf dwarf)
	{
		_dwarf = dwarf;
		transform.position = dwarf._thisTRS.position;
		gameObject.SetActive(true);
	}

	void LateUpdate()
	{
		if (_dwarf != null && _dwarf._character != null && _dwarf._character.hospital_ST_Time > 0)
		{
			transform.position = _dwarf._thisTRS.position;
		}
		else
		{
			_dwarf = null;
			gameObject.SetActive(false);
		}
	}
}
