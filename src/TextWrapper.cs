/*
 * Sets the same string on every legacy UI Text and TextMeshPro label it holds, so callers can
 * update text without knowing which text component is used.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class TextWrapper : MonoBehaviour {
    [SerializeField]
    public Text[] uiTexts;

    public TextMeshProUGUI[] tmTexts;
    private string _text;
    [SerializeField]
    private bool autoFind = true;

    public void Awake() {
        // With autoFind, the arrays are replaced at Awake by the matching components on this
        // object and its active children, discarding inspector assignments.
        if (autoFind) {
            uiTexts = GetComponentsInChildren<Text>();
            tmTexts = GetComponentsInChildren<TextMeshProUGUI>();
        }
    }

    public string text {
        get {
            // Returns the last value set through this property, which is null before any set, not
            // what the labels currently show.
            return this._text;
        }
        set {
            this._text = value;
            if (tmTexts != null) {
                foreach (var txt in tmTexts) {
                    txt.text = _text;
                }
            }

            if (uiTexts != null) {
                foreach (var txt in uiTexts) {
                    txt.text = _text;
                }
            }
        }
    }

}
