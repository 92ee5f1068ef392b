/*
 * Registers scene objects the tutorial can point at and gates them on tutorial progress. During
 * the intro flow, Awake stores each object in a static name-keyed dictionary and a list and shows
 * its lock overlay; otherwise it only hides the lock. Init shows, locks or hides the object from
 * showID against the saved tutorial ID, or from its terms type's completion flag. LoadRefresh
 * reruns Init on every registered object that is still active, and FindItem returns a registered
 * object by name and hides the lock sprite on the menu buttons it lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GMTUtorialContainer : MonoBehaviour {

    public int showID;
    public GMTutorialManager.TutorialTermsType key = GMTutorialManager.TutorialTermsType.MAP3;
	public GameObject lockObject;

	/// <summary>
	/// Keyed by GameObject name, so a later registered object with the same name replaces the
	/// earlier entry in Awake.
	/// </summary>
	static Dictionary<string, GameObject> objList = new Dictionary<string, GameObject>();
	static List<GameObject> copyObjList = new List<GameObject>();

	static public void LoadRefresh()
	{
		for (int i = 0; i < copyObjList.Count; i++) {
			if(copyObjList[i] != null && copyObjList[i].gameObject.activeSelf) {
				copyObjList[i].GetComponent<GMTUtorialContainer>().Init();
			}
		}

	}

    void Awake()
    {
		if (!GMIntro.isIntroSceneStart) {
			if(lockObject != null) {lockObject.SetActive(false);}
			return;
		}
        objList[this.gameObject.name] = this.gameObject;
		copyObjList.Add(this.gameObject);
        if(lockObject != null) {lockObject.SetActive(true);}
    }

	public void Init()
	{
		if (showID > 0) {
			// A positive showID unlocks only once the saved ID reaches it: showID 3 with
			// TutoriaSaveID 2 stays locked, or the object is hidden when it has no lock object.
			if(showID > GMTutorialManager.TutoriaSaveID) {
				if(lockObject != null) {
					lockObject.SetActive(true);
				} else {
					this.gameObject.SetActive(false);
				}
			} else {
				if(lockObject != null) {lockObject.SetActive(false);}
			}
		} else {
			for (int i = 0; i < (int)GMTutorialManager.TutorialTermsType.MAX; i++) {
				if(((GMTutorialManager.TutorialTermsType)i).ToString().Equals(key.ToString())) {
					GMTutorialManager.TutorialTermsData data = GMTutorialManager.GetTutorialData((GMTutorialManager.TutorialTermsType)i);
					this.gameObject.SetActive(data.COMPLETE);
				}
			}
		}

    }
    static public GameObject FindItem(string ID)
    {
        GameObject _OBJ = null;
        Transform _TRS = null;
        if (objList.TryGetValue(ID, out _OBJ))
        {
            switch (_OBJ.name.ToUpper())
            {
                case "MYINFO BTN SPRITE":
                case "INVENTORY BTN SPRITE":
                case "PARTY BTN SPRITE":
                case "SMITHY BTN SPRITE":
                case "SHOP BTN SPRITE":
                    _TRS = _OBJ.transform.Find("lock Sprite");
                    break;
            }
            if (_TRS != null) _TRS.gameObject.SetActive(false);
            return _OBJ;
        }
        else return null;
    }
}
