/*
 * Pops up a notice for a card id that fades in, stays for three seconds and hides. Clicking it
 * opens the encyclopedia at that id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewCardNotification : MonoBehaviour
{
    [SerializeField] private AlphaGroup alphaGroup;

    private int _currentId;
    private GameManager _gameManager;

    public void Init(GameManager gm)
    {
        _gameManager = gm;
    }

    public void PopUp(int id)
    {
        _currentId = id;
        gameObject.SetActive(true);
        // A repeated PopUp restarts the three-second window instead of running two timers.
        StopAllCoroutines();
        StartCoroutine(PopUpCo());
    }

    private IEnumerator PopUpCo()
    {
        alphaGroup.AlphaTo(1, 0.2f);
        yield return new WaitForSeconds(3);
        alphaGroup.AlphaTo(0, 0.2f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity calls this when a click is released on the collider it began on. Negative ids are
    /// ignored.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if(_currentId < 0)
            return;
        
        _gameManager.OpenEncyclopediaAt(_currentId);
    }
}
