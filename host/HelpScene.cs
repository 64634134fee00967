using UnityEngine;
using static SceneKit;

/// <summary>
/// The help page "Help", loaded over the paused game; its own camera on its own layer looks at it
/// far from the other scenes. On screens narrower than 16:9 the page shrinks to fit.
/// </summary>
public static class HelpScene
{
    private const float HelpX = -200000f;

    public static void Build()
    {
        int layer = LayerMask.NameToLayer("Help");
        Camera("HelpCamera", null, HelpX, 0, -1000, true, layer).orthographicSize = 540;
        GameObject canvas = Obj("HelpCanvas", null, HelpX);
        canvas.layer = layer;
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<HudResolutionFitter>();
        HelpManager help = canvas.AddComponent<HelpManager>();
        UiText("HelpText", canvas.transform, -800, 200, "ui/help_text");
        UiButton("HelpCloseButton", canvas.transform, 0, -400, "ui/close", help.Close);
    }
}
