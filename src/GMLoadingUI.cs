/*
 * Awake stores the most recently awakened instance in a static field, so other code can reach its
 * label.
 */
using UnityEngine;

public class GMLoadingUI : MonoBehaviour {
  public static GMLoadingUI _loadingUI = null;
  public UILabel label;

  void Awake(){
    _loadingUI = this;
  }
	
}
