/*
 * Shows an arrow and accepts clicks only while the selected profile holds at least one CI20 item
 * and PvpPoint is not exactly 90. A click opens a yes/no lobby popup built from the item's
 * definition. Confirming adds the item's affectedValue to PvpPoint, spends one item and saves the
 * counts. Start caches the definition that OnClick and the confirm callback read, so it must run
 * before any click.
 */
using UnityEngine;
using System.Collections;
using AlvaVo.LocalizationWorkaround;

public class UseEnergyItem : MonoBehaviour
{

    /// <summary>
    /// Used both to look up the item definition and to index the profile's BeforeGameItemQty
    /// counts.
    /// </summary>
    public const string KEY_ENERGY = "CI20";	// KEY for item CI20 / energy

    [SerializeField] private UISprite backgoundImage;
    [SerializeField] private UISprite arrow;
    private Definition itemDef;
    /// <summary>
    /// Gates OnClick; Start, Update and the confirm callback change it through Visible.
    /// </summary>
    private bool isVisible = true;

    public bool Visible
    {
        set
        {
            if (backgoundImage != null)
            {
                backgoundImage.enabled = value;
            }

            isVisible = value;
        }
        get
        {
            return isVisible;
        }
    }

    // Use this for initialization
    public void Start()
    {
        // Cached for OnClick and PressUserEnergyPopup, which read its Key, name, icon and
        // affectedValue.
        itemDef = Manager.ItemConfig.GetDefinitionByInternalKey(KEY_ENERGY);
		if(Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty[KEY_ENERGY] < 1 || Manager.UserProfileManager.PvpPoint == UserProfileManager.PVP_POINT_CAP)
		{
			Visible = false;
			arrow.enabled = false;
			arrow.gameObject.SetActive(false);
		}
    }
    
    // Update is called once per frame
    public void Update()
    {
		// Rechecked every frame, so the arrow and click gate follow stock or point changes made
		// anywhere, including the hide done on confirm.
		if(Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty[KEY_ENERGY] < 1 || Manager.UserProfileManager.PvpPoint == UserProfileManager.PVP_POINT_CAP)
		{
			Visible = false;
			arrow.enabled = false;
			arrow.gameObject.SetActive(false);
		}
		else
		{
			Visible = true;
			arrow.enabled = true;
			arrow.gameObject.SetActive(true);
		}
    }

	public void OnClick()
	{
        // Clicks while hidden open nothing, so no popup appears with zero items.
        if (!isVisible)
        {
            return;
        }

        Localization local = Localization.instance;
        // Shown beside the icon as "x N", e.g. 3 items give "x 3".
        int qty = Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty[itemDef.Key];

        Hashtable param = new Hashtable();
        param.Add("Title", " ");
		param.Add("Message", string.Format(local.Get("txt_UseEnergy"),local.Get((string)itemDef.AttributeMap["name"]) ));
        param.Add("IconMessage", "x "+ qty);
        param.Add("MessagePosition", "0,120");
        param.Add("MessageIcon", itemDef.AttributeMap["icon"]);
        param.Add("OKButtonLabel", local.Get("txt_Yes"));
        param.Add("CancelButtonLabel", local.Get("txt_No"));
		
        // The popup variant travels as the Definition key, the numeric value of
        // PopupType.UseEnergy as text, while the popup itself is requested as the Lobby type.
        System.String useItemPopup = ((int) PopupType.UseEnergy).ToString();
        Definition def = new Definition(useItemPopup);
        def.AttributeMap = param;


        Manager.PopupManager.ShowPopup(PopupType.Lobby, PressUserEnergyPopup, null, def);
	}

	public void PressUserEnergyPopup(PopupResponse response)
    {
		switch (response)
        {
            case PopupResponse.Confirm:
			// The float is parsed on each confirm; text that is not numeric throws before the
			// count is decremented, leaving stock unchanged. E.g. PvpPoint 40 with affectedValue
			// "10" gives 50.
			Manager.UserProfileManager.PvpPoint+= float.Parse(itemDef.GetAttributeValue("affectedValue"));
			Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty[itemDef.Key]--;
			Manager.UserProfileManager.GetSelectedProfile().SaveBeforeGameItemQty();
			arrow.enabled = false;
            Visible = false;
			arrow.gameObject.SetActive(false);

                break;

            // Cancel and Close leave points and stock as they were.
            case PopupResponse.Cancel:
                
                break;

            case PopupResponse.Close:
               
                break;
        }
    }

}
