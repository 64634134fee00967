/*
 * Pairs a language code with the attached Button component.
 */
using UnityEngine;
using UnityEngine.UI;

public class LangButton : MonoBehaviour
{
    public string LangCode;
    public Button Button => GetComponent<Button>();
}
