/*
 * Shows one step of a tutorial as a dialog. A guide character slides in from the left or right, a
 * localized message appears in a box, an optional voice line plays, and a next button reports back
 * to the caller. SetupPopUp stores the handler and definition, then builds the whole view through
 * LoadDialog, which always ends in dialogBoxMoveEnd to fill in the text, the audio and the button.
 * Show and Hide run no animation and jump straight to their end callbacks, and FinishHide destroys
 * the object, so each instance serves one dialog step driven by optional Definition attributes.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class DialogPopup : PopupController
{
    /// <summary>
    /// Local x positions the guide sprite is tweened to when it stands on the left or on the right.
    /// </summary>
    public const int CHAR_SHOW_LPOINTX = -124;
    public const int CHAR_HIDE_LPOINTX = -650;
    public const int CHAR_SHOW_RPOINTX = 124;
    public const int CHAR_HIDE_RPOINTX = 650;

    /// <summary>
    /// Resources folder prefix that is joined with the definition's "sound" attribute to find the
    /// voice clip.
    /// </summary>
    private const string RESOURCE_STAGE_VO_DIR = "Sound/VO/tutorial/";
    
    [SerializeField]
    private UISprite screenPlane;

    [SerializeField]
    private UILabel message;
    [SerializeField]
    private UIButton nextButton;
    [SerializeField]
    private UILabel nextButtonLabel;
    [SerializeField]
    private UISprite charSprite;
    [SerializeField]
    private TweenPosition dialogBox;
    [SerializeField]
    private TweenPosition charTween;

    private Definition def;
    private TutorialConfiguration config;
    private TutorialType tType;
    private System.Collections.ArrayList tutorialList;

    /// <summary>
    /// Source of the voice line that is currently playing, kept so that a new line or closing the
    /// dialog can stop it.
    /// </summary>
    private AudioSource playingSfx;

    public override PopupType GetPopupType()
    {
        return PopupType.Tutorial;
    }

    public override void SetupPopUp(PopupController.PopupHandler pHandler, Definition pDef)
    {
        SetupPopUp(pHandler, null, pDef);
    }

    public override void SetupPopUp(PopupController.PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        responseHandler = pHandler;
        def = pDef;

        //Defaults.
        charTween = charSprite.GetComponent<TweenPosition>();

        // Runs after the handler and definition are stored because LoadDialog and dialogBoxMoveEnd
        // both read def.
        LoadDialog();

        isReady = true;
    }

    public override void Show()
    {
        this.GetComponent<UIPanel>().enabled = true;
        screenPlane.enabled = false;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        isReady = false;
        // There is no show tween here, so the show-end callback runs at once; the dimming plane
        // stays disabled until FinishShow.
        OnShowAnimationEnd();
    }

    public override void Hide()
    {
        screenPlane.enabled = false;
        isReady = false;
        OnHideAnimationEnd();

        // A voice clip can outlast the dialog, so the one still playing is stopped on hide.
        if (playingSfx != null)
        {
            playingSfx.Stop();
        }
    }
    
    public override void FinishShow()
    {
        screenPlane.enabled = true;
        base.FinishShow();
    }

    public override void FinishHide()
    {
        this.GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();

        // Each dialog instance is used once; the object is destroyed as soon as it has finished
        // hiding.
        Destroy(this.gameObject);
    }

    void LoadDialog()
    {
        // The dialog starts with the button hidden, its label empty and the message off.
        // dialogBoxMoveEnd turns each one back on only when its attribute exists.
        nextButton.gameObject.SetActive(false);
        nextButtonLabel.text = string.Empty;
        message.enabled = false;

        //Set character texture.
        if (def.AttributeMap["tutorFace"] != null)
        {
            charSprite.spriteName = def.GetAttributeValue("tutorFace");
            charSprite.MakePixelPerfect();
        }
        
        string dir = string.Empty;
        
        if(def.AttributeMap["charDirection"] != null)
        {
            dir = def.GetAttributeValue("charDirection");
         }
        
        // "RIGHT" keeps the sprite unrotated and aims it at x 124. Any other value, or a missing
        // one, mirrors the sprite with a 180 degree Y turn and aims it at x -124.
        if(dir == "RIGHT")
        {
            charSprite.transform.eulerAngles = new Vector3(0,0,0);
            // The tween restarts from the current position only when the sprite is not already at
            // the target. Consecutive steps on the same side leave it still, while a side change
            // slides it across, for example from 124 to -124.
            if(charSprite.cachedTransform.localPosition.x != CHAR_SHOW_RPOINTX)
            {
                charTween.from = charSprite.cachedTransform.localPosition;
                charTween.to = new Vector3(CHAR_SHOW_RPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
                charTween.Reset();
                charTween.enabled = true;
            }                
        }
        else
        {        
            charSprite.transform.eulerAngles = new Vector3(0,-180,0);
            if(charSprite.cachedTransform.localPosition.x != CHAR_SHOW_LPOINTX)
            {
                charTween.from = charSprite.cachedTransform.localPosition;                
                charTween.to = new Vector3(CHAR_SHOW_LPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
                charTween.Reset();
                charTween.enabled = true;
            }
        }
        
        //Set dialog position.
        if (def.AttributeMap["dialogPosition"] != null)
        {
            // Expects "x,y", such as "0,-150", placed at z 0. float.Parse throws on non-numeric
            // parts, and any other number of parts keeps the current position.
            string[] pos = def.GetAttributeValue("dialogPosition").Split(',');
            
            if(pos.Length == 2)
            {
                dialogBox.cachedTransform.localPosition = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), 0);
                dialogBoxMoveEnd();
            }
            else
            {
                dialogBoxMoveEnd();
            }
        }
        else
        {
            dialogBoxMoveEnd();
        }
    }
        
    void dialogBoxMoveEnd()
    {
        if (def.AttributeMap["message"] != null)
        {            
            if (def.AttributeMap["messageTag"] != null)
            {            
                //Get message with tag.
                string messageTag = string.Empty;
                
                // The selected hero picks the localized name key that fills the {0} slot of the
                // message text.
                string userSelectedHero = Manager.UserProfileManager.GetSelectedHero();
                if (userSelectedHero == "Hero1")
                    messageTag = "txt_Hero01Name";
                if (userSelectedHero == "Hero2")
                    messageTag = "txt_Hero02Name";
                if (userSelectedHero == "Hero3")
                    messageTag = "txt_Hero03Name";
                
                message.text = string.Format(Localization.instance.Get(def.GetAttributeValue("message")), Localization.instance.Get(messageTag));
            }
            else
            {
                message.text = Localization.instance.Get(def.GetAttributeValue("message"));
            }

            message.font = AlvaVo.LocalizationWorkaround.LocalizationUtil.GetFontTextrure(Localization.instance, message.font);
            message.enabled = true;
        }
        
        // The voice line and the next button both depend on nextButtonLabel; a step without it
        // shows only text and offers no way forward.
        if (def.AttributeMap["nextButtonLabel"] != null)
        {
            nextButtonLabel.text = def.GetAttributeValue("nextButtonLabel");

            nextButtonLabel.font = AlvaVo.LocalizationWorkaround.LocalizationUtil.GetFontTextrure(Localization.instance, nextButtonLabel.font);

            if (def.AttributeMap["sound"] != null)
            {
                string path = null;
                try
                {
                    // Any earlier voice line is stopped first so two lines from this dialog do not
                    // overlap.
                    if (playingSfx != null)
                    {
                        playingSfx.Stop();
                    }
                    
                    //Play sound.
                    path = RESOURCE_STAGE_VO_DIR + def.GetAttributeValue("sound");
                    AudioClip voSound = (AudioClip)Resources.Load(path);
                    playingSfx = Manager.Audio.Play(voSound);
                }

                catch(System.Exception e)
                {
                    Debug.LogError("** EXCEPTION " + path + "\n" + e.Message);
                    Debug.Log("Fail to play SFX");
                }
            }
            
            nextButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Coroutine that waits the given number of seconds and then reveals the next button.
    /// </summary>
    IEnumerator WaitToActivateButton(float length)
    {
        yield return new WaitForSeconds(length);
        nextButton.gameObject.SetActive(true);
    }
    
    public void NextPressed()
    {   
        // With a "nextSection" attribute the handler gets Close and the popup hides itself here.
        // Without one the handler gets Confirm, and this method does not hide the popup.
        if (def.AttributeMap["nextSection"] != null)
        {            
            //If there's next section, response is Close.
            if (responseHandler != null)
            {   
                responseHandler.Invoke(PopupResponse.Close);
            }
            Manager.PopupManager.HidePopup(showTicket);
        }

        else
        {
            if (responseHandler != null)
            {
                responseHandler.Invoke(PopupResponse.Confirm);
            }
        }
    }
}
