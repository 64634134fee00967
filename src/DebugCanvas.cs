/*
 * Debug UI handlers that spawn cards or events by numeric ID from input fields, add resources and
 * toggle the debug panel, all through the GameManager reference.
 */
using TMPro;
using UnityEngine;

public class DebugCanvas : MonoBehaviour
{
    public GameManager GameManager;
    public GameObject DebugPanel;
    
    public void SpawnCard(TMP_InputField input)
    {
        // int.Parse throws a FormatException on non-numeric text, so only a well-formed but
        // unknown number reaches the error log.
        UpgradeCardSO card = GameManager.GetCardDataByID(int.Parse(input.text));

        if (card != null)
        {
            GameManager.SpawnUpgradeCard(card, ESpawnType.None, Vector3.zero);

            return;
        }
        else
        {
            Debug.LogError("Invalid card id!");
        }
    }
    
    public void SpawnEvent(TMP_InputField input)
    {
        EventCardSO card = GameManager.GetEventDataByID(int.Parse(input.text));

        if (card != null)
        {
            GameManager.SpawnEventCard(card, null);
        }
        else
        {
            Debug.LogError("Invalid event id!");
        }
    }

    public void AddResources()
    {
        // Adds 10 each of People, Production and Science, passing this transform to AddResources.
        GameManager.Resources.AddResources(EResource.People, 10, transform, false);
        GameManager.Resources.AddResources(EResource.Production, 10, transform, false);
        GameManager.Resources.AddResources(EResource.Science, 10, transform, false);
    }
    
    public void ShowHide()
    {
        if (DebugPanel.activeSelf) DebugPanel.SetActive(false);
        else DebugPanel.SetActive(true);
    }
}
