/*
 * Shows a tipping point as an event card preview with a localized description chosen by index. Its
 * info button opens the encyclopedia entry for that index. Close resumes the game and spawns the
 * previewed event as a tipping-point event.
 */
using I2.Loc;
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class TippingPointPopup : BaseInputHandler
{
    public I2.Loc.Localize DescriptionText;

    public ButtonWithDownState InfoButton;

    [SerializeField] private BoxCollider2D BoxCollider;
    [SerializeField] private EventCard eventCard;
    
    private GameManager _gameManager;

    public void Init(GameManager gm)
    {
        _gameManager = gm;
        
        // Initialises the preview card with a fixed event id; Show replaces its data.
        eventCard.Init(gm, gm.GetEventDataByID(999), null);
    }
    
    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        if(begun || moved || ended)
        {
            // Claims presses, drags and releases that fall inside the popup's bounds.
            return BoxCollider.bounds.Contains(inputHUD);
        }

        return false;
    }

    public void Show(EventCardSO eventData, int index)
    {
        eventCard.SetData(eventData);
        eventCard.ShowTimerMax();
        
        gameObject.SetActive(true);
        
        // Index 3 gives the term "tipping_points/tipping_point_3".
        DescriptionText.Term = "tipping_points/tipping_point_" + index.ToString();

        transform.DOKill();
        transform.DOScale(Vector3.one, 0.2f);

        // Clearing the listeners leaves only the current index bound.
        InfoButton.OnSelect.RemoveAllListeners();
        InfoButton.OnSelect.AddListener(() =>
        {
            _gameManager.ShowTippingPointEnc(index);
        });
    }

    public void Close()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.1f);
        _gameManager.ResumeGame();
        // Spawns the event data last set by Show.
        _gameManager.SpawnEventCard(eventCard.Data, new EventSpawnInfo(EEventSpawnType.FromTippingPoint));
        
    }
}
