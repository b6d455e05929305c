/*
 * Exposes back and final-results buttons and shows or hides its own GameObject through Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionPanel : MonoBehaviour
{
    public Button backButton;
    public Button finalResultsButton;

    public void Show(bool enable)
    {
        gameObject.SetActive(enable);
    }
}
