/*
 * Styles a tab's icon and label for its selected or unselected state and plays a press or release
 * animation. Either ShowPanel overload can be overridden.
 */
using UnityEngine;

public class UITabController: MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UISprite tabIcon;

    [UnityEngine.SerializeField]
    private UILabel tabLabel;



    /// <summary>
    /// The one-argument form always plays the animation.
    /// </summary>
    public virtual void ShowPanel(bool show)
    {
        // base class sets the icon, subclasses can do more
        ShowPanel(show, true);
    }

    public virtual void ShowPanel(bool show, bool playAnimation)
    {
        if (tabIcon != null)
        {
            if (show)
            {
                tabIcon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                // Unselected tabs are tinted to half brightness at full opacity. Selected tabs go
                // back to white, which shows the sprite's own colours.
                tabIcon.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
        }
        if (tabLabel != null)
        {
            if (show)
            {
                tabLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                tabLabel.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
        }
        if (playAnimation)
        {
            if (show) //press the button
            {
                // Whenever playAnimation is true, this object needs an Animation component with
                // clips named "TabPress" and "TabRelease".
                GetComponent<Animation>().Play("TabPress");


            }
            else  //release the button
            {
                GetComponent<Animation>().Play("TabRelease");
            }
        }
    }
}
