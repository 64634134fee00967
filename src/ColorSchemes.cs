/*
 * Provides card color schemes by sector and rarity, and loading-bar colors by sector. Sectors
 * without an entry fall back to a default-constructed scheme. ParseSheet, run from the inspector
 * context menu, rebuilds the four sector arrays from an embedded table of hex codes, five schemes
 * per sector.
 */
using UnityEngine;

public class ColorSchemes : ScriptableObject
{
    public ColorScheme[] IndustryColors;
    public ColorScheme[] ScienceColors;
    public ColorScheme[] PeopleColors;
    public ColorScheme[] EcosystemsColors;

    public LoadingBarColorScheme IndustryLoadingColor;
    public LoadingBarColorScheme ScienceLoadingColor;
    public LoadingBarColorScheme PeopleLoadingColor;
    public LoadingBarColorScheme EcosystemsLoadingColor;
    public LoadingBarColorScheme EventsLoadingColor;

    public ColorScheme BronzeCardColors;
    public ColorScheme SilverCardColors;
    public ColorScheme SilverBlueCardColors;
    public ColorScheme WinCardColors;
    

    /// <summary>
    /// Win rarity overrides sector and index. Otherwise index picks from the sector's array, which
    /// ParseSheet fills with five entries, so indices 0 to 4 are valid after parsing.
    /// </summary>
    public ColorScheme GetScheme(ESectorType sector, int index, ERarity rarity = ERarity.Common)
    {
        if (rarity == ERarity.Win)
        {
            return WinCardColors;
        }
        switch (sector)
        {
            case ESectorType.Industry:
                return IndustryColors[index];
            case ESectorType.People:
                return PeopleColors[index];
            case ESectorType.Ecosystems:
                return EcosystemsColors[index];
            case ESectorType.Science:
                return ScienceColors[index];
        }

        return new ColorScheme();
    }

    /// <summary>
    /// Event bars use GetEventLoadingColor instead. Any sector not listed here gets a new default
    /// scheme.
    /// </summary>
    public LoadingBarColorScheme GetLoadingColor(ESectorType sector)
    {
        switch (sector)
        {
            case ESectorType.Industry:
                return IndustryLoadingColor;
            case ESectorType.People:
                return PeopleLoadingColor;
            case ESectorType.Ecosystems:
                return EcosystemsLoadingColor;
            case ESectorType.Science:
                return ScienceLoadingColor;
        }

        return new LoadingBarColorScheme();
    }

    public LoadingBarColorScheme GetEventLoadingColor()
    {
        return EventsLoadingColor;
    }

    [ContextMenu("Parse")]
    public void ParseSheet()
    {
        // Each row holds five codes in the order primary, illustration tint, background, detail 1,
        // detail 2. Rows split on "\n" may keep a trailing "\r", which GetClr strips.
        var codes = @"fe32d5 ff9bea 46214f 7b46b2 862c75
f532ff fbb4ff 3a214f 533b9d 943399
d332ff eca5ff 33214f 7b46b2 862c75
b132ff e3b4ff 2a214f 3a439b 723399
8f32ff d6b4ff 24214f 3a539b 613399
464fff c5c7ff 21354f 388fab 325b95
3c69ff bdcdff 213d4f 36939c 395ac1
3c8aff bdd8ff 21454f 369c93 369c93
3cbaff bde8ff 214f4d 369c79 33a0d8
2bc1d9 9fe9f3 214f43 39ad71 33869b
fc8807 ffbf79 4a401b a38d42 687529
fc9d07 ffca79 4a441b a39542 627529
fcb907 ffd979 4a491b a3a042 597529
fcdb07 ffec79 444a1b 98a342 4f7529
d5e225 fff778 3f4f21 b28f3b 706e1f
a3d520 f9ff71 3a4f21 a8b23b 2a711f
67d520 caff71 2b4f21 81b23b 1f712f
2bd520 9bff71 214f26 59b23b 1f714a
20d55b 71ff7e 214f38 3bb24a 1f716a
33ff83 acff7e 214f29 56ad39 1f714d".Split("\n");

        int count = 0;
        IndustryColors = new ColorScheme[5];
        ScienceColors = new ColorScheme[5];
        PeopleColors = new ColorScheme[5];
        EcosystemsColors = new ColorScheme[5];

        // Rows fill the arrays in blocks of five: 0–4 go to Industry, 5–9 to Science, 10–14 to
        // People and 15–19 to Ecosystems, so the table must have exactly twenty rows.
        ColorScheme[][] schemes = { IndustryColors, ScienceColors, PeopleColors, EcosystemsColors };
        int iSchemes = 0;
        for (int i = 0; i < codes.Length; i++)
        {
            var codeSet = codes[i].Split(" ");
            Debug.Log(i + " codes " + codeSet[1]);

            var scheme = new ColorScheme();
            scheme.PrimaryColor = GetClr(codeSet[0]);
            scheme.IllustrationTint = GetClr(codeSet[1]);
            scheme.BackgroundColor = GetClr(codeSet[2]);
            var c2 = GetClr(codeSet[3]);
            // The detail colors get alpha 0.3 and 0.2, replacing the opaque alpha that six-digit
            // codes parse to.
            c2.a = 0.3f;
            scheme.BackgroundDetail1 = c2;
            var c3 = GetClr(codeSet[4]);
            c3.a = 0.2f;
            scheme.BackgroundDetail2 = c3;
            schemes[iSchemes][count] = scheme;
            count++;
            // After the fifth scheme the column resets to 0 and the next sector's array starts.
            if (count > 4)
            {
                count = 0;
                iSchemes++;
            }
        }
    }

    private Color GetClr(string code)
    {
        code = code.Replace("\n", "");
        code = code.Replace("\r", "");
        // A code that fails to parse throws, stopping ParseSheet and leaving the new arrays partly
        // filled.
        if (ColorUtility.TryParseHtmlString("#" + code, out var c))
        {
            return c;
        }

        throw new System.Exception("color invalid:" + code);
    }
}
