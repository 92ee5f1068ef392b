/*
 * Shows a held count as text on the cnt label through SetCnt.
 */
using UnityEngine;
public class GMDragonSlot : MonoBehaviour
{
    public UILabel cnt;
    
	void Start ()
    {

	}
	
    public void SetCnt(int _cnt)
    {

        // 보유 횟수
        cnt.text = _cnt.ToString();
    }
}
