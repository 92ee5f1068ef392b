/*
 * Base for UI pages. Open activates the object and then calls Init. Close calls Exit and
 * deactivates only if the object is active, so a repeated Close does not run Exit twice.
 */
using UnityEngine;

public abstract class GMUIBase : MonoBehaviour
{
    public const int constDefaultPanelDepth = 2;

    public void Open()
    {
        gameObject.SetActive(true);
        Init();
    }

    public void Close()
    {
        if (gameObject.activeSelf == true)
        {
            Exit();
            gameObject.SetActive(false);
        }
    }

    public void Clk_Close()
    {
        Close();
    }

    public abstract void Exit();
    public abstract void Init();
    public abstract void RefreshUI();

    // 새 아이콘 인식
    public abstract bool IsNewIcon();
}
