/*
 * Holds a reference to a UI panel; Awake does nothing.
 */
using UnityEngine;

public class GMPlayNotifyMessage : MonoBehaviour
{
    public UIPanel _panel;

    void Awake()
    {
    }
}
