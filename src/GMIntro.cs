/*
 * Decides at start whether to show the intro. The PlayerPrefs key IntroPlay defaults to "N", which
 * means the intro still has to play, so the audio and the first tutorial panel open. Any other
 * value loads the PLAY scene directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GMIntro : MonoBehaviour {
  /// <summary>
  /// This flag is set to true in Start whichever branch is taken. GMMapMaker reads it when it fills
  /// the last pattern.
  /// </summary>
  public static bool isIntroSceneStart = false;
  public static bool IsIntro{
    get{
      return PlayerPrefs.GetString("IntroPlay", "N").Equals("N");
    }
    set{
      PlayerPrefs.SetString("IntroPlay", value ? "N" : "Y");
    }
  }

  public Transform tutorialPanelTRS;
  public GameObject introAudio;
  
  // Use this for initialization
  public void Start () {
    isIntroSceneStart = true;
    if(IsIntro == true){
      introAudio.SetActive(true);
      GMTutorialManager.OnOpenTutorial(tutorialPanelTRS, 0);
    } else{
      SceneManager.LoadScene("PLAY");
    }
  }
}
