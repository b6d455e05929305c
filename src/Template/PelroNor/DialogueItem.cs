/*
 * Shows a single dialogue line. The text is set through Tools.UpdateText, which does nothing if no
 * text field is assigned. The Factory creates instances for DialogueUI.
 */
using Template.Helpers;
using TMPro;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>One shown line of a dialogue.</summary>
    public class DialogueItem : MonoBehaviour
    {
        public TextMeshProUGUI lineTxt;

        public void UpdateTxt(string txt)
        {
            Tools.UpdateText(lineTxt, txt);
        }

        public class Factory : PlaceholderFactory<DialogueItem>
        {
        }
    }
}
