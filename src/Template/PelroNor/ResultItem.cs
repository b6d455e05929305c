using Template.Helpers;
using TMPro;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>One line of a task's result: a label and its value.</summary>
    public class ResultItem : MonoBehaviour
    {
        public TextMeshProUGUI labelTxt;
        public TextMeshProUGUI valueTxt;

        public void UpdateContent(string label, string value)
        {
            Tools.UpdateText(labelTxt, label);
            Tools.UpdateText(valueTxt, value);
        }

        public class Factory : PlaceholderFactory<ResultItem>
        {
        }
    }
}
