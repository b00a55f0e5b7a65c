/*
 * Offers free gems through rewarded video and offerwall packages when the network is reachable.
 * SetupPopUp asks the ad controller which offers exist and spawns one FreeGemsPackage per offer,
 * centred when alone or spread on a circle when there are several. While the popup is shown it
 * swaps in its own background music, and it restores the previous track when hidden. It shows a
 * missing-internet error once the show finishes. The Android back key closes it through Hide, and
 * FinishHide destroys it.
 */
using UnityEngine;

public class FreeGemsPopup : PopupController
{
    [SerializeField]
    private UISprite screenPlane;

    [SerializeField]
    private Transform coinInfo;

    [SerializeField]
    private UISprite freeCoinsBtn;

    [SerializeField]
    private UILabel freeCoinsLable;

    [SerializeField]
    private TweenScaleWithBounce animationObject;

    [SerializeField]
    private Transform package;

    [SerializeField]
    private FreeGemsPackage freeGemsPackage;

    [SerializeField]
    private AudioClip audioClip;
    private AudioSource playingClip;
    private bool isInternetAvailable = true;

    /// <summary>
    /// Clones the package prefab under the package container at unit scale and the given local
    /// position, then lets it configure itself from the key.
    /// </summary>
    private void InitializePackage(string packageKey, Vector3 newPos)
    {
        FreeGemsPackage freeGemsPackageObj = Instantiate(freeGemsPackage);
        Transform packageTransform = freeGemsPackageObj.gameObject.transform;
        packageTransform.parent = package;
        packageTransform.localScale = Vector3.one;
        packageTransform.localPosition = newPos;

        freeGemsPackageObj.SetupPackage(packageKey);
    }

    public override PopupType GetPopupType()
    {
        return PopupType.FreeGems;
    }

    private void Update()
    {
        //Close popup with the Android back key.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            ClosePressed();
        }
    }

    public override void ClosePressed()
    {
        Debug.Log("close popup");
        base.ClosePressed();
    }

    public override void SetupPopUp(PopupController.PopupHandler pHandler, Definition pDef)
    {
        // The configuration and the definition are both ignored; setup needs only the handler and
        // the network state.
        SetupPopUp(pHandler, null, null);
    }

    public override void SetupPopUp(PopupController.PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        responseHandler = pHandler;

        // The result is kept for FinishShow, which shows the no-internet error once the popup is
        // open.
        isInternetAvailable = Manager.MunerisController.IsInternetReachable();
        if (isInternetAvailable)
        {
            //check how many ad offers are available first
            System.Collections.Generic.List<string> packagesKeyList = new System.Collections.Generic.List<string>();
            if (Manager.MunerisController.HasRewardVideo())
            {
                packagesKeyList.Add("video");
            }
            if (Manager.MunerisController.HasOfferwall())
            {
                packagesKeyList.Add("offerwall");
            }

            // A single offer sits at the container's origin, offset only by z 1 through
            // Vector3.forward.
            if (packagesKeyList.Count == 1)
            {
                InitializePackage(packagesKeyList[0], Vector3.forward);
            }
            else if (packagesKeyList.Count > 1)
            {
                float packageGap = 200f;
                // Integer division sets the angle step. Two offers give 180 degrees, so i 0 lands
                // at angle pi (x -200, y about 0) and i 1 at angle 0 (x 200). Three offers give
                // 120 degree steps clockwise from the left around a radius of 200. The z value
                // stays 1 from Vector3.one.
                float angleStep = (360 / packagesKeyList.Count) * Mathf.Deg2Rad;
                Vector2 positionPivot = Vector2.zero;
                int i = 0;

                foreach (string key in packagesKeyList)
                {
                    Vector3 finalpackagePosition = Vector3.one;
                    float rad = (Mathf.PI - angleStep * i);
                    finalpackagePosition.x = positionPivot.x + (packageGap * Mathf.Cos(rad));
                    finalpackagePosition.y = positionPivot.y + (packageGap * Mathf.Sin(rad));
                    InitializePackage(key, finalpackagePosition);
                    i++;
                }
            }
        }
        isReady = true;
    }

    public override void Show()
    {
        // The dimming plane is enabled at once here rather than waiting for FinishShow.
        screenPlane.enabled = true;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        isReady = false;

        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnShowAnimationEnd";
            animationObject.reverseTween = false;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            OnShowAnimationEnd();
        }
    }

    public override void Hide()
    {
        screenPlane.enabled = false;
        isReady = false;

        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnHideAnimationEnd";
            animationObject.reverseTween = true;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            OnHideAnimationEnd();
        }
    }

    public override void FinishShow()
    {
        screenPlane.enabled = true;
        base.FinishShow();

        if (audioClip)
        {
            // The popup's clip becomes the background music, and audioClip now holds the track
            // that was playing so FinishHide can restore it.
            AudioClip lastBGM = Manager.Audio.SoundControl.BgmSound;
            Manager.Audio.PlayBackgroundMusic(audioClip);
            audioClip = lastBGM;
        }

        if (!isInternetAvailable)
        {
            Manager.MunerisController.ShowNoInternetAccessError();
        }
    }

    public override void FinishHide()
    {
        this.GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();

        // Destroy takes effect at the end of the frame, so the music restore below still runs.
        Destroy(this.gameObject);

        if (audioClip)
        {
            Manager.Audio.PlayBackgroundMusic(audioClip);
        }

    }
}
