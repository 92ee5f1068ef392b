/*
 * Base minimap panel whose open and close only toggle its GameObject; subclasses add their own
 * setup to OnOpen.
 */
using GMUI;

public class GMMinimapBot : UnityEngine.MonoBehaviour
{
    public GMMinimap.MINI_TYPE type;
    public GMMiniampButton minimapButton;


    #region Override
    public virtual void OnOpen()
    {
        gameObject.SetActive(true);
    }

    public virtual void OnClose()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
