using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The encyclopedia "Encyclopedia", loaded over the menu or the game: the list of entries on the
/// left, the card detail (scrolled by drag or wheel) and the general entries on the right. Its own
/// camera on its own layer looks at it far from the other scenes, with the origin at the screen
/// centre as the scroller's range assumes; world units are screen pixels. On screens narrower than
/// 16:9 the whole page shrinks to fit, as the menu canvas does.
/// </summary>
public static class EncyclopediaScene
{
    private const float EncX = -100000f;

    public static void Build()
    {
        int layer = LayerMask.NameToLayer("Encyclopedia");
        Camera camera = Camera("EncyclopediaCamera", null, EncX, 0, -1000, true, layer);
        camera.orthographicSize = 540;
        GameObject root = Obj("Encyclopedia", null, EncX);
        root.layer = layer;
        root.AddComponent<HudResolutionFitter>();

        EncyclopediaManager manager = Add<EncyclopediaManager>("EncyclopediaManager", root.transform);
        Transform canvas = Add<Canvas>("EncyclopediaCanvas", root.transform, -960, 540).transform;
        manager.LeftPanelContainer = UiRect("LeftPanel", canvas, 0, 0, 706, 1080);
        Transform panel = manager.LeftPanelContainer;
        UiButton("EncExitButton", panel, 170, -60, "ui/back", manager.Exit);

        RectTransform list = UiRect("EntryList", panel, 0, -150, 706, 0);
        list.pivot = new Vector2(0, 1);
        EncFillContent content = list.gameObject.AddComponent<EncFillContent>();
        manager.ContentList = content;
        content.Data = Scenes.CardData;
        content.SectorData = Scenes.CardData.Sectors;
        content.TitlePrefab = EntryTemplate("EncTitle", list, 20);
        content.ItemPrefab = EntryTemplate("EncItem", list, 40);
        content.ItemPrefab.AddComponent<Button>();
        UiButton("ScrollUpButton", panel, 440, -60, null, content.ScrollUp, 80, 80);
        UiButton("ScrollDownButton", panel, 560, -60, null, content.ScrollDown, 80, 80);

        EncScroller scroller = Add<EncScroller>("DetailScroller", root.transform, 350, 0);
        scroller.Cam = camera;
        scroller._collider = Box(scroller.gameObject, 1214, 8000, 0, -3460);
        scroller.DragListener = scroller.gameObject.AddComponent<DragListener>();

        EncDetail detail = Add<EncDetail>("EncDetail", scroller.transform);
        detail.Text = Text("DetailText", detail.transform, -420, 350);
        detail.EffectsText = Text("EffectsText", detail.transform, -650, -277);
        detail.DetailCard = CardsScene.UpgradeCardGfx(detail.transform);
        detail.DetailCard.transform.localPosition = new Vector3(-600, 330);
        Set(detail.DetailCard, "star", null);
        detail.Colors = Scenes.Colors;
        detail.CardData = Scenes.CardData;
        detail.DetailScroll = scroller;
        detail.Content = content;
        detail.Cam = camera;
        detail.gameObject.SetActive(false);

        EncDetailGeneral general = Add<EncDetailGeneral>("GeneralDetail", root.transform, 350, 0);
        general.Text = Text("GeneralText", general.transform, -650, 0);
        general.OtherDetail = detail;
        detail.OtherDetail = general;
        content.Detail = detail;
        content.DetailGeneral = general;
    }

    /// <summary>
    /// A row of the list, an inactive child that EncFillContent clones.
    /// </summary>
    private static GameObject EntryTemplate(string name, Transform list, float x)
    {
        GameObject row = UiRect(name, list, x, 0, 600, 60).gameObject;
        row.AddComponent<TextMeshProUGUI>();
        row.SetActive(false);
        return row;
    }
}
