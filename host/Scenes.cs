using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scenes the code loads by name, and the assets they share: the card tables and settings of
/// data read into the ScriptableObjects through the project's own import methods.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Null until LoadData runs; Sector and Resource read CardData without a check.
    /// </summary>
    public static CardDataManagerSO CardData;
    public static InitSO InitData;
    public static ColorSchemes Colors;
    public static EventIcons Icons;

    /// <summary>
    /// IncludeFields is needed because the assets keep their data in public fields; enums are read
    /// by name.
    /// </summary>
    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
    {
        IncludeFields = true,
        Converters = { new JsonStringEnumConverter(), new ColorConverter(), new CardConverter() },
    };

    public static void RegisterAll()
    {
        SceneManager.RegisterScene("MainMenu", MenuScene.Build);
        SceneManager.RegisterScene("Cards", CardsScene.Build);
        SceneManager.RegisterScene("Encyclopedia", EncyclopediaScene.Build);
        SceneManager.RegisterScene("Help", HelpScene.Build);
        PreviewScene.Register();
        // The Steam bridge lives on its own object, as a store build's first scene holds it.
        SceneManager.RegisterScene("Steam", () => SceneKit.Add<SteamManager>("SteamManager"));
    }

    public static void LoadData()
    {
        // The data folder is found next to the executable, not in the working directory.
        string folder = Path.Combine(AppContext.BaseDirectory, "data");

        CardData = ScriptableObject.CreateInstance<CardDataManagerSO>();
        // Sprite fields get blank sprites, as only JSON is read.
        CardData.incubatorSprite = SceneKit.Blank();
        CardData.zoneIncreaseSprite = SceneKit.Blank();

        List<UpgradeCardSO> cards = new List<UpgradeCardSO>();
        foreach (CardResponseData row in Read<CardResponseData[]>(Path.Combine(folder, "cards.json")))
        {
            UpgradeCardSO card = ScriptableObject.CreateInstance<UpgradeCardSO>();
            card.LoadFromResponseData(row);
            cards.Add(card);
        }
        // Cards must be in place before settings.json is read, because CardConverter looks card
        // ids up here.
        CardData.Cards = cards.ToArray();

        List<EventCardSO> events = new List<EventCardSO>();
        foreach (EventResponseData row in Read<EventResponseData[]>(Path.Combine(folder, "events.json")))
        {
            EventCardSO card = ScriptableObject.CreateInstance<EventCardSO>();
            card.LoadFromResponseData(row);
            card.Sprite = SceneKit.Blank();
            events.Add(card);
        }
        CardData.Events = events.ToArray();

        JsonElement settings = Read<JsonElement>(Path.Combine(folder, "settings.json"));

        InitData = ScriptableObject.CreateInstance<InitSO>();
        // Fill sets only the fields the JSON names; the rest keep their defaults.
        Fill(InitData, settings.GetProperty("InitSO"));

        List<SectorCardSO> sectors = new List<SectorCardSO>();
        foreach (JsonElement json in settings.GetProperty("SectorCardSO").EnumerateArray())
        {
            SectorCardSO sector = ScriptableObject.CreateInstance<SectorCardSO>();
            // Sprites and CardData are set before Fill so the JSON can override them, and
            // GetNewCards runs after Fill so it sees both.
            sector.CardData = CardData;
            sector.Background1 = SceneKit.Blank();
            sector.Background2 = SceneKit.Blank();
            sector.DefaultCardIllustration = SceneKit.Blank();
            Fill(sector, json);
            sector.GetNewCards();
            sectors.Add(sector);
        }
        CardData.Sectors = sectors.ToArray();

        List<ResourceCardSO> resources = new List<ResourceCardSO>();
        foreach (JsonElement json in settings.GetProperty("ResourceCardSO").EnumerateArray())
        {
            ResourceCardSO resource = ScriptableObject.CreateInstance<ResourceCardSO>();
            Fill(resource, json);
            resources.Add(resource);
        }
        CardData.Resources = resources.ToArray();

        Colors = ScriptableObject.CreateInstance<ColorSchemes>();
        // ParseSheet runs first, so the JSON settings override whatever it sets.
        Colors.ParseSheet();
        Fill(Colors, settings.GetProperty("ColorSchemes"));

        Icons = ScriptableObject.CreateInstance<EventIcons>();
        // Every public BinaryEffectIcon field gets blank sprites; a field the JSON names is
        // replaced whole, not merged.
        foreach (System.Reflection.FieldInfo field in typeof(EventIcons).GetFields())
        {
            if (field.FieldType == typeof(EventIcons.BinaryEffectIcon))
            {
                field.SetValue(Icons, new EventIcons.BinaryEffectIcon { Plus = SceneKit.Blank(), Minus = SceneKit.Blank(), PlusRed = SceneKit.Blank() });
            }
        }
        Icons.EventCard = new EventIcons.EventEffectIcon { PlusRed = SceneKit.Blank(), PlusRedEvent = SceneKit.Blank(), PlusRedGameOver = SceneKit.Blank() };
        Icons.GameOver = SceneKit.Blank();
        Fill(Icons, settings.GetProperty("EventIcons"));
    }

    public static SectorCardSO Sector(ESectorType type)
    {
        // Gives null when no sector has the type, and the first match when several do.
        return Array.Find(CardData.Sectors, sector => sector.Type == type);
    }

    public static ResourceCardSO Resource(EResource type)
    {
        return Array.Find(CardData.Resources, resource => resource.Type == type);
    }

    private static T Read<T>(string path)
    {
        // Throws if the file is missing or does not fit T.
        return JsonSerializer.Deserialize<T>(File.ReadAllText(path), _options);
    }

    /// <summary>
    /// Each JSON property sets the field of the same name, the way Unity fills serialized fields.
    /// </summary>
    private static void Fill(object target, JsonElement json)
    {
        // Each property name must match a public field exactly, case included; any other name
        // throws when the null field is used.
        foreach (JsonProperty property in json.EnumerateObject())
        {
            System.Reflection.FieldInfo field = target.GetType().GetField(property.Name);
            field.SetValue(target, property.Value.Deserialize(field.FieldType, _options));
        }
    }

    /// <summary>
    /// Colours are written as HTML colour strings, e.g. "#FF6969".
    /// </summary>
    private class ColorConverter : JsonConverter<Color>
    {
        public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // A failed parse is not reported; the colour the call leaves is returned.
            ColorUtility.TryParseHtmlString(reader.GetString(), out Color color);
            return color;
        }

        public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A card is named by its id, e.g. a sector's StartingCard.
    /// </summary>
    private class CardConverter : JsonConverter<UpgradeCardSO>
    {
        public override UpgradeCardSO Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Expects a JSON number and resolves it through the cards already loaded.
            return CardData.GetCardData(reader.GetInt32());
        }

        public override void Write(Utf8JsonWriter writer, UpgradeCardSO value, JsonSerializerOptions options)
        {
            throw new NotSupportedException();
        }
    }
}
