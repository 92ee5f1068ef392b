/*
 * Runtime callbacks that supply an empty string as the user id.
 */
using UnityEngine;

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        public override string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
