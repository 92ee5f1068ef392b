/*
 * The same two callbacks again, but nested, so the interface's full name differs.
 */
using UnityEngine;
using IgaworksUnityAOS;
namespace IgaworksUnityAOS
{
	namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
    {
		interface IgawLiveOpsPopupUnityEventListener
		{
			void onPopupClick ();
			void onCancelPopupBtnClick ();
		}
	}
}
