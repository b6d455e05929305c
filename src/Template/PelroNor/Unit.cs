using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>
    /// A room on the level map. It is clickable unless locked, and a click raises the player event
    /// "UnitClicked" with the unit.
    /// </summary>
    public class Unit : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public int unitId;
            public int categoryId;
            public int level;
        }

        public Settings settings = new Settings();
        public Button button;
        public TextMeshProUGUI statusTxt;

        private SceneStateManager sceneStateManager;

        [Inject]
        public void Construct(SceneStateManager sceneStateManager)
        {
            this.sceneStateManager = sceneStateManager;
        }

        public void UpdateStatus(string nodeState)
        {
            button.interactable = nodeState != UnitStatus.locked.ToString();
            if (statusTxt != null)
                statusTxt.text = nodeState;
        }

        public void UnitClicked()
        {
            if (button.interactable)
                sceneStateManager.PlayerEvent("UnitClicked", this);
        }
    }
}
