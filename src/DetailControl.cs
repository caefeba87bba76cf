/*
 * Switches a unit detail screen between a parameter view and a full-image view. While the full
 * image is shown, each frame turns its scrolling and scrollbars off for as long as a pinch is in
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;

using Manager;

public class DetailControl : MonoBehaviour
{
    [SerializeField]
    private UnitItemView parameter;
    [SerializeField]
    private UnitItemView fullImage;
    [SerializeField]
    private ScrollRect detailScrollRect;
    [SerializeField]
    private ScrollRect fullImageScrollRect;
    [SerializeField]
    private PinchZoom fullImagePintchZoom;
    [SerializeField]
    private GameObject fullImageObj;
    [SerializeField]
    private GameObject fullImageScrollBarParent;
    [SerializeField]
    private float testPivotY;

    /// <summary>
    /// Both views get the same unit before the parameter view is shown.
    /// </summary>
    public void ActiveParameter(Entity.UnitEntity.UnitInfo unitInfo)
    {
        parameter.setUnitData(unitInfo);
        fullImage.setUnitData(unitInfo);
        ActiveParameter();
    }

    public void ActiveParameter()
    {
        parameter.gameObject.SetActive(true);
        fullImage.gameObject.SetActive(false);
        parameter.Refresh();
        CommonMenuView.Instance.gameObject.SetActive(true);
        // A value of 1.0 is the top of the ScrollRect, and the pinch zoom is reset so the next
        // full-image view starts from a reset zoom.
        detailScrollRect.verticalNormalizedPosition = 1.0f;
        fullImagePintchZoom.Reset();
    }

    public void ActiveFullImage()
    {
        parameter.gameObject.SetActive(false);
        fullImage.gameObject.SetActive(true);
        fullImage.Refresh();
        // The shared menu stays hidden while the full image is shown, and ActiveParameter shows it
        // again.
        CommonMenuView.Instance.gameObject.SetActive(false);
    }

    public void Update()
    {
        if (fullImage.gameObject.activeSelf)
        {
            var isPinching = fullImagePintchZoom.IsPinching;
            // Writes only when the wanted state differs from the current one, so the components
            // are not set every frame.
            if (!isPinching != fullImageScrollRect.enabled)
            {
                fullImageScrollRect.enabled = !isPinching;
                fullImageScrollRect.verticalScrollbar.enabled = !isPinching;
                fullImageScrollRect.horizontalScrollbar.enabled = !isPinching;
            }
            if (fullImagePintchZoom._useMouseWheel)
            {
                // The scrollbar parent is only ever activated here and never hidden.
                fullImageScrollBarParent.SetActive(true);
            }
        }
    }

    public void PlaySystemSE()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.GroupType.NONE, "CS-SE-System", SENameList.PermitSE);
    }
}
