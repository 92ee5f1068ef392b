/*
 * Creates an instance from a Transform prefab or a Resources path and returns the component of
 * type T on the new root. Each shorter overload fills in zero position, unit scale and zero
 * rotation, then forwards to the five-argument version. The string versions load the prefab with
 * Resources.Load and then call the Transform version.
 */
using UnityEngine;

namespace MyUtil
{
	public class UnityResources 
	{
		public UnityResources ()
		{
		}
		
		public static T Instantiate<T>(Transform prefab) where T:Component
		{
			return Instantiate<T>(prefab, null, Vector3.zero, Vector3.one, Vector3.zero);
		}
		
		public static T Instantiate<T>(Transform prefab, Transform parent) where T:Component
		{
			return Instantiate<T>(prefab, parent, Vector3.zero, Vector3.one, Vector3.zero);
		}
		
		public static T Instantiate<T>(Transform prefab, Transform parent, Vector3 pos) where T:Component
		{
			return Instantiate<T>(prefab, parent, pos, Vector3.one, Vector3.zero);
		}
		
		public static T Instantiate<T>(Transform prefab, Transform parent, Vector3 pos, Vector3 scl) where T:Component
		{
			return Instantiate<T>(prefab, parent, pos, scl, Vector3.zero);
		}
		
		public static T Instantiate<T>(Transform prefab, Transform parent, Vector3 pos, Vector3 scl, Vector3 eulerAngles) where T:Component
		{
			// A null prefab returns null without creating anything. If the new root lacks T,
			// GetComponent returns null but the created object stays in the scene.
			if(prefab != null)
			{
				Transform Trs = (Transform)GameObject.Instantiate(prefab);
				// The parent is set first so the local scale, position and rotation that follow
				// are relative to it; with a null parent they are world values.
				Trs.parent = parent;
				Trs.localScale = scl;
				Trs.localPosition = pos;
				Trs.localEulerAngles = eulerAngles;
				return Trs.GetComponent<T>();
				
			}
			return null;
		}
		
		public static T Instantiate<T>(string resourcefolderPath) where T:Component
		{
			return Instantiate<T>(resourcefolderPath, null, Vector3.zero, Vector3.one, Vector3.zero);
		}
		
		public static T Instantiate<T>(string resourcefolderPath, Transform parent) where T:Component
		{
			return Instantiate<T>(resourcefolderPath, parent, Vector3.zero, Vector3.one, Vector3.zero);
		}
		
		public static T Instantiate<T>(string resourcefolderPath, Transform parent, Vector3 pos) where T:Component
		{
			return Instantiate<T>(resourcefolderPath, parent, pos, Vector3.one, Vector3.zero);
		}
		
		public static T Instantiate<T>(string resourcefolderPath, Transform parent, Vector3 pos, Vector3 scl) where T:Component
		{
			return Instantiate<T>(resourcefolderPath, parent, pos, scl, Vector3.zero);
		}
		
		public static T Instantiate<T>(string resourcefolderPath, Transform parent, Vector3 pos, Vector3 scl, Vector3 eulerAngles) where T:Component
		{
			// A path that loads nothing returns null.
			Transform Trs = (Transform)Resources.Load<Transform>(resourcefolderPath);
			
			if(Trs != null)
			{
				T t = Instantiate<T>(Trs, parent, pos, scl, eulerAngles);
				return t;
			}
			return null;
		}
		
		public static void SetAnimator(ref Animator animator, RuntimeAnimatorController runTimeController)
		{
			animator.runtimeAnimatorController = runTimeController;
		}
	}
}
