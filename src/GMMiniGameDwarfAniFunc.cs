/*
 * Passes SetState and Mining calls from the object it is attached to on to the linked mineral
 * mini-game popup, handing the state value through unchanged.
 */
using UnityEngine;

public class GMMiniGameDwarfAniFunc : MonoBehaviour {

    public Popup.GMMineralMiniGamePopup _popup;

    public void SetState(int state)
    {
        _popup.SetState(state);
    }

       
    public void Mining()
    {
        _popup.Minning();
    }

}
