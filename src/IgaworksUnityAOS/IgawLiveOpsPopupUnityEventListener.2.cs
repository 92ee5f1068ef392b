/*
 * Declares two parameterless callbacks: the popup clicked, and its cancel button clicked.
 */
using UnityEngine;

namespace IgaworksUnityAOS
{
	interface IgawLiveOpsPopupUnityEventListener
	{
		void onPopupClick ();
		void onCancelPopupBtnClick ();
	}
}
