/*
 * Root of the play scene, owning the main camera and its moves. Awake sets the language and
 * registers with SceneMgr. initialize, run later through Init, spawns the map and spawn-pool
 * prefabs, starts sound and the first BGM, and caches the camera's orthographic size so
 * OrthographicSizeCameraInit can restore it. Each camera move tweens a throwaway helper object,
 * and a coroutine copies the helper's position to the camera every frame.
 */
using Sound;
using System.Collections;
using UnityEngine;

public class GMPlayScene : GMSceneBase
{
    public Transform _mainCameraTRS;
    public Camera _mainCamera;
    private float _mainCameraOrthographicSize = 115f;
    public GMSnakeCamera _snakeCamera;

    GameObject target;

    void Awake()
    {
        GMLocal.Localize.SetLocal(GMData.LANGUAGE_TYPE.KOR);
        GMSceneManager.SceneMgr.InitPlayScene(this);
    }

    protected override void initialize()
    {
        Instantiate(Resources.Load("Prefab/MapMaker"));
        Instantiate(Resources.Load("Prefab/SpawnPool"));
        Manager.Init(GetComponent<AudioListener>(), this);
        Manager.ChangeBGM("BGM_1");
        _mainCameraOrthographicSize = _mainCamera.orthographicSize;
    }

    public void InitCameraPos()
    {
        GMSceneManager.SceneMgr.PlayScene._mainCameraTRS.localPosition = new Vector3(0f, 60f, -100f);
    }

    /// <summary>
    /// Tweens a new helper from the camera's local position to (0, 0, -100) over one second, 60
    /// units below where InitCameraPos puts it; when the tween ends, its MoveOK message goes to the
    /// helper's GMCameraMoveOK.
    /// </summary>
    public void StartCamera()
    {
        target = new GameObject();
        target.AddComponent<GMCameraMoveOK>();
        TweenPosition tweenPosition = target.AddComponent<TweenPosition>();
        tweenPosition.from = _mainCameraTRS.localPosition;
        tweenPosition.to = new Vector3(0f, 0f, -100f);
        tweenPosition.duration = 1f;
        tweenPosition.method = UITweener.Method.EaseIn;
        tweenPosition.callWhenFinished = "MoveOK";
        tweenPosition.eventReceiver = target;
        StartCoroutine(TraceCameraCoroutine(target.transform));
    }

    public void MoveCamera(Vector3 pos)
    {
        target = new GameObject();
        target.AddComponent<GMCameraMoveOK>();
        TweenPosition tweenPosition = target.AddComponent<TweenPosition>();
        tweenPosition.from = _mainCameraTRS.localPosition;
        tweenPosition.to = pos;
        tweenPosition.duration = 0.6f;
        tweenPosition.method = UITweener.Method.EaseIn;
        tweenPosition.callWhenFinished = "MoveOK";
        tweenPosition.eventReceiver = target;
        StartCoroutine(TraceCameraCoroutine(target.transform));
    }

    /// <summary>
    /// Writes the helper's position into the camera only while target still names this helper, so a
    /// newer StartCamera or MoveCamera call takes over and the older coroutines stop moving the
    /// camera.
    /// </summary>
    IEnumerator TraceCameraCoroutine(Transform targetTRS)
    {
        while (target != null && targetTRS != null)
        {
            if (target == targetTRS.gameObject)
            {
                _mainCameraTRS.position = targetTRS.position;
            }
            yield return null;
        }
    }

    public void OrthographicSizeCameraInit()
    {
        _mainCamera.orthographicSize = _mainCameraOrthographicSize;
    }

    public static bool isCameraLoad = false;
    public void CameraIn(System.Action nextFunc)
    {
        StartCoroutine(CameraInCoroutine(nextFunc));
    }

    /// <summary>
    /// Each frame shrinks the size by the fraction deltaTime*5; at 60 fps that is about 8%, so 115
    /// falls to 5 after roughly 38 frames. A size already at 5 or less runs nextFunc at once.
    /// </summary>
    IEnumerator CameraInCoroutine(System.Action nextFunc)
    {
        while (_mainCamera.orthographicSize > 5f)
        {
            yield return null;
            _mainCamera.orthographicSize = Mathf.Lerp(_mainCamera.orthographicSize, 0f, Time.deltaTime * 5f);
        }

        if (nextFunc != null)
        {
            nextFunc();
        }
    }
}
