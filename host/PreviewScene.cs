using UnityEngine;
using static SceneKit;

/// <summary>
/// The card preview scene: TestCardPreviewManager lays out every upgrade card or every event card
/// from the two templates under it, in English or Czech; a drag pans the camera.
/// </summary>
public static class PreviewScene
{
    public static void Register()
    {
        foreach (bool events in new[] { false, true })
        {
            foreach (bool english in new[] { true, false })
            {
                string name = (events ? "EventPreview" : "CardPreview") + (english ? "" : "Cs");
                UnityEngine.SceneManagement.SceneManager.RegisterScene(name, () => Build(events, english));
            }
        }
    }

    private static void Build(bool events, bool english)
    {
        Camera("Main Camera", null, 12 * (Utility.CardWidth + Utility.GridPadding), -2 * Utility.CardHeight, -3000, false);
        TestCardPreviewManager manager = Add<TestCardPreviewManager>("CardPreview");
        manager.Data = Scenes.CardData;
        manager.SectorData = Scenes.CardData.Sectors;
        manager.Colors = Scenes.Colors;
        manager.English = english;
        manager.ShowEvents = events;
        manager.DetailCard = CardsScene.UpgradeCardGfx(manager.transform);
        Set(manager.DetailCard, "star", null);
        manager.EventCard = CardsScene.EventCardObject(manager.transform);
    }
}
