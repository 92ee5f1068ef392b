/*
 * Plays a chain of logo fades before the intro. GMIntro is disabled in Awake so its Start waits.
 * Each logo fades in over one second, Out fades it out after a one-second delay, and NextLogo
 * moves on until every logo has shown. It then enables GMIntro, which lets its Start run.
 */
using UnityEngine;

public class GMLogo : MonoBehaviour {
  public GMIntro intro;
  public UI2DSprite[] LogoObject;
  int cnt;
  void Awake()
  {
    intro.enabled = false;
  }

	void Start () {
    for(int i = 0; i < LogoObject.Length; i++)
    {
      LogoObject[i].gameObject.SetActive(false);
      LogoObject[i].alpha = 0;
    }

    DukeManager.Instance.Retention("BI");
    DukeManager.Instance.OPSFisrt("BI");
    NextLogo();
  }
  void NextLogo()
  {
    if( cnt < LogoObject.Length )
    {
      LogoObject[cnt].gameObject.SetActive(true);
      TweenAlpha tween = TweenAlpha.Begin(LogoObject[cnt].gameObject, 1.0f, 1f);
      tween.eventReceiver = gameObject;
      tween.callWhenFinished = "Out";
      // Only the first logo waits an extra second before it fades in.
      if(cnt == 0)
      {
        tween.delay = 1.0f;
      }
    }
    else
    {
      intro.enabled = true;
    }
  }
  void Out()
  {
    // cnt is incremented after the current logo is picked, so the next NextLogo call shows the
    // following logo.
    TweenAlpha tween = TweenAlpha.Begin(LogoObject[cnt++].gameObject, 1.0f, 0f);
    tween.delay = 1.0f;
    tween.eventReceiver = gameObject;
    tween.callWhenFinished = "NextLogo";
  }
}
