/*
 * MonoBehaviour whose Awake does nothing.
 */
using UnityEngine;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        private void Awake()
        {
        }
    }
}
