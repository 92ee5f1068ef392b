/*
 * Shows a character face with localized text, sliding the face in by half their combined width
 * after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GMNotifyRecovery : GMNotify
{
    public UI2DSprite sprite2d;
    public LocalChange localChange;

    public void OnPlay(Vector3 initPos, int charID, int tier, string localID)
    {
        sprite2d.sprite2D = MyUtil.GMConst.GMConstData.GetCharacterFaceSprite(charID, tier-1);
        sprite2d.cachedTransform.localPosition = initPos;
        localChange.SetID(localID, LocalChange.LocalTarget.UI);

        Play();
        StartCoroutine(In());
    }

    IEnumerator In()
    {        
        yield return null;
        // A 150-wide label with a 50-wide sprite gives (150 + 50) * 0.5 = 100.
        float xPos = (localChange.label.width + sprite2d.width) * 0.5f;

        TweenStart(sprite2d.cachedGameObject, xPos, this.transform.parent.GetComponent<UIWidget>().width);

    }
}
