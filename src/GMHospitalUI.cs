/*
 * Manages a fixed pool of GMHospitalSlot rows under a grid, giving a free row to each party member
 * who is injured or exhausted and stacking the shown rows with a short tween. Rows are never
 * created: Awake collects the grid's children, and when all rows are in use a new patient gets no
 * row. _addItemList holds the shown rows in the order they were added, which Reposition turns into
 * heights.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMHospitalUI : MonoBehaviour {
	public UIGrid grid;

    List<GMHospitalSlot> slotList = new List<GMHospitalSlot>();
    List<GameObject> _addItemList = new List<GameObject>();

    void Awake()
    {
        Transform grdid_target = grid.transform;
        int childCount = grdid_target.childCount;

        for (int i = 0; i < childCount; ++i)
        {
            Transform child = grdid_target.GetChild(i);
            slotList.Add(child.GetComponent<GMHospitalSlot>());
            child.gameObject.SetActive(false);
        }
    }

    //----------------------------------------------------------------------------- Operation
    private GMHospitalSlot NewSlot
    {
        // A free slot is any inactive one; the first in child order is used.
        get { return slotList.Find(x => !x.gameObject.activeSelf); }
    }

    private GMHospitalSlot FindSlot(GMData.Character character)
    {
        return slotList.Find(x => x._character == character);
    }

    public void PartyRefresh()
    {
        _addItemList.Clear();

        for (int i = 0; i < slotList.Count; ++i)
            slotList[i].Close();

        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
        {
            if (GMData.Player.party.GetPartyList[i] == null) continue;

            // Injury is checked first, so a character who is both injured and exhausted shows as
            // injured.
            if (GMData.Player.party.GetPartyList[i].hospital_HP_Time > 0f)
            {
                InHospital(GMData.Player.party.GetPartyList[i]);
            }
            else if (GMData.Player.party.GetPartyList[i].hospital_ST_Time > 0f)
            {
                InExhausted(GMData.Player.party.GetPartyList[i]);
            }
        }
    }

	public void InHospital(GMData.Character character)
	{
        // A character who already has a slot is not added twice.
        if (FindSlot(character) == null)
        {
            GMHospitalSlot slot = NewSlot;

            if (slot != null)
            {
                slot.SetHospital(character);
                _addItemList.Add(slot.gameObject);
                Reposition();
            }
        }
	}
	
	public void InExhausted(GMData.Character character)
	{
        if (FindSlot(character) == null)
        {
            GMHospitalSlot slot = NewSlot;

            if (slot != null)
            {
                slot.SetExhausted(character);
                _addItemList.Add(slot.gameObject);
                Reposition();
            }
        }
	}
	
	public void Out(GMData.Character character)
	{
        GMHospitalSlot slot = FindSlot(character);

		if(slot != null) 
		{
			slot._character = null;
			slot.Close();
            _addItemList.Remove(slot.gameObject);

            Reposition();
		}
	}

    void Reposition()
    {
        for (int i = 0; i < _addItemList.Count; ++i)
        {
            // The first row added sits highest: with three rows the heights are 160, 80 and 0.
            float pivot = (_addItemList.Count - 1)* 80 - (i*80);
            TweenPosition.Begin(_addItemList[i].gameObject, 0.2f, Vector3.up * pivot);
        }
    }
}
