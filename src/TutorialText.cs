/*
 * A clickable tutorial text: Activate applies the localization term and shows the text, and a
 * mouse release on it raises OnClick, which TutorialManager's routine waits on.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialText : MonoBehaviour
{
    [HideInInspector] public UnityEvent OnClick;
    [TermsPopup("")] public string Term;

    public Localize Localize;

    public void Activate()
    {
        // Localize is looked up on this object or its children the first time, when the field
        // isn't assigned.
        if (Localize == null)
        {
            Localize = GetComponentInChildren<Localize>();
        }

        Localize.Term = Term;

        gameObject.SetActive(true);
    }

    public void OnMouseUp()
    {
        OnClick.Invoke();
    }

    [ContextMenu("add loca")]
    public void AddLoca()
    {
        // Editor helper that uses the Localize on the child TextMeshPro, adding one if missing,
        // and copies Term into it.
        Localize = GetComponentInChildren<TextMeshPro>().gameObject.GetComponent<Localize>();
        if (Localize == null)
        {
            Localize = GetComponentInChildren<TextMeshPro>().gameObject.AddComponent<Localize>();
        }

        Localize.Term = Term;
    }
}
