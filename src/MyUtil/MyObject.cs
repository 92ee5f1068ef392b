/*
 * Static helpers that parse strings to numbers with a zero fallback, toggle GameObjects or
 * components that may be null, and set layers down a hierarchy.
 */
using UnityEngine;

namespace MyUtil
{
	public static class MyObject
	{
		public static float StringToFloat(string obj)
		{
			if(!string.IsNullOrEmpty(obj))
			{
				// Floats parse with the invariant culture, so "1.5" reads the same on every device
				// locale. Non-numeric text throws FormatException.
				return float.Parse(obj, System.Globalization.CultureInfo.InvariantCulture);
			}
			return 0.0f;
		}
		
		public static int StringToint(string obj)
		{
			if(!string.IsNullOrEmpty(obj))
			{
				return int.Parse(obj);
			}
			return 0;
		}
		
		public static void SetGameObjectEnable(MonoBehaviour mono, bool enable = false)
		{
			if(mono != null)
			{
				mono.gameObject.SetActive(enable);
			}
		}
		
		public static void SetGameObjectEnable(GameObject obj, bool enable = false)
		{
			if(obj != null)
			{
				obj.SetActive(enable);
			}
		}
		
		public static void SetComponentEnable(MonoBehaviour mono, bool enable = false)
		{
			if(mono != null)
			{
				mono.enabled = enable;
			}
		}
		
		/// <summary>
		/// With childAll, the call recurses so every descendant at any depth gets the layer; trs
		/// itself must not be null.
		/// </summary>
		public static void SetObjectLayer(Transform trs, int layer, bool childAll = false)
		{
			trs.gameObject.layer = layer;
			
			if(childAll)
			{
				for(int i = 0; i < trs.childCount; ++i)
				{
					SetObjectLayer(trs.GetChild(i), layer, childAll); 
				}
			}
		}
	}
	

}
