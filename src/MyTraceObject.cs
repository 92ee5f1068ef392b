/*
 * Once, in Awake, moves _target2 to the point matching _target's viewport position as seen through
 * the second camera, plus offset. Without all four references, the component removes itself.
 */
using UnityEngine;

/*
 * 실내용 UI와  인게임 UI
 * 실내 UI가 따라다니는 방식
 * */
public class MyTraceObject : MonoBehaviour 
{
	public Transform _target;
	public Camera _targetCam;
	public Transform _target2;
	public Camera _targetCam2;
	public Vector3 offset = Vector3.zero;
	public bool is_Z_Zero = true;
	
	void Awake()
	{
		if(_target != null && _targetCam != null && _target2 != null  && _targetCam2 != null )
		{
			Vector3 vec = _targetCam.WorldToViewportPoint(_target.position);
			vec = _targetCam2.ViewportToWorldPoint(vec);
			if(is_Z_Zero)
				vec.z = 0.0f;

			vec += offset;
			_target2.position = vec;
		}
		else
		{
			Destroy(this);
		}
	}
}
