/*
 * One speech bubble. Start shows a localized line over a target transform with a one-time bounce,
 * Wait dims it and End hides it, while GMDwarfTalk calls PositionUpdate every frame to keep it
 * over its speaker and inside the screen.
 */
using UnityEngine;

namespace GMUI
{
    [System.Serializable]
    public class DWARFTalkUI
    {
        public LocalChange localChange;
        public UIPanel talkPanel;
        public UISprite backGround;

        Transform _target;

        /// <summary>
        /// Guards the bounce so that Start, called every frame of a line, plays it only once; Wait,
        /// End and ResetTween clear it.
        /// </summary>
        bool playTween = false;
        public void ResetTween()
        {
            playTween = false;
        }

        public void Start(Transform target, string ID, int depth)
        {
            _target = target;
            localChange.SetID(ID, LocalChange.LocalTarget.UI);
            // Depth comes from the line index, so later lines draw above earlier ones.
            talkPanel.depth = depth;

            talkPanel.cachedGameObject.SetActive(true);
            talkPanel.alpha = 1f;
            

            if (playTween == false)
            {
                localChange.label.cachedTransform.localScale = new Vector3(1f, 0.2f, 1f);
                TweenScale t = TweenScale.Begin(localChange.label.cachedGameObject, 0.2f, Vector3.one);
                t.method = UITweener.Method.BounceIn;
                playTween = true;
            }
        }

        public void Wait()
        {
            talkPanel.alpha = 0.7f;
            ResetTween();
        }

        public void End()
        {
            talkPanel.depth = 0;
            talkPanel.gameObject.SetActive(false);
            ResetTween();
        }

        public void PositionUpdate(GMDwarfTalk talkUI)
        {
            if (talkPanel.cachedGameObject.activeSelf == true && _target != null)
            {
                Vector3 viewPos = GMSceneManager.SceneMgr.PlayScene._mainCamera.WorldToViewportPoint(_target.position);
                viewPos = GMSceneManager.SceneMgr.UiScene._cam.ViewportToWorldPoint(viewPos);
                viewPos.z = 0;
                viewPos.x = viewPos.x + talkUI.Offset.x;
                viewPos.y = viewPos.y + talkUI.Offset.y;

                talkPanel.cachedTransform.position = viewPos;
                

                // If the panel's distance from centre plus its width passes half the root's manual
                // width, the label shifts half its own width toward the centre: a panel on the
                // left moves its label right, one on the right moves it left. Otherwise the
                // label's x returns to 0.
                float max = Mathf.Abs(talkPanel.cachedTransform.localPosition.x) + talkPanel.GetViewSize().x;

                if ((max) > talkUI.root.manualWidth * 0.5f)
                {
                    float offset = localChange.label.localSize.x * 0.5f;
                    localChange.label.cachedTransform.localPosition = talkPanel.cachedTransform.localPosition.x < 0 ?
                        new Vector3(offset, localChange.label.cachedTransform.localPosition.y, 0) :
                        new Vector3(-offset, localChange.label.cachedTransform.localPosition.y, 0);
                }
                else
                {
                    localChange.label.cachedTransform.localPosition = Vector3.up * localChange.label.cachedTransform.localPosition.y;
                }
            }
        }
    }
}
