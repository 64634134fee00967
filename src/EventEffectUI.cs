/*
 * Builds one effect row: a text label followed by icons, and sometimes numbers, laid out to the
 * right of the text. OpenEffect measures the text, fixes the first icon position, then dispatches
 * on the effect type to a helper that spawns sprites and number labels as children. Helpers read
 * icons and colours from the GameManager passed to OpenEffect, so OpenEffect must run before them.
 * OpenText sets only the label.
 */
using DG.Tweening;
using Shapes;
using TMPro;
using UnityEngine;

public class EventEffectUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro EffectText = null;
    
    [SerializeField]
    private SpriteRenderer EffectIconPrefab = null;

    [SerializeField]
    private TextMeshPro NumberTextPrefab = null;
    
    /// <summary>
    /// Pulls the first icon 10 units left, so it overlaps the end of the text slightly.
    /// </summary>
    private readonly Vector3 _iconOffset = new(-10, 0, 0);

    /// <summary>
    /// Shared by all helpers as the x where icons begin: the label's preferred width minus 10.
    /// </summary>
    private Vector3 _firstIconPosition;
    
    /// <summary>
    /// Kept so the private helpers can reach the icon sets and colours.
    /// </summary>
    private GameManager _gameManager;

    public void OpenEffect(GameManager gameManager, CardSpecialEffect specialEffect, string effectDescription, bool negativeEffect)
    {
        _gameManager = gameManager;
        
        EffectText.text = effectDescription;
        
        float textSize = EffectText.preferredWidth;

        _firstIconPosition = new Vector3(textSize, 0, 0) + _iconOffset;
        
        switch (specialEffect.Type)
        {
            case EEffectType.AddResource:
                SetResources(specialEffect.TargetResource, true);
                break;
            case EEffectType.RemoveResource:
                SetResources(specialEffect.TargetResource,false);
                break;
            case EEffectType.RemoveCard:
                SetCards(specialEffect.TargetCardID,false,  negativeEffect);
                break;
            case EEffectType.AddCard:
                SetCards(specialEffect.TargetCardID,true, negativeEffect);
                break;
            case EEffectType.AddEmissions:
                SetEmissions(specialEffect.Amount);
                break;
            // Game over shows a single icon at the first position with no number.
            case EEffectType.GameOver:
                
                var gameOverIcon = Instantiate(EffectIconPrefab, transform);
                
                gameOverIcon.transform.localPosition = _firstIconPosition;
                
                gameOverIcon.sprite = gameManager.EventIcons.GameOver;
                
                break;
        }
    }

    public void OpenText(string text)
    {
        EffectText.text = text;
    }
    
    private void SetEmissions(int amount)
    {
        var emissionsIcon = Instantiate(EffectIconPrefab, transform);
        // The emissions icon sits 10 units right of the usual first position.
        emissionsIcon.transform.localPosition = _firstIconPosition + Vector3.right * 10;
        emissionsIcon.sprite = amount > 0
            ?  _gameManager.EventIcons.Emissions.Plus
            : _gameManager.EventIcons.Emissions.Minus;
        
        var emissionsText = Instantiate(NumberTextPrefab, transform);
        
        emissionsText.text = Mathf.Abs(amount).ToString();
        // The number goes past half the sprite's right bound plus 10.
        emissionsText.transform.localPosition = _firstIconPosition + new Vector3(emissionsIcon.sprite.bounds.max.x/2 + 10, 0, 0);
        // Colours are inverted here: a negative amount counts as good and uses PositiveColor. The
        // sign itself shows only through the plus or minus icon, since the text is the absolute
        // value.
        emissionsText.color = amount < 0  ? _gameManager.EventIcons.PositiveColor : _gameManager.EventIcons.NegativeColor;
    }
    
    /// <summary>
    /// Lays out an icon-then-number pair for each resource with a positive amount, in enum order,
    /// advancing x after each piece. Zero or negative amounts produce nothing.
    /// </summary>
    private void SetResources(Resources resources, bool add)
    {
        Vector3 position = _firstIconPosition;
        
        foreach (EResource resource in  System.Enum.GetValues(typeof(EResource)))
        {
            int amount = resources.GetAmount(resource);

            if (amount > 0)
            {
                var icon = Instantiate(EffectIconPrefab, transform);
                icon.transform.localPosition = position;
                icon.sprite = _gameManager.EventIcons.GetIcon(resource, add);

                // Moves right by half the sprite's right bound minus 10, so the number slightly
                // overlaps the icon.
                position.x += icon.sprite.bounds.max.x/2 - 10;
                
                var text = Instantiate(NumberTextPrefab, transform);
                text.text = amount.ToString();
                text.transform.localPosition = position;
                text.color = add ? _gameManager.EventIcons.PositiveColor
                    : _gameManager.EventIcons.NegativeColor;

                // The next icon starts after this number's preferred width.
                position.x += text.preferredWidth;
            }
        }
    }

    /// <summary>
    /// Only the first id is used, so the array must hold at least one element. Ids below 900 are
    /// looked up as card data and give a sector icon; the rest are looked up as event data and give
    /// an event icon chosen by whether that event is game over.
    /// </summary>
    private void SetCards(int[] ids, bool add, bool isNegative)
    {
        var iconObject = Instantiate(EffectIconPrefab, transform);
        iconObject.transform.localPosition = _firstIconPosition;

        if (ids[0] < 900)
        {
            var card = _gameManager.GetCardDataByID(ids[0]);

            iconObject.sprite = _gameManager.EventIcons.GetIcon(card.SectorType, add, false);
        }
        else
        {
            var card = _gameManager.GetEventDataByID(ids[0]);
            iconObject.sprite = _gameManager.EventIcons.GetEventIcon(card.IsGameOver());
        }
    }
}
