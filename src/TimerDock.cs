/*
 * Shows the panel card's timer as a loading bar with seconds text. A per-frame coroutine reads
 * LeftInfoPanel's timer properties until the dock closes.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class TimerDock : MonoBehaviour
{
    [SerializeField] private LoadingBar loadingBar;
    [SerializeField] private TMPro.TextMeshPro currentTimeText;


    public LoadingBarColorScheme DefaultScheme;
    private LeftInfoPanel _leftInfoPanel;
    private bool _open;

    public void Init(LeftInfoPanel leftInfoPanel)
    {
        _leftInfoPanel = leftInfoPanel;
        gameObject.SetActive(false);
    }

    public void Open()
    {
        // This guard stops a second update coroutine from starting; the colour overloads still
        // apply their colour before the call.
        if (_open)
            return;

        gameObject.SetActive(true);
        currentTimeText.gameObject.SetActive(true);
        _open = true;

        StartCoroutine(UpdateTime());
    }

    public void Open(LoadingBarColorScheme loadingBarColor)
    {
        loadingBar.SetColor(loadingBarColor);
        Open();
    }

    public void OpenDefault()
    {
        loadingBar.SetColor(DefaultScheme);
        Open();
    }

    private IEnumerator UpdateTime()
    {
        while (_open)
        {
            loadingBar.MaxValue = _leftInfoPanel.CardMaxTimer;
            // The "00" format rounds to whole seconds, so 7.6 shows as "08s".
            currentTimeText.text = _leftInfoPanel.CardTimeRemaining.ToString("00") + "s";
            loadingBar.CurrentValue = _leftInfoPanel.CardCurrentTimer;
            yield return null;
        }
    }

    public void HideText()
    {
        currentTimeText.gameObject.SetActive(false);
    }

    public void Close()
    {
        // Deactivating the object also stops its coroutines in Unity, so updating ends at once.
        _open = false;
        gameObject.SetActive(false);
    }
}
