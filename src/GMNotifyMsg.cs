/*
 * Shows a localized text notification that slides in by half the label's width and out by the
 * parent widget's width.
 */
using System.Collections;
using UnityEngine;

public class GMNotifyMsg : GMNotify
{
    public LocalChange localChange;

  public void OnPlay(Vector3 initPos, string localID)
  {
        localChange.label.cachedTransform.localPosition = initPos;        
        Play();
        localChange.SetID(localID, LocalChange.LocalTarget.UI);        
        StartCoroutine(In());
  }

  IEnumerator In ()
  {
        // Waits one frame so the label width reflects the new text; a 200-wide label slides to x =
        // -100.
        yield return null;
        float xPos = localChange.label.width * 0.5f;

    TweenStart(localChange.label.cachedGameObject, xPos, this.transform.parent.GetComponent<UIWidget>().width);

    }
}
