using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;
using Template.Helpers;

/// <summary>
/// Installs a Zenject factory that makes UISelectorItem components from a prefab given in the
/// injected Settings. Construct must run before InstallBindings, which reads the settings.
/// </summary>
public class UISelectorInstaller : MonoInstaller<UISelectorInstaller> {

    [Serializable]
    public class Settings {
        public GameObject UISelectorItemPrefab;
        public string selectedSet;

        public List<ItemSet> itemSets = new List<ItemSet>();

        /// <summary>
        /// Returns the first set whose description matches selectedSet, or null when none does.
        /// </summary>
        public ItemSet ReturnSelectedSet() {
            return itemSets.FirstOrDefault(itemSet => itemSet.setDescription == selectedSet);
        }
    }

    [Serializable]
    public class ItemSet {
        public string setDescription;
        public List<string> itemDescriptions = new List<string>();
    }

    private Settings settings;

    [Inject]
    public void Construct(Settings settings) {
        this.settings = settings;
    }

    public override void InstallBindings() {
        InstallFactories();
    }

    private void InstallFactories() {
        // Each Create call instantiates a new copy of the prefab and returns its UISelectorItem
        // component.
        Container.BindFactory<UISelectorItem, UISelectorItem.Factory>()
            .FromComponentInNewPrefab(settings.UISelectorItemPrefab);
    }
}
