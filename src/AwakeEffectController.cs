/*
 * Plays two Spine UI effects and reports their end through callbacks. StartStrength runs a
 * one-shot strength or level-up animation whose Start and Complete handlers each unsubscribe
 * themselves, then passes true to the caller's callback. For awakening, TextureFileData must come
 * first: it stores the image id and picks the unit or weapon image objects that the later steps
 * use. StartAwake then plays two animations at once. When the first completes, AwakeSpineCallback1
 * hides it, loads the texture and starts the image tweens; the second's "kill" event runs Finish,
 * which hides everything and calls OnComplete, guarded by killFinish so it happens once per
 * StartAwake.
 */
using Manager;
using Spine;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class AwakeEffectController : MonoBehaviour
{
    // Spine Animation
    private const string StrengthAnimationLevelUp = "levelup";

    private const string StrengthAnimationGetExp = "strength";

    // Effect Object
    [SerializeField]
    private GameObject levelUpAnimationBlock;

    [SerializeField]
    private GameObject strengthObj;

    // Spine Animation
    private const string AwakeAnimation1 = "gradeup1";

    private const string AwakeAnimation2 = "gradeup2";

    // Effect Object
    [SerializeField]
    private SkeletonGraphic awakeSkeleton1;

    [SerializeField]
    private SkeletonGraphic awakeSkeleton2;

    [SerializeField]
    private SkeletonAnimation awakeAnimation;

    [SerializeField]
    private GameObject _awakeUnitFullImage;

    [SerializeField]
    private GameObject _awakeUnitMainImage;

    [SerializeField]
    private GameObject _awakeUnitShadowImage;

    [SerializeField]
    private GameObject _awakeUnitBackSideImage;

    [SerializeField]
    private GameObject _awakeWeaponFullImage;

    [SerializeField]
    private GameObject _awakeWeaponMainImage;

    [SerializeField]
    private GameObject _awakeWeaponShadowImage;

    [SerializeField]
    private GameObject _awakeWeaponBackSideImage;

    private GameObject _awakeFullImage;

    private GameObject _awakeMainImage;

    private GameObject _awakeShadowImage;

    private GameObject _awakeBackSideImage;

    private bool killFinish;

    public Action<bool> OnComplete;

    public Action<bool> OnCompleteStlength;

    private GameObject targetObj;

    private string imageId = string.Empty;

    private FileType fileType;

    private string fileOption = string.Empty;

    private string targetLevel = string.Empty;

    private List<string> awakeNumberSlot = new List<string>();

    private void Awake()
    {
        // Passing int.MaxValue moves this object to the last position among its siblings, so under
        // a UI canvas it draws above them.
        base.gameObject.transform.SetSiblingIndex(2147483647);
    }

    public void StartStrength(bool isLevelUp, Action<bool> OnCompleteStlength)
    {
        // The plain experience-gain animation is the default; isLevelUp swaps in the level-up one.
        string animation = StrengthAnimationGetExp;
        if (isLevelUp)
        {
            animation = StrengthAnimationLevelUp;
        }
        levelUpAnimationBlock.SetActive(true);
        // Both handlers remove themselves when they fire, so each run of the animation triggers
        // the sound and the callback once.
        strengthObj.GetComponent<SkeletonGraphic>().AnimationState.Start += StlengthStart;
        strengthObj.GetComponent<SkeletonGraphic>().AnimationState.Complete += StrengthSpineCallback;
        // Playing without looping means Complete fires at the end of a single pass, which is what
        // ends the effect.
        strengthObj.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, animation, false);
        // The graphic catches raycasts while it plays, so clicks don't reach UI behind it;
        // StrengthSpineCallback turns this off again.
        strengthObj.GetComponent<SkeletonGraphic>().raycastTarget = true;
        this.OnCompleteStlength = OnCompleteStlength;
    }

    public void StlengthStart(TrackEntry trackEntry)
    {
        // Unsubscribing before the sound plays keeps later Start events on this skeleton silent
        // until StartStrength subscribes again.
        strengthObj.GetComponent<SkeletonGraphic>().AnimationState.Start -= StlengthStart;
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.SoundType.CRI_RESERVE02_CUESHEET_0, "CS-SE-Other", 131);

    }
    
    public void StrengthSpineCallback(TrackEntry trackEntry)
    {
        // Undoes StartStrength's setup: hides the block, drops this handler, releases raycasts,
        // then reports success to the stored callback.
        levelUpAnimationBlock.SetActive(false);
        strengthObj.GetComponent<SkeletonGraphic>().AnimationState.Complete -= StrengthSpineCallback;
        strengthObj.GetComponent<SkeletonGraphic>().raycastTarget = false;
        OnCompleteStlength(true);
    }

    public void StartAwake(GameObject targetObj, string targetLevel, Action<bool> OnComplete)
    {
        // Cleared here so the "kill" event can run Finish again for this new run.
        killFinish = false;
        this.targetObj = targetObj;
        this.targetLevel = targetLevel;
        this.OnComplete = OnComplete;
        targetObj.SetActive(true);
        awakeSkeleton1.gameObject.SetActive(true);
        // Removing before adding keeps a single subscription even if StartAwake is called
        // repeatedly; the Complete handler on the next line is instead removed by
        // AwakeSpineCallback1 itself.
        awakeSkeleton1.AnimationState.Event -= AwakeStart;
        awakeSkeleton1.AnimationState.Event += AwakeStart;
        awakeSkeleton1.AnimationState.Complete += AwakeSpineCallback1;
        awakeSkeleton1.AnimationState.SetAnimation(0, AwakeAnimation1, false);
        awakeSkeleton1.raycastTarget = true;
        // targetLevel must hold at least one character, because indexing an empty string throws
        // here.
        char charA = targetLevel[0];
        awakeAnimation.AnimationState.Event -= EventAwakeChara;
        awakeAnimation.AnimationState.Event += EventAwakeChara;
        awakeAnimation.AnimationState.SetAnimation(0, AwakeAnimation2, false);
        // Blanks the digit slots filled by the previous run before new digits are written.
        foreach (string item in awakeNumberSlot)
        {
            awakeAnimation.Skeleton.SetAttachment(item, null);
        }
        awakeNumberSlot.Clear();
        // Writes the level digits from the lowest up into slots named "1", "10", "100" and so on,
        // one slot per digit. For targetLevel "25", slot "1" gets the attachment "5" and slot "10"
        // gets "2".
        string text = "1";
        var source = targetLevel.ToCharArray().Reverse()
                     .Select((char value, int index) => new { value, index });
        foreach (var item2 in source)
        {
            Slot slot = awakeAnimation.Skeleton.FindSlot(text);
            awakeNumberSlot.Add(text);
            awakeAnimation.Skeleton.SetAttachment(text, item2.value.ToString());
            text += "0";
            // Sets the slot to opaque white so the digit shows. FindSlot gives null when the
            // skeleton has no slot of that name.
            slot.SetColor(new Color(1f, 1f, 1f, 1f));
        }
        // AwakeSpineCallback2 does nothing, and Finish removes it again.
        awakeAnimation.AnimationState.Complete += AwakeSpineCallback2;
    }

    private void AwakeStart(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "character_in_fix")
        {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.SoundType.CRI_RESERVE02_CUESHEET_0, "CS-SE-Other", 132);
        }
    }

    /// <summary>
    /// Stores the image id, type and option that AwakeSpineCallback1 uses to build the download
    /// path, and points the shared image fields at the unit or weapon set. For any other type those
    /// fields keep their earlier objects, or stay null if they were never set.
    /// </summary>
    public void TextureFileData(string imageId, FileType fileType, string fileOption)
    {
        this.imageId = imageId;
        this.fileType = fileType;
        this.fileOption = fileOption;
        if (fileType == FileType.Unit)
        {
            _awakeFullImage = _awakeUnitFullImage;
            _awakeMainImage = _awakeUnitMainImage;
            _awakeShadowImage = _awakeUnitShadowImage;
            _awakeBackSideImage = _awakeUnitBackSideImage;
        }
        else if (fileType == FileType.Weapon)
        {
            _awakeFullImage = _awakeWeaponFullImage;
            _awakeMainImage = _awakeWeaponMainImage;
            _awakeShadowImage = _awakeWeaponShadowImage;
            _awakeBackSideImage = _awakeWeaponBackSideImage;
        }
    }

    public void EventAwakeChara(TrackEntry trackEntry, Spine.Event e)
    {
        // Spine can raise "kill" more than once, and killFinish lets only the first one reach
        // Finish.
        if (e.Data.Name == "kill" && !killFinish)
        {
            killFinish = true;
            Finish();
        }
    }

    /// <summary>
    /// Runs when the first awakening animation ends. It hides the target and that skeleton, starts
    /// the texture download into the main image and fades the main and shadow images in.
    /// </summary>
    public void AwakeSpineCallback1(TrackEntry trackEntry)
    {
        awakeSkeleton1.AnimationState.Complete -= AwakeSpineCallback1;
        awakeSkeleton1.raycastTarget = false;
        targetObj.SetActive(false);
        awakeSkeleton1.gameObject.SetActive(false);
        string path = HttpManager.CreateContentsPath(0, (int)fileType, imageId, ".png", imageId, fileOption);
        // The callback runs after the download and copies the main image's texture to the shadow
        // and back-side images, so all three show the same picture.
        new HttpTextureManager(this).LoadTexture(0, path, _awakeMainImage, true, delegate
        {
            Texture texture = _awakeMainImage.GetComponent<RawImage>().texture;
            _awakeShadowImage.GetComponent<RawImage>().texture = texture;
            _awakeBackSideImage.GetComponent<RawImage>().texture = texture;
        });

        _awakeFullImage.SetActive(value: true);
        // The main image starts white and the shadow black, both fully transparent; the alpha
        // tweens started below fade them in.
        _awakeMainImage.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
        _awakeShadowImage.GetComponent<RawImage>().color = new Color(0f, 0f, 0f, 0f);
        ActiveUnitImagePanel(ref _awakeMainImage, flag: true);
        ActiveUnitImagePanel(ref _awakeShadowImage, flag: true);
        // Only units play a voice; weapons stay silent.
        if (fileType == FileType.Unit)
        {
            SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.UnitController.PlayVoice(5);
        }
    }

    public void AwakeSpineCallback2(TrackEntry trackEntry)
    {
    }

    /// <summary>
    /// Hides every object the awakening showed, stops the image tweens and reports success.
    /// TextureFileData must have set the image fields first, or the calls on them fail.
    /// </summary>
    private void Finish()
    {
        awakeAnimation.AnimationState.Complete -= AwakeSpineCallback2;
        awakeSkeleton1.gameObject.SetActive(false);
        targetObj.gameObject.SetActive(false);
        _awakeFullImage.SetActive(false);
        ActiveUnitImagePanel(ref _awakeMainImage, flag: false);
        ActiveUnitImagePanel(ref _awakeShadowImage, flag: false);
        OnComplete(true);
    }

    /// <summary>
    /// Turning on resets both tweens to their start and plays them forward. Turning off only
    /// disables them, leaving the images where the tweens last put them.
    /// </summary>
    private void ActiveUnitImagePanel(ref GameObject charaPanel, bool flag)
    {
        charaPanel.GetComponent<uTweenAlpha>().enabled = flag;
        charaPanel.GetComponent<uTweenPosition>().enabled = flag;
        if (flag)
        {
            charaPanel.GetComponent<uTweenAlpha>().ResetToBeginning();
            charaPanel.GetComponent<uTweenPosition>().ResetToBeginning();
            charaPanel.GetComponent<uTweenAlpha>().Play(true);
            charaPanel.GetComponent<uTweenPosition>().Play(true);
        }
    }
}
