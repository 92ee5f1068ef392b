/*
 * Sets a UILabel's text from GMLocal.Localize, using localTarget to choose the UI, skill, item or
 * talk table and ID as the key. Instances that find a label in Awake join a static list and leave
 * it in OnDestroy, and the static Refresh reapplies text to every listed label. Mix stores format
 * arguments, so that Start and Refresh rebuild the text with them instead of showing the bare
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UILabel))]
public class LocalChange : MonoBehaviour {
	// Single ID
	public UILabel label;

	private static List<LocalChange> _localLabelList = new List<LocalChange>();

	public string ID = string.Empty;

	public LocalTarget localTarget = LocalTarget.UI;

	private string[] mixList = null;

	public enum LocalTarget{
		UI,
		SKILL,
		ITEM,
		TALK
	}

	void Awake(){
		if (label == null) label = GetComponent<UILabel> ();
		if (label == null) {
			Debug.Log ("Error : Local Label Not Found!");
			return;
		}

		label = label.GetComponent<UILabel> ();

		if (label == null) {
			Debug.Log ("Error : Local Label Not Found!");
			return;
		}

		// Registered only when a label exists. Entries are removed in OnDestroy, so Refresh only
		// reaches labels whose objects still exist.
		_localLabelList.Add (this);
	}

	void OnDestroy(){
		_localLabelList.Remove (this);
	}

	void Start () {
		// Arguments stored by a Mix call made before Start take priority over the plain lookup.
		if (mixList != null) {
			Mix (mixList);
		}else{
			label.text = LocalText(localTarget, ID);
		}
	}

	/// <summary>
	/// mixList is left in place, so after any Mix call, Start and Refresh keep formatting the
	/// current ID's text with those stored arguments.
	/// </summary>
	public void SetID(string _ID, LocalTarget target = LocalTarget.UI){
		ID = _ID;
		localTarget = target;
		label.text = LocalText(localTarget, ID);
	}

	public void Mix(params string[] str){
		mixList = str;
		
		label.text = LocalText(localTarget, ID);
		// The looked-up text acts as a format string: "Lv {0}" with Mix("3") becomes "Lv 3". A
		// placeholder index at or past the argument count throws FormatException.
		label.text = string.Format(label.text, mixList);
	}

	private static string LocalText(LocalTarget target, string ID){
		switch (target) {
			case LocalTarget.UI:	return GMLocal.Localize.Text (ID);		
			case LocalTarget.ITEM:	return GMLocal.Localize.TextItem (ID);		
			case LocalTarget.SKILL:	return GMLocal.Localize.TextSkill (ID);		
			case LocalTarget.TALK:	return GMLocal.Localize.TextTalk (ID);		
			// Values outside the four cases show the raw ID.
			default: return ID;
		}
	}

	public static void Refresh(){
		for (int i = 0; i < _localLabelList.Count; i++) {
			if (_localLabelList[i].mixList != null){
				_localLabelList[i].Mix(_localLabelList[i].mixList);
			}else{
				_localLabelList[i].label.text = LocalText(_localLabelList[i].localTarget, _localLabelList[i].ID);
			}
		}
	}
}
