/*
 * Holds three integer resource amounts as a serializable value type, with access by EResource,
 * element-wise arithmetic and comparison operators, and text forms for display. Non-positive
 * amounts are left out of most text forms, and IncrementNonZero and Clamp0 reset non-positive
 * fields to zero.
 */
using System;
using UnityEngine;

[Serializable]
public struct Resources
{

    public int Production;
    public int People;
    public int Science;

    public int GetAmount(EResource r)
    {
        // Any EResource value other than the three matched here reads as 0.
        return r switch
        {
            EResource.Production => Production,
            EResource.People => People,
            EResource.Science => Science,
            _ => 0,
        };
    }

    public void AddAmounts(int production, int people, int science)
    {
        Production += production;
        People += people;
        Science += science;
    }

    public void AddAmount(EResource r, int amount)
    {
        // Unmatched EResource values fall through with no effect.
        switch (r)
        {
            case EResource.Production:
                Production += amount;
                break;
            case EResource.People:
                People += amount;
                break;
            case EResource.Science:
                Science += amount;
                break;
        }
    }

    public void IncrementNonZero()
    {
        // Positive amounts grow by one, while zero or negative ones become 0, so (3, 0, -2) turns
        // into (4, 0, 0).
        Production = Production > 0 ? Production + 1 : 0;
        People = People > 0 ? People + 1 : 0;
        Science = Science > 0 ? Science + 1 : 0;
    }

    public void Clamp0()
    {
        // With int.MaxValue as the upper bound, only negative fields change, so -5 becomes 0.
        Production = Mathf.Clamp(Production, 0, int.MaxValue);
        People = Mathf.Clamp(People, 0, int.MaxValue);
        Science = Mathf.Clamp(Science, 0, int.MaxValue);
    }

    /// <summary>
    /// True when at least two of the three amounts are positive.
    /// </summary>
    public bool HasMultipleTypes() => (Production > 0 && People > 0) || (People > 0 && Science > 0) || (Science > 0 && Production > 0);

        /// <summary>
        /// Sprite indices 0, 1 and 2 follow field order, and an all-non-positive value yields an
        /// empty string.
        /// </summary>
        public override string ToString() => "" + (Production > 0 ? Production + "<sprite=0>" : "") + (People > 0 ? People + "<sprite=1>" : "") + (Science > 0 ? Science + "<sprite=2>" : "");

        public string ToString(string format)
        {
            // The three color tags are always written, even when the amount inside is omitted.
            if (format == "R") // Includes rich text
                return "<color=#FF6969>" + (Production > 0 ? "I" + Production + " " : "") + "</color>" + "<color=#FFE3A2>" + (People > 0 ? "P" + People + " " : "") + "</color>" + "<color=#9EE4FF>" + (Science > 0 ? "S" + Science + " " : "") + "</color>";
            else if(format == "N")
                return "I" + Production + " " + "P" + People + " " + "S" + Science + " ";
            // Any format other than "R" or "N" gives the plain prefixed form, while "N" shows all
            // three fields, including zero and negative ones.
            return (Production > 0 ? "I" + Production + " " : "") + (People > 0 ? "P" + People + " " : "") + (Science > 0 ? "S" + Science + " " : "");
        }

    public static Resources operator +(Resources a, Resources b) => new Resources { Production = a.Production + b.Production, People = a.People + b.People, Science = a.Science + b.Science };

    public static Resources operator -(Resources a, Resources b) => new Resources { Production = a.Production - b.Production, People = a.People - b.People, Science = a.Science - b.Science };

    public static bool operator ==(Resources a, Resources b) => a.Production == b.Production && a.People == b.People && a.Science == b.Science;

    public static bool operator !=(Resources a, Resources b) => a.Production != b.Production || a.People != b.People || a.Science != b.Science;

    /// <summary>
    /// Each field must satisfy the test, so for (1,2,0) and (0,3,0) both a &lt; b and a &gt;= b are
    /// false.
    /// </summary>
    public static bool operator >(Resources a, Resources b) => a.Production > b.Production && a.People > b.People && a.Science > b.Science;

    public static bool operator <(Resources a, Resources b) => a.Production < b.Production && a.People < b.People && a.Science < b.Science;

    public static bool operator >=(Resources a, Resources b) => a.Production >= b.Production && a.People >= b.People && a.Science >= b.Science;

    public static bool operator <=(Resources a, Resources b) => a.Production <= b.Production && a.People <= b.People && a.Science <= b.Science;

    public bool Equals(Resources other) => Production == other.Production && People == other.People && Science == other.Science;

    public override bool Equals(object obj)
    {
        if (obj is Resources other)
            return Equals(other);
        return false;
    }

    public override int GetHashCode() => HashCode.Combine(Production, People, Science);

    /// <summary>
    /// Negative amounts make this false, because only exact zeros count as empty.
    /// </summary>
    public bool Empty() => People == 0 && Production == 0 && Science == 0;
}
