/*
 * Holds the board grid cells that make up one sector and answers occupancy queries by asking the
 * board for the upgrade card in each cell. It also keeps a highlight object sized to cover those
 * cells. Init must run before any other call, because every query and highlight refresh uses the
 * stored board.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

[Serializable]
public class SectorActiveArea
{
    public ActiveAreaBackground AreaHighlight;
    public List<Vector2Int> Places = new List<Vector2Int>();
    
    private BoardController _board;

    /// <summary>
    /// GetCardsInArea clears and refills this same list on each call, so a list it returned earlier
    /// changes the next time it is called.
    /// </summary>
    private List<CardBase> CardsCache = new List<CardBase>();
    
    public int MaxCards => Places.Count;

    public void Init(BoardController board)
    {
        _board = board;
        
        RefreshHighlight();
    }

    private void RefreshHighlight()
    {
        int gridMinX = int.MaxValue; int gridMaxX = -int.MaxValue;
        int gridMinY = int.MaxValue; int gridMaxY = -int.MaxValue;

        foreach (var p in Places)
        {
            if (p.x < gridMinX) gridMinX = p.x;
            if (p.x > gridMaxX) gridMaxX = p.x;
            if (p.y < gridMinY) gridMinY = p.y;
            if (p.y > gridMaxY) gridMaxY = p.y;
        }

        float pad = Utility.CardWidth + Utility.GridPadding + Utility.SectorAreaPadSize;
        float padH = Utility.CardHeight + Utility.GridPadding + Utility.SectorAreaPadSize - 8;
        
        // The corners come from the lowest cell and from the highest cell one row further up, and
        // each is pushed out by half the padded card size. Cells (0,0) and (2,1) give corners
        // around GetPos(0,0) and GetPos(2,2); the highlight is centered between them and sized by
        // their difference.
        var worldMin = _board.GetPos(gridMinX, gridMinY) - new Vector3(pad, padH) * 0.5f;
        var worldMax = _board.GetPos(gridMaxX, gridMaxY + 1) + new Vector3(pad, padH) * 0.5f;

        AreaHighlight.transform.position = (worldMin + worldMax) * 0.5f;
        AreaHighlight.SetSize(worldMax - worldMin);
    }

    public List<CardBase> GetCardsInArea()
    {
        CardsCache.Clear();
        
        foreach (var place in Places)
        {
            var card = _board.GetUpgradeCard(place);
            if (card != null)
                CardsCache.Add(card);
        }

        return CardsCache;
    }

    public void AddPlace(int gridx, int gridy)
    {
        Places.Add(new Vector2Int(gridx, gridy));
        RefreshHighlight();
    }

    public void IncreaseSize()
    {
        //add new row below
        var lastCord = Places[^1];
        // Adds three cells one row below the last place, ending at its x: a last place of (5,3)
        // adds (3,2), (4,2) and (5,2), and the highlight is refreshed after each one.
        int x = lastCord.x - 2, y = lastCord.y - 1;
        AddPlace(x, y);
        x = lastCord.x - 1; y = lastCord.y - 1;
        AddPlace(x, y);
        x = lastCord.x; y = lastCord.y - 1;
        AddPlace(x, y);
    }

    public bool IsPlaceInArea(Vector2Int coords)
    {
        return Places.Contains(coords);
    }

    public bool IsEmpty()
    {
        // With no places, both IsEmpty and IsFull return true.
        foreach (var place in Places)
        {
            if (_board.GetUpgradeCard(place) != null)
                return false;
        }

        return true;
    }
    
    public bool IsFull()
    {
        foreach (var place in Places)
        {
            if (_board.GetUpgradeCard(place) == null)
                return false;
        }

        return true;
    }
    
    public Vector2Int GetEmptySlot()
    {
        foreach (var place in Places)
        {
            if (_board.GetUpgradeCard(place) == null)
                return place;
        }

        // Returns the first empty cell in list order, or (0,0) when every cell is taken, so
        // callers can check IsFull first.
        return default;
    }

    public Vector2Int GetSlotUnder()
    {
        // Takes the third-from-last place, which after IncreaseSize is the leftmost cell of the
        // newest row, and returns the cell below it, so (3,2) gives (3,1). It needs at least three
        // places.
        var last = Places[^3];
        last.y -= 1;
        return last;
    }

    public List<Vector2> GetAllSlotsWorld()
    {
        var result = new List<Vector2>();
        foreach (var place in Places)
        {
            result.Add(GetSlotWorldPosition(place));
        }
        return result;
    }
    
    public Vector2 GetSlotWorldPosition(Vector2Int slot)
    {
        return _board.GetPos(slot.x, slot.y);
    }
    
}
