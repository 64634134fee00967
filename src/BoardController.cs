/*
 * Keeps the board's grid of upgrade cards and turns pointer input into taps that select cards and
 * drags that move upgrade cards between cells. Logical cell coordinates can be negative and are
 * shifted by half the grid size to index the array. GetPos maps a cell to a world position with an
 * extra gap after every third column, and GetCoords reverses that mapping. A drag removes the card
 * from the grid when it starts. On release, AddToGrid snaps it to a cell, moving or routing around
 * any occupant, and MoveCardToCoords keeps sector membership in step. Init must run before input
 * or grid calls, since it creates the grid and the sector limits that GetCoords reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class BoardController : BaseInputHandler
{
    /// <summary>
    /// Distance between the centres of neighbouring columns, and below of rows; these are static,
    /// so GetPos also works for editor gizmos before Init runs.
    /// </summary>
    private static float _gridSizeX = Utility.CardWidth + Utility.GridPadding;
    private static float _gridSizeY = Utility.CardHeight + Utility.GridPadding;

    public GameObject TimeControls;

    private GameManager _gameManager;
    private LeftInfoPanel _leftInfoPanel;
    private CameraMovement _cameraMovement;

    /// <summary>
    /// Card under the pointer when input began; it may not be draggable, so each use checks
    /// IsDraggable too.
    /// </summary>
    private UpgradeCard _cardDragged;
    private Vector2Int _cardDraggedOriginalCoords;

    private CardBase _cardSelected;
    private Vector3 _lastInput = Vector3.zero;
    private Vector3 _dragOffset;
    private float _lastInputBeginTime;
    private float _dragBeginTime;
    /// <summary>
    /// Seconds after the press before a move frame can turn into a drag.
    /// </summary>
    private const float DragWaitTime = 0.15f;

    private float _panSpeed = 1f;

    /// <summary>
    /// Largest screen-space distance, in the units of inputPos, between press and release for the
    /// release to count as a tap.
    /// </summary>
    public const float TapDistanceBias = 50f;

    /// <summary>
    /// Offsets that put logical cell (0, 0) in the middle of the array, so logical coordinates run
    /// from minus the offset up to GridMaxSize minus one minus the offset.
    /// </summary>
    private int _gridOffsetX = Utility.GridMaxSize / 2;
    private int _gridOffsetY = Utility.GridMaxSize / 2;
    private GridSpot[,] _grid;

    /// <summary>
    /// World x bounds of the span of three-column groups; outside them GetCoords uses plain
    /// rounding, because GetPos adds no further gaps there.
    /// </summary>
    private float _leftSectorLimit;
    private float _rightSectorLimit;

    public bool DragInProgress { get; private set; } = false;

    public bool BoardInteractable;

    public void Init(GameManager gameManager)
    {
        _gameManager = gameManager;
        _leftInfoPanel = gameManager.LeftInfoPanel;
        _cameraMovement = _gameManager.CameraMovement;
        _grid = new GridSpot[Utility.GridMaxSize, Utility.GridMaxSize];
        // Rows 0 and 1 are blocked across columns -6 to 5; AddToGrid also forces y to -1 or below.
        for (int x = -6; x < 6; x++)
        {
            BlockCoords(x, 1);
            BlockCoords(x, 0);
        }

        BoardInteractable = true;

        // Halfway between column -7 and column -6, which GetPos places one pitch plus one gap
        // apart.
        _leftSectorLimit = GetPos(-7, 0).x +
                           (_gridSizeX + Utility.ExtraSectorPadSize) / 2f;

        // Halfway between column 5 and column 6, which are also one pitch plus one gap apart.
        _rightSectorLimit = GetPos(6 , 0).x -
                            (_gridSizeX + Utility.ExtraSectorPadSize) / 2f;
    }


    private void BlockCoords(int gridx, int gridy)
    {
        _grid[gridx + _gridOffsetX, gridy + _gridOffsetY].Blocked = true;
    }

    public override bool HandleInput(Vector2 inputPos, Vector3 inputHUD, Vector3 inputWorld, bool begun, bool moved,
        bool ended)
    {
        // A board that is not interactable consumes nothing and leaves selection and drag state
        // untouched.
        if (!BoardInteractable)
        {
            return false;
        }

        // Selection runs first; the return value comes only from TryDrag.
        TrySelectCard(inputPos, inputWorld, begun, moved, ended);
        return TryDrag(inputPos, inputWorld, begun, moved, ended);
    }

    /// <summary>
    /// A release counts as a tap only if it lies within TapDistanceBias of the press and comes no
    /// later than 0.2 seconds after it. Tapping a new card moves the selection and opens the info
    /// panel, tapping empty space clears both, and tapping the selected card again deselects it.
    /// </summary>
    private void TrySelectCard(Vector2 inputPos, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        if (begun)
        {
            _lastInput = inputPos;
            _lastInputBeginTime = Time.time;
        }

        if (ended)
        {
            if (Vector3.Distance(_lastInput, inputPos) > TapDistanceBias)
            {
                return;
            }

            if (Time.time - _lastInputBeginTime > 0.2f)
            {
                return;
            }

            // Uses a physics hit test, so any selectable CardBase can be chosen here, not just
            // upgrade cards held in the grid.
            CardBase selectedCard = GetCardAtRaycast(inputWorld);
            //selected CardBase is not the current selected card
            if (selectedCard != _cardSelected)
            {
                if (_cardSelected != null)
                {
                    _cardSelected.Deselect();
                }

                if (selectedCard != null)
                {
                    selectedCard.Select();
                    _leftInfoPanel.Open(selectedCard);
                }
                else
                {
                    _leftInfoPanel.Close(0.1f);
                }

                _cardSelected = selectedCard;
            }
            // touched current card
            else
            {
                if (_cardSelected != null)
                {
                    _cardSelected.Deselect();
                    _leftInfoPanel.Close(0.1f);
                }

                _cardSelected = null;
            }
        }
    }

    /// <summary>
    /// Unlike a tap, this leaves the left info panel as it is.
    /// </summary>
    public void DeselectCurrentCard()
    {
        if (_cardSelected == null)
        {
            return;
        }

        _cardSelected.Deselect();
        _cardSelected = null;
    }

    /// <summary>
    /// The card is picked on press, but the drag only starts on a later move frame once
    /// DragWaitTime has passed, and a second touch cancels the pending pick. Returns true on a move
    /// frame while a draggable card is pending and on every frame of a running drag, including the
    /// release.
    /// </summary>
    private bool TryDrag(Vector2 inputPos, Vector3 inputWorld, bool begun, bool moved, bool ended)
    {
        bool startedMovingCard = false;

        if (begun)
        {
            // Found by grid coordinates rather than a raycast, so only cards recorded in the grid
            // can be picked up.
            _cardDragged = GetUpgradeCardAt(inputWorld);
            if (_cardDragged != null && _cardDragged.IsDraggable)
            {
                // Keeps the grab point under the finger instead of snapping the card's centre to
                // it.
                _dragOffset = _cardDragged.transform.position - inputWorld;
                _dragBeginTime = Time.time;
            }
        }

        if (moved && !DragInProgress)
        {
            startedMovingCard = _cardDragged != null && _cardDragged.IsDraggable;
            if (Input.touchCount > 1)
            {
                startedMovingCard = false;
                _cardDragged = null;
            }


            if (Time.time - _dragBeginTime > DragWaitTime && _cardDragged != null && _cardDragged.IsDraggable)
            {
                _cardDragged.ChangeDragState(true);
                DragInProgress = true;
                // Removing the card frees its cell while it floats, so a drop can target its old
                // cell and FindEmptyPlaceNear may offer it.
                Remove(_cardDragged);
                TimeControls.SetActive(false);
            }
        }

        if (!DragInProgress || _cardDragged == null)
        {
            return startedMovingCard;
        }

        if (moved)
        {
            // The catch-up factor grows with time since the press. At 60 fps (deltaTime about
            // 0.0167), 0.3 s in gives 0.3 × 100 × 0.0167 ≈ 0.5; from about 0.6 s on it clamps to
            // 1, so the card follows exactly.
            float lerpValue = Mathf.Clamp01((Time.time - _dragBeginTime) * 100f * Time.deltaTime);
            _cardDragged.transform.position = Vector3.Lerp(_cardDragged.transform.position, inputWorld + _dragOffset,
                lerpValue);

            Vector2 direction = Vector2.zero;
            // Edge panning starts when the pointer is within 5% of a screen edge, or within 5% of
            // screen width to the right of an open info panel. Only the first match in the order
            // left, right, down, up is used each frame.
            if (inputPos.x < Screen.width * 0.05f ||
                (_leftInfoPanel.IsOpen && inputPos.x < _leftInfoPanel.RightmostX + Screen.width * 0.05f))
            {
                direction = Vector2.left * _panSpeed;
            }
            else if (inputPos.x > Screen.width * 0.95f)
            {
                direction = Vector2.right * _panSpeed;
            }
            else if (inputPos.y < Screen.height * 0.05f)
            {
                direction = Vector2.down * _panSpeed;
            }
            else if (inputPos.y > Screen.height * 0.95f)
            {
                direction = Vector2.up * _panSpeed;
            }

            if (direction != Vector2.zero)
            {
                _cameraMovement.PanCamera(direction);
            }
        }

        if (ended)
        {
            // Reached only while a drag runs, since the check above returns early otherwise.
            TimeControls.SetActive(true);
            if (DragInProgress)
            {
                ReleaseCard();
            }
        }

        return DragInProgress || ended;
    }

    /// <summary>
    /// Ends a drag from outside the input flow; a null card ends any drag, otherwise only a drag of
    /// that card.
    /// </summary>
    public void StopDrag(UpgradeCard card = null)
    {
        if (DragInProgress)
        {
            if (card == null || card == _cardDragged)
            {
                TimeControls.SetActive(true);
                ReleaseCard();
            }
        }
    }

    /// <summary>
    /// Snaps the floating card to the cell AddToGrid picks from its current world position and
    /// tweens it there over 0.1 s.
    /// </summary>
    private void ReleaseCard()
    {
        if (_cardDragged == null)
        {
            DragInProgress = false;
            return;
        }

        Vector3 targetPos = AddToGrid(_cardDragged, _cardDragged.transform.position);
        _cardDragged.transform.DOMove(targetPos, 0.1f);
        DragInProgress = false;
        _cardDragged = null;
    }

    /// <summary>
    /// Linear scan that returns logical coordinates; a card not in the grid logs an error and
    /// yields (0, 0).
    /// </summary>
    private Vector2Int GetCardGridPosition(UpgradeCard card)
    {
        for (int y = 0; y < Utility.GridMaxSize; y++)
        {
            for (int x = 0; x < Utility.GridMaxSize; x++)
            {
                if (_grid[x, y].UpgradeCard == card)
                {
                    return new Vector2Int(x - _gridOffsetX, y - _gridOffsetY);
                }
            }
        }

        Debug.LogError("card not in grid", card.gameObject);
        return new Vector2Int();
    }

    /// <summary>
    /// Clears only the first cell holding the card in row-major order; a card not in the grid is
    /// ignored.
    /// </summary>
    public void Remove(UpgradeCard card)
    {
        for (int y = 0; y < Utility.GridMaxSize; y++)
        {
            for (int x = 0; x < Utility.GridMaxSize; x++)
            {
                if (_grid[x, y].UpgradeCard == card)
                {
                    _grid[x, y].UpgradeCard = null;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reverses GetPos. The x range is split at the midpoints between three-column groups, and each
    /// group subtracts its own gap count before rounding. For example, column 3 sits at 3 pitches
    /// plus 1 gap, past the end of the 0-to-2 group, so (x − gap) / pitch rounds to 3. Clamping
    /// stops a point in a group's padding from rounding into the next group.
    /// </summary>
    private (int, int) GetCoords(Vector3 target)
    {
        float extraSectorPadSize = Utility.ExtraSectorPadSize;
        // Midpoint between column -1, one pitch plus one gap left of zero, and column 0 at zero.
        var secondSectorStartPos = -(_gridSizeX + extraSectorPadSize) / 2f;
        var sectorWidth = 3f * _gridSizeX + extraSectorPadSize;

        var targetx = target.x;

        int x;
        if (targetx < _leftSectorLimit)
        {
            x = Mathf.RoundToInt((targetx + 3 * extraSectorPadSize) / _gridSizeX);
        }
        else if (targetx < _rightSectorLimit)
        {
            if (targetx > secondSectorStartPos)
            {
                if (targetx < secondSectorStartPos + sectorWidth)
                {
                    x = Mathf.Clamp(Mathf.RoundToInt((targetx) / _gridSizeX), 0, 2);
                }
                else
                {
                    x = Mathf.Clamp(Mathf.RoundToInt((targetx - extraSectorPadSize) / _gridSizeX), 3, 5);
                }
            }
            else
            {
                if (targetx > secondSectorStartPos - sectorWidth)
                {
                    x = Mathf.Clamp(Mathf.RoundToInt((targetx + extraSectorPadSize) / _gridSizeX), -3, -1);
                }
                else
                {
                    x = Mathf.Clamp(Mathf.RoundToInt((targetx + 2 * extraSectorPadSize) / _gridSizeX), -6, -4);
                }
            }
        }
        else
        {
            x = Mathf.RoundToInt((target.x - 2 * extraSectorPadSize) / _gridSizeX);
        }

        // Rows have no extra gaps, so y is plain rounding.
        int y = Mathf.RoundToInt(target.y / _gridSizeY);
        return (x, y);
    }

    //doing that to make space for colums between sectors
    public Vector3 GetPos(int gridX, int gridY)
    {
        float gap = Utility.ExtraSectorPadSize;
        var pos = new Vector3(gridX * _gridSizeX - 3f * gap, gridY * _gridSizeY);
        // Integer division groups columns in threes: -6..-4 give 1, -3..-1 give 2, 0..2 give 3 and
        // 3..5 give 4. The clamp puts every column left of -6 in group 0 and every column right of
        // 5 in group 5. So column 0 lands at x = 0, column -1 at −(pitch + gap), and column 3 at 3
        // pitches plus one gap.
        int sectorIndex = (gridX + 9) / 3;
        sectorIndex = Mathf.Clamp(sectorIndex, 0, 5);
        return pos + sectorIndex * gap * Vector3.right;
    }


    /// <summary>
    /// Chooses the drop cell and returns its world position; every branch records the card through
    /// MoveCardToCoords, which does not clear any earlier cell the card held.
    /// </summary>
    public Vector3 AddToGrid(UpgradeCard card, Vector3 target)
    {
        (int x, int y) = GetCoords(target);
        // Cards may only sit at row -1 or below.
        if (y > -1)
        {
            y = -1;
        }

        GridSpot spot = _grid[x + _gridOffsetX, y + _gridOffsetY];
        Vector3 finalPos;

        // A blocked cell or one in the wrong sector sends the card to the nearest free cell its
        // sector allows.
        if (spot.Blocked || _gameManager.IsSpotInWrongSector(card.Data.SectorType, new Vector2Int(x, y)))
        {
            Vector2Int emptySlot = FindEmptyPlaceNear(card.Data.SectorType, x, y);
            finalPos = MoveCardToCoords(card, emptySlot);
        }
        else if (spot.UpgradeCard != null)
        {
            // The occupant's new slot is a free slot in its sector's active area if the occupant
            // is active and the area has room. Otherwise it is the nearest free cell, restricted
            // to its own sector only when it is active.
            SectorCard targetCardSec = _gameManager.GetSectorByType(spot.UpgradeCard.Data.SectorType);

            Vector2Int targetSlot =
                spot.UpgradeCard.IsCardActive() && !targetCardSec.ActiveArea.IsFull()
                    ? targetCardSec.ActiveArea.GetEmptySlot()
                    : FindEmptyPlaceNear(spot.UpgradeCard.IsCardActive() ? spot.UpgradeCard.Data.SectorType : ESectorType.None, x, y);

            // A draggable occupant is pushed to that slot first, and the later write for the
            // dropped card replaces the occupant's entry at (x, y). An occupant that cannot be
            // dragged stays put, and the dropped card goes to the slot computed for the occupant
            // instead.
            if (spot.UpgradeCard.IsDraggable)
            {
                Vector3 targetPos = MoveCardToCoords(spot.UpgradeCard, targetSlot);
                PushCardTo(spot.UpgradeCard.transform, targetPos);

                finalPos = MoveCardToCoords(card, x, y);
            }
            else
            {
                finalPos = MoveCardToCoords(card, targetSlot);
            }
        }
        else
        {
            finalPos = MoveCardToCoords(card, x, y);
        }


        // Every path ends the card's drag state here, including the ones that routed it elsewhere.
        card.ChangeDragState(false);
        return finalPos;
    }

    /// <summary>
    /// Places a saved card instantly at its logical cell, with no tweens, tutorials or the blocked
    /// and sector checks that AddToGrid applies; it joins its sector only when the cell lies in
    /// that sector's active area.
    /// </summary>
    public void LoadToGrid(UpgradeCard card, int gridx, int gridy)
    {
        _grid[gridx + _gridOffsetX, gridy + _gridOffsetY].UpgradeCard = card;

        var targetPos = GetPos(gridx, gridy);

        card.transform.position = targetPos;

        SectorCard targetSector = _gameManager.GetSectorByType(card.Data.SectorType);
        if (targetSector.ActiveArea.IsPlaceInArea(new Vector2Int(gridx, gridy)))
        {
            targetSector.AddCardToSector(card);
        }
    }

    /// <summary>
    /// The free cell is searched while the card still occupies its own cell, so that cell is never
    /// chosen; only then is it cleared and the card tweened to the new one.
    /// </summary>
    public void PushCardAway(UpgradeCard card)
    {
        Vector2Int coords = GetCardGridPosition(card);

        Vector2Int targetSpot = FindEmptyPlaceNear(card.Data.SectorType, coords.x, coords.y);
        Remove(card);
        Vector3 targetPos = MoveCardToCoords(card, targetSpot);

        PushCardTo(card.transform, targetPos);
    }


    /// <summary>
    /// A 0.3 s OutBack tween, which overshoots slightly before settling.
    /// </summary>
    private void PushCardTo(Transform card, Vector3 target)
    {
        card.DOMove(target, 0.3f).SetEase(Ease.OutBack);
    }

    private Vector3 MoveCardToCoords(UpgradeCard card, Vector2Int gridCoords)
    {
        return MoveCardToCoords(card, gridCoords.x, gridCoords.y);
    }

    /// <summary>
    /// Records the card at the cell without clearing any earlier cell and returns the cell's world
    /// position. Inside the sector's active area the card is added to the sector if missing;
    /// outside, it is removed if present and the destroy tutorials start when not yet seen.
    /// </summary>
    private Vector3 MoveCardToCoords(UpgradeCard card, int gridx, int gridy)
    {
        _grid[gridx + _gridOffsetX, gridy + _gridOffsetY].UpgradeCard = card;
        var targetPos = GetPos(gridx, gridy);

        SectorCard targetSector = _gameManager.GetSectorByType(card.Data.SectorType);
        bool isInSector = targetSector.IsCardInSector(card);
        if (targetSector.ActiveArea.IsPlaceInArea(new Vector2Int(gridx, gridy)))
        {
            if (!isInSector)
            {
                targetSector.AddCardToSector(card);
            }
        }
        else
        {
            if (isInSector)
            {
                //User move card from target sector to trash
                targetSector.RemoveCardFromSector(card, true);
            }

            if (!_gameManager.TutorialManager.DestroyTutorialSeen())
            {
                _gameManager.TutorialManager.StartDestroyTutorial(targetPos);
            }

            // The hardcore variant is checked separately, so both tutorials can start from the
            // same move.
            if (GameSettings.HardcoreModeOn && !_gameManager.TutorialManager.HCDestroyTutorialSeen())
            {
                _gameManager.TutorialManager.StartHCDestroyTutorial(targetPos);
            }
        }


        return targetPos;
    }


    /// <summary>
    /// Scans a 7 × 7 window centred on the cell for the closest cell that is unblocked, empty and
    /// allowed for the sector, by Euclidean distance. The comparison is strict, so ties go to the
    /// first cell scanned, with x outer and y inner and both ascending: from (0, -2) with all four
    /// neighbours free, (-1, -2) wins. If no cell qualifies, it logs a warning and returns (0, 0).
    /// </summary>
    private Vector2Int FindEmptyPlaceNear(ESectorType sectorType, int gridx, int gridy)
    {
        float nearestDistance = float.MaxValue;
        Vector2Int nearest = default;
        bool found = false;
        for (int x = -3 + gridx; x <= 3 + gridx; x++)
        {
            for (int y = -3 + gridy; y <= 3 + gridy; y++)
            {
                if (!_gameManager.IsSpotInWrongSector(sectorType, new Vector2Int(x, y)))
                {
                    GridSpot spot = _grid[x + _gridOffsetX, y + _gridOffsetY];
                    if (!spot.Blocked && spot.UpgradeCard == null)
                    {
                        float distance = new Vector2(x - gridx, y - gridy).magnitude;
                        if (distance < nearestDistance)
                        {
                            nearestDistance = distance;
                            found = true;
                            nearest = new Vector2Int(x, y);
                        }
                    }
                }
            }
        }

        if (found)
        {
            return nearest;
        }

        Debug.LogWarning("No empty space found");
        return Vector2Int.zero;
    }

    /// <summary>
    /// A 2D raycast with zero direction acts as a point test at p; the hit only counts if its
    /// collider carries a selectable CardBase.
    /// </summary>
    private CardBase GetCardAtRaycast(Vector3 p)
    {
        RaycastHit2D hit = Physics2D.Raycast(p, Vector2.zero, Mathf.Infinity);
        if (hit.collider != null)
        {
            CardBase card = hit.collider.GetComponent<CardBase>();
            if (card != null && card.IsSelectable)
            {
                return card;
            }
        }

        return null;
    }

    /// <summary>
    /// Looks up by grid coordinates, so it finds only cards recorded in the grid and not a card
    /// that is currently being dragged.
    /// </summary>
    public UpgradeCard GetUpgradeCardAt(Vector3 p)
    {
        (int x, int y) = GetCoords(p);
        return _grid[x + _gridOffsetX, y + _gridOffsetY].UpgradeCard;
    }

    public UpgradeCard GetUpgradeCard(Vector2Int coords)
    {
        return _grid[coords.x + _gridOffsetX, coords.y + _gridOffsetY].UpgradeCard;
    }

    /// <summary>
    /// Returns raw array indices, without subtracting the offsets as GetCardGridPosition does, and
    /// (0, 0) when the card is absent.
    /// </summary>
    public Vector2Int GetCardCoords(UpgradeCard card)
    {
        for (int y = 0; y < Utility.GridMaxSize; y++)
        {
            for (int x = 0; x < Utility.GridMaxSize; x++)
            {
                if (_grid[x, y].UpgradeCard == card)
                {
                    return new Vector2Int(x, y);
                }
            }
        }

        return new Vector2Int();
    }

    /// <summary>
    /// Saves every placed card with logical coordinates, the form LoadToGrid takes back; a card
    /// lifted for a drag is not in the grid and is skipped.
    /// </summary>
    public List<CardSaveData> GetCardsSaveData()
    {
        var list = new List<CardSaveData>();
        
        for (int y = 0; y < Utility.GridMaxSize; y++)
        {
            for (int x = 0; x < Utility.GridMaxSize; x++)
            {
                if (_grid[x, y].UpgradeCard != null)
                {
                    CardSaveData data = _grid[x, y].UpgradeCard.GetSaveData();
                    data.GridX = x - _gridOffsetX;
                    data.GridY = y - _gridOffsetY;
                    list.Add(data);
                }
            }
        }

        return list;
    }
    
    /// <summary>
    /// Builds one line per occupied cell with the card's name key and logs it, and also logs each
    /// key on its own; it can be run from the component's context menu.
    /// </summary>
    [ContextMenu("PrintDebug")]
    public void PrintDebug()
    {
        StringBuilder sb = new StringBuilder();
        for (int y = 0; y < Utility.GridMaxSize; y++)
        {
            for (int x = 0; x < Utility.GridMaxSize; x++)
            {
                bool empty = true;
                if (_grid[x, y].UpgradeCard != null)
                {
                    sb.Append(_grid[x, y].UpgradeCard.Data.NameLocKey);
                    sb.Append("|");
                    Debug.Log("cus" + _grid[x, y].UpgradeCard.Data.NameLocKey);
                    empty = false;
                }

                if (!empty)
                {
                    sb.AppendLine();
                }
            }
        }
            
        Debug.Log(sb);
    }

    /// <summary>
    /// Draws red lines along the left and right card edges of columns -12 to 12 and the top and
    /// bottom edges of rows -12 to 0, each spanning ±9000 units, to show the gapped layout in the
    /// editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        for (int x = -12; x <= 12; x++)
        {
            Vector3 pos = GetPos(x, 0);
            Gizmos.DrawLine(new Vector3(pos.x - Utility.CardWidth / 2f, -9000f),
                new Vector3(pos.x - Utility.CardWidth / 2f, 9000f));
            Gizmos.DrawLine(new Vector3(pos.x + Utility.CardWidth / 2f, -9000f),
                new Vector3(pos.x + Utility.CardWidth / 2f, 9000f));
        }


        for (int y = -12; y <= 0; y++)
        {
            Vector3 pos = GetPos(0, y);
            Gizmos.DrawLine(new Vector3(-9000f, pos.y - Utility.CardHeight / 2f),
                new Vector3(9000f, pos.y - Utility.CardHeight / 2f));
            Gizmos.DrawLine(new Vector3(-9000f, pos.y + Utility.CardHeight / 2f),
                new Vector3(9000f, pos.y + Utility.CardHeight / 2f));
        }
    }
}
