/*
 * Holds one card effect as data (kind, resource bundle, card IDs, amount) and renders it as a
 * readable line, choosing by Type which fields to show.
 */
using System;
using System.Linq;

[Serializable]
public class CardSpecialEffect
{
    public EEffectType Type;
    public Resources TargetResource;
    public int[] TargetCardID;
    public int Amount;

    public override string ToString()
    {
        switch (Type)
        {
            case EEffectType.AddResource:
                return $"Add resources {TargetResource.ToString("R")}";
            case EEffectType.RemoveResource:
                return $"Remove resources {TargetResource.ToString("R")}";
            case EEffectType.GameOver:
                return $"GAME OVER";
            case EEffectType.RemoveCard:
                // Each ID gets a trailing separator, so IDs {3, 7} give "Remove card(s) 3, 7, ".
                // TargetCardID must be non-null in both card cases.
                return TargetCardID.Aggregate("Remove card(s) ", (current, i) => current + (i + ", "));
            case EEffectType.AddCard:
                return TargetCardID.Aggregate("Add card(s) ", (current, i) => current + (i + ", "));
            case EEffectType.AddEmissions:
                return $"Add emissions {Amount.ToString()}";
            default:
                return Type.ToString();
        }
    }
}
