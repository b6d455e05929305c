/*
 * Writes a current and a total value into two optional text fields and can show or hide its own
 * GameObject; every method is virtual, so subclasses can change how values appear.
 */
using TMPro;
using UnityEngine;

namespace Template.Helpers
{
    public class TextCounter : MonoBehaviour
    {
        #region Setup

        [Header("Setup")]public TextMeshProUGUI currentTxt;
        public TextMeshProUGUI totalTxt;

        #endregion

        public virtual void UpdateValues(string current, string total)
        {
            UpdateCurrentValue(current);
            // ReferenceEquals skips only fields never assigned; unlike Unity's == null, it counts
            // a destroyed text as present.
            if (!ReferenceEquals(totalTxt, null))
                Tools.UpdateText(totalTxt, total);
        }

        public virtual void UpdateCurrentValue(string current)
        {
            if (!ReferenceEquals(currentTxt, null))
                Tools.UpdateText(currentTxt, current);
        }
        public virtual void UpdateTotalValue(string total)
        {
            if (!ReferenceEquals(totalTxt, null))
                Tools.UpdateText(totalTxt, total);
        }

        public virtual void ShowPanel(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
