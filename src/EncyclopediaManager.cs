/*
 * Front end for the encyclopedia scene. Open requests go to the content list, the left panel
 * slides in each time the object is enabled, and Exit fires OnExit before unloading the scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class EncyclopediaManager : MonoBehaviour
{
    public EncFillContent ContentList;
    public UnityEvent OnExit;
    public RectTransform LeftPanelContainer;

    public void Exit()
    {
        OnExit.Invoke();
        SceneManager.UnloadSceneAsync("Encyclopedia");
    }

    public void OpenEncId(int id, bool tippingPoint = false)
    {
        Debug.Log("opening card with id " + id + " in enc");
        ContentList.ShowDetail(id, tippingPoint);
    }

    public void OpenEncGeneral()
    {
        ContentList.ShowGeneral();
    }

    public void OnEnable()
    {
        DoSlide();
    }

    private void DoSlide()
    {
        // Starts 706 units to the left and slides in over 0.1 s.
        LeftPanelContainer.anchoredPosition = new Vector2(-706f, 0f);
        LeftPanelContainer.DOAnchorPosX(0f, 0.1f);
    }



}
