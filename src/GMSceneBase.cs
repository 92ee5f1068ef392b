/*
 * Base for scene roots whose Init runs the overridable initialize step at most once.
 */
using UnityEngine;

public class GMSceneBase : MonoBehaviour
{
    private bool _initialize = false;

    public void Init()
    {
        if (!_initialize)
        {
            initialize();
        }
        _initialize = true;
    }

    protected virtual void initialize() { }
}
