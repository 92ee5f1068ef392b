/*
 * Names three block image kinds, numbered 0 to 2 in order.
 */
using UnityEngine;


#region 정의
namespace MyUtil.GMConst
{
    public enum BLOCK_IMAGE_TYPE
    {
        TYPE_A,
        TYPE_B,
        TYPE_C,
    }

}
#endregion
