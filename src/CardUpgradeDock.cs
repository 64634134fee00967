/*
 * Shows a row of upgrade cards built from UpgradeCardSO data, lets the player pick one, and marks
 * each card as affordable or not against the resources available. Init must run first to cache
 * scales and positions. Open builds the cards and sets the header, and selects a lone card at
 * once. Select re-lays the row with the chosen card enlarged, fills in the description and
 * emission bonus, shows a no-space warning when needed, and opens PayResourcesDock with the card's
 * cost. UpdateAvailability listens to both resource sources while the dock is open, and Close
 * undoes all of it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Events;

public class CardUpgradeDock : MonoBehaviour
{
    [SerializeField] private TextMeshPro upgradeHeader;
    [SerializeField] private TextMeshPro upgradeDescription;
    [SerializeField] private TextMeshPro upgradeBonusText;
    [SerializeField] private TextMeshPro noSpaceText;
    [SerializeField] private UpgradeCardUI upgradeCardUIPrefab;
    [SerializeField] private float selectedCardScale = 1.5f;
    [SerializeField] private GameObject confirmButton;
    [SerializeField] private GameObject confirmButtonWarning;

    private PayResourcesDock _payResourcesDock;
    private ResourcesController _resourcesController;
    private GameManager _gameManager;
    private List<UpgradeCardUI> _upgradeCards = new List<UpgradeCardUI>();
    /// <summary>
    /// -1 means no card is selected; CurrentlySelectedID, Open and Close rely on that value.
    /// </summary>
    private int _currentlySelected = -1;
    private bool _replacedByUpgrade = false;
    private bool _open = false;

    private float _defaultScale;
    private float _deselectedCardScale;
    private float _totalSize;
    /// <summary>
    /// Maxsize is the width the row is centred in, CardWidth one card at scale factor 1, and
    /// Padding the gap between cards, so unscaled cards sit 152 + 25 = 177 apart, the step Open
    /// uses.
    /// </summary>
    private const int Maxsize = 560;
    private const float CardWidth = 152;
    private const float Padding = 25;

    private Vector3 _upgradeHeaderPos;
    /// <summary>
    /// Header rest position, and a lowered copy at y 130 that is used until a card is selected.
    /// </summary>
    private Vector3 _upgradeHeaderPosDown;

    private Vector3 _confirmButtonPos;
    /// <summary>
    /// Confirm button position, and a copy moved to y -980 that is used while the no-space warning
    /// shows.
    /// </summary>
    private Vector3 _confirmButtonPosWithNoSpace;

    public int CurrentlySelectedID()
    {
        // With no selection the result is 0 instead of an index lookup.
        if (_currentlySelected >= 0)
            return _upgradeCards[_currentlySelected].GetID();

        return 0;
    }

    public void Init(GameManager gameManager, PayResourcesDock payResourcesDock)
    {
        // The scale factors below are multiplied by the prefab's x scale, so the prefab's own
        // scale is the baseline.
        _defaultScale = upgradeCardUIPrefab.transform.localScale.x;
        // One selected and two deselected cards add up to three card widths: with 1.5 selected,
        // deselected is 0.75, and 1.5 + 0.75 + 0.75 = 3, so a three-card row keeps its total width
        // when a card is selected.
        _deselectedCardScale = (3f - selectedCardScale) / 2;
        _gameManager = gameManager;
        _payResourcesDock = payResourcesDock;

        // Both vectors start from the header's placed position, and only the lowered copy gets y
        // 130.
        _upgradeHeaderPos = _upgradeHeaderPosDown = upgradeHeader.transform.localPosition;
        _upgradeHeaderPosDown.y = 130f;

        _confirmButtonPos = _confirmButtonPosWithNoSpace = confirmButton.transform.localPosition;
        _confirmButtonPosWithNoSpace.y = -980;

        // The dock stays hidden until Open.
        gameObject.SetActive(false);
    }

    public void ShowHeader(bool show)
    {
        upgradeHeader.gameObject.SetActive(show);
    }

    public void Open(UpgradeCardSO[] data, bool replacedByUpgrade)
    {
        this.gameObject.SetActive(true);

        //upgrade card UI init
        _resourcesController = _gameManager.Resources;
        // Reset so that the first Select call, at any index, isn't skipped by its same-index
        // check.
        _currentlySelected = -1;
        _replacedByUpgrade = replacedByUpgrade;

        _upgradeCards.Clear();
        float xPos;
        float wholeSize;

        // Total row width, used for centring. One or two cards are measured as if a selection were
        // already laid out, and a single card does get selected below. Three or more use unscaled
        // widths. Two cards give 228 + 114 + 25 = 367 with the default scales.
        switch (data.Length)
        {
            case 1:
                wholeSize = CardWidth * selectedCardScale;
                break;

            case 2:
                wholeSize = CardWidth * selectedCardScale +
                            CardWidth * _deselectedCardScale + Padding;
                break;

            default:
                wholeSize = data.Length * CardWidth + Padding * (data.Length - 1);
                break;
        }

        _totalSize = wholeSize;
        // Centre x of the first card is the row's left edge, (Maxsize - total) / 2, plus half a
        // card. Three cards give (560 - 506 + 152) / 2 = 103, then 280 and 457, which leaves 27
        // units free on each side.
        xPos = (Maxsize - _totalSize + CardWidth) / 2;

        for (int i = 0; i < data.Length; i++)
        {
            Vector3 pos = new Vector3(xPos + i * 177, 20, 0);
            // Cards are children of the dock, so their positions are local and Close can destroy
            // them.
            UpgradeCardUI upgradeCardUI = Instantiate(upgradeCardUIPrefab, transform);
            upgradeCardUI.transform.localPosition = pos;
            upgradeCardUI.Init(_gameManager, this, data[i], i);
            _upgradeCards.Add(upgradeCardUI);
        }

        //Headers init
        if (data.Length != 0)
        {
            // The header term depends on whether the chosen card would replace an existing
            // upgrade; with no cards the header is blanked.
            LocalizedString header = replacedByUpgrade ? "replace" : "create";
            upgradeHeader.text = header;
        }
        else
        {
            upgradeHeader.text = string.Empty;
        }

        upgradeHeader.transform.DOKill();
        // The header starts lowered and moves up once a card is selected, or straight away when
        // there is a single card.
        upgradeHeader.transform.localPosition = _upgradeHeaderPosDown;

        if (data.Length == 1)
        {
            // A lone zone-increase or random-upgrade card replaces the replace/create header with
            // its own term.
            if (data[0].Id == SectorCard.ZoneIncreaseID)
            {
                LocalizedString sectorIncrease = "sector_zone_increase";
                upgradeHeader.text = sectorIncrease;
            }

            if (data[0].Id == UpgradeCard.RandomUpgradeID)
            {
                LocalizedString randomCardHeader = "random_incubator_card";
                upgradeHeader.text = randomCardHeader;
            }

            upgradeHeader.transform.localPosition = _upgradeHeaderPos;
            // Selecting the lone card also opens the payment dock with that card's cost.
            Select(0, 0.1f);
        }
        else
        {
            // With several cards nothing is selected yet, so the description stays empty.
            upgradeDescription.text = string.Empty;
        }

        _open = true;
        // Runs once so the cards show the right state before any resource change arrives.
        UpdateAvailability();
        // Close removes both listeners again.
        _resourcesController.OnResChange.AddListener(UpdateAvailability);
        _payResourcesDock.OnResChange.AddListener(UpdateAvailability);
    }

    public void UpdateAvailability()
    {
        // Affordability uses the controller's resources plus those now in the payment dock; the
        // sum and the <= test come from the Resources type.
        Resources res = _resourcesController.GetCurrentResources()
            + _payResourcesDock.GetCurrentResources();
        
        foreach (UpgradeCardUI upgradeCardUI in _upgradeCards)
        {
            if (upgradeCardUI.GetCost() <= res)
            {
                upgradeCardUI.ShowAvailable(true);
            }
            else
            {
                upgradeCardUI.ShowAvailable(false);
            }
        }
    }

    public void Select(int index, float tweenTime = 0.1f)
    {
        // Picking the card that is already selected does nothing: no sound, no tween and no
        // reopened payment dock.
        if (index == _currentlySelected)
            return;

        SoundManager.PlayCardSelect();

        // Left edge of the row. For each card the loop advances half its scaled width, places the
        // card's centre there, then advances the other half plus Padding.
        var currPos = (Maxsize - _totalSize) / 2;

        for (int i = 0; i < _upgradeCards.Count; i++)
        {
            UpgradeCardUI upgradeCardUI = _upgradeCards[i];

            float scale = _defaultScale;

            if (i == index)
            {
                scale = selectedCardScale;
                upgradeCardUI.Highlight();
                upgradeDescription.text = upgradeCardUI.GetName();

                int emissionsBonus = upgradeCardUI.GetData().UpgradeBonusEmissions;
                if (Math.Abs(emissionsBonus) > 0)
                {
                    LocalizedString bonusText = emissionsBonus < 0 ? "removes_emissions" : "adds_emissions";
                    // The term's '#' is replaced by the absolute bonus, so -3 emissions shows the
                    // removes term with 3 and the text fades in. A zero bonus blanks the text and
                    // fades it out.
                    upgradeBonusText.text = bonusText.ToString().Replace("#", Math.Abs(emissionsBonus).ToString());
                    upgradeBonusText.DOFade(1, tweenTime);
                }
                else
                {
                    upgradeBonusText.text = string.Empty;
                    upgradeBonusText.DOFade(0, tweenTime);
                }

                // currPos still holds this card's left edge here, so adding half its scaled width
                // puts the bonus text at the selected card's centre x.
                upgradeBonusText.transform.DOLocalMoveX(
                    currPos + CardWidth * scale / 2,
                    tweenTime);
            }
            else
            {
                scale = _deselectedCardScale;
                upgradeCardUI.DisableHighlight();
            }

            currPos += CardWidth * scale / 2;

            Vector3 pos = new Vector3(currPos, 20, 0);
            upgradeCardUI.transform.DOLocalMove(pos, tweenTime);
            // Size is set relative to the prefab scale, and spacing uses CardWidth times the same
            // factor, so layout and visible size stay in step.
            upgradeCardUI.transform.DOScale(_defaultScale * scale, tweenTime);

            upgradeHeader.transform.DOKill();
            upgradeHeader.transform.DOLocalMove(_upgradeHeaderPos, tweenTime);

            currPos += CardWidth * scale / 2 + Padding;
        }

        // The button is reset first so that the lower position from an earlier warning doesn't
        // carry over.
        confirmButton.transform.localPosition = _confirmButtonPos;
        // The warning shows only when the card's sector is full, the card isn't the zone-increase
        // card, and the dock wasn't opened for a replacement.
        if (_gameManager.IsSectorFull(_upgradeCards[index].GetSector()) 
            && _upgradeCards[index].GetID() != SectorCard.ZoneIncreaseID
            && !_replacedByUpgrade)
        {
            LocalizedString noSpace = "no_space";
            LocalizedString sectorString = _upgradeCards[index].GetSector().ToString();
            // The '#' in the no-space text becomes the localized sector name, looked up with the
            // sector's ToString as the term.
            noSpaceText.text = noSpace.ToString().Replace("#", sectorString.ToString());
            confirmButton.transform.localPosition = _confirmButtonPosWithNoSpace;
            confirmButtonWarning.SetActive(true);
        }
        else
        {
            noSpaceText.text = string.Empty;
            confirmButtonWarning.SetActive(false);
        }

        confirmButton.GetComponent<ButtonWithDownState>().RefreshPos();

        _payResourcesDock.Open(_upgradeCards[index].GetCost());
        // Stored last, so the same-index check above compares against the previous selection.
        _currentlySelected = index;
    }

    public void Close()
    {
        // Closing an already closed dock does nothing, so listeners aren't removed and the payment
        // dock isn't closed twice.
        if (!_open)
            return;

        foreach (UpgradeCardUI upgradeCardUI in _upgradeCards)
        {
            // Unity destroys these objects after the current update, and clearing the list drops
            // the references at once.
            Destroy(upgradeCardUI.gameObject);
        }

        _upgradeCards.Clear();
        upgradeBonusText.text = string.Empty;

        _currentlySelected = -1;
        _open = false;
        // Matches the two AddListener calls in Open.
        _resourcesController.OnResChange.RemoveListener(UpdateAvailability);
        _payResourcesDock.OnResChange.RemoveListener(UpdateAvailability);
        _payResourcesDock.Close();

        noSpaceText.text = string.Empty;
        confirmButtonWarning.SetActive(false);

        this.gameObject.SetActive(false);
    }
}
