/*
 * Shows one page of avatar choices and tracks which avatar id the player picks. Items are built
 * through an injected factory, parented under itemParent and handed the panel's ToggleGroup.
 * InitAvatarList must run before paging, because it stores the id-sorted settings that
 * CreatePageItems slices and it computes totalPages. The Prev and Next handlers move
 * activePageIndex and rebuild the page, clearing the old children first. A click on an item
 * records its id and enables OK, and OK and Cancel raise their events and may hide the panel, as
 * Settings decides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    /// <summary>
    /// Paged avatar picker. InitAvatarList keeps the full sorted source list, and paging rebuilds
    /// avatarItems, the items of the current page, from it.
    /// </summary>
    public class AvatarPanel : MonoBehaviour
    {
        #region Setup

        public Transform itemParent;
        public ToggleGroup group;
        public ClearChildren clearChildren;

        #endregion

        #region UI

        [SerializeField] private Button OKButton;

        #endregion

        #region Events

        public UnityEvent onOKButtonClicked;
        public UnityEvent onCancelButtonClicked;
        public UnityEvent clickSFX;

        #endregion

        #region Runtime

        /// <summary>
        /// Holds the clicked avatar's id, not a list index; -1 means nothing is picked yet.
        /// </summary>
        [HideInInspector] public int selectedAvatar = -1;
        [Header("Page Layout")]public TextMeshProUGUI pageTxt;
        /// <summary>
        /// Zero-based; the label shows it plus one.
        /// </summary>
        public int activePageIndex;
        public int totalPages;

        public List<AvatarItem> avatarItems = new List<AvatarItem>();
        public Settings settings = new Settings();
        /// <summary>
        /// Settings of every avatar in id order; each page is cut from this list, while avatarItems
        /// holds only the items currently shown.
        /// </summary>
        private List<AvatarItem.Settings> sortedAvatars = new List<AvatarItem.Settings>();

        #endregion

         private AvatarItem.Factory avatarItemFactory;

        /// <summary>
        /// Zenject calls this on injection, and the bound Settings replace whatever the inspector
        /// set.
        /// </summary>
        [Inject]
        public void Construct(Settings settings, AvatarItem.Factory avatarItemFactory)
        {
            this.settings = settings;
            this.avatarItemFactory = avatarItemFactory;

        }


        public void Show(bool enable)
        {
            if (settings.debugOn)
                Debug.Log("Show AvatarPanel: " + enable);
            // Disabled on every show or hide, so OK needs a fresh avatar click each time the panel
            // opens.
            OKButton.interactable = false;
            gameObject.SetActive(enable);
        }

        public void CreateAvatars(List<AvatarItem.Settings> avatars, bool clear = true)
        {
            if (clear)
                ClearPanel();

            selectedAvatar = -1; // avatar has not been selected

            foreach (var avatar in avatars)
            {
                CreateAvatarItem(avatar);
            }
        }

        public void CreateAvatarItem(AvatarItem.Settings avatar)
        {
            var item = avatarItemFactory.Create();
            // Passing false keeps the item's local layout values instead of preserving its world
            // position under the new parent.
            item.transform.SetParent(itemParent, false);
            item.UpdateAvatarItem(avatar.id, avatar.sprite);
            item.UpdateToggleGroup(group);
            avatarItems.Add(item);
        }

        public void InitAvatarList(List<AvatarItem> avatarList, int selectedAvatarId = -1)
        {
            // Sorting by id keeps pages stable whatever order the caller passes; ids 5, 2, 9
            // become 2, 5, 9.
            avatarItems = avatarList.OrderBy(item => item.settings.id).ToList();
            sortedAvatars = avatarItems.Select(item => item.settings).ToList();

            // The default -1 leaves any earlier selection in place.
            if (selectedAvatarId != -1)
                selectedAvatar = selectedAvatarId;

            // Calculate the total number of pages
            if (settings.itemsPerPage != 0)
                totalPages = avatarList.Count / settings.itemsPerPage + (avatarList.Count % settings.itemsPerPage > 0 ? 1 : 0);

            // The label is one-based, as in CreatePageItems.
            UpdatePageText(activePageIndex + 1);
        }

        private void UpdatePageText(int activePage)
        {
            // The label is the one-based page, the separator, then the total; page 2 of 3 with
            // separator "/" reads "2/3".
            Tools.UpdateText(pageTxt, activePage + settings.pageTextSeparator + totalPages);
        }

        public void CreatePageItems(int pageIndex)
        {
            // totalPages is the rounded-up quotient from InitAvatarList: 10 avatars at 4 per page
            // gives 2 + 1 = 3 pages, indexes 0 to 2, so index 3 or more is logged and ignored.
            // With itemsPerPage at 0, totalPages keeps whatever value it had.
            if (pageIndex > totalPages - 1)
            {
                Debug.LogWarning("Invalid avatar panel page index: " + pageIndex);
                return;
            }

            // Clear existing panel
            ClearPanel();
            // Direct callers and the Prev/Next handlers both end with activePageIndex on the page
            // actually shown.
            activePageIndex = pageIndex;
            UpdatePageText(activePageIndex + 1);

            
            // Determine the range of items for the current page
            int startIndex = pageIndex * settings.itemsPerPage;
            // The last page may be short: for 10 avatars at 4 per page, page 2 starts at 8 and
            // takes min(4, 2) = 2 items.
            int itemsCount = Mathf.Min(settings.itemsPerPage, sortedAvatars.Count - startIndex);
            

            // Create avatar items for the current page
            for (int i = 0; i < itemsCount; i++)
            {
                CreateAvatarItem(sortedAvatars[startIndex + i]);
            }
        }

        public void PrevPageButtonClicked()
        {
            //found larger than page index 0
            if (activePageIndex > 0)
            {
                // The pre-decrement moves the index before the rebuild, and CreatePageItems then
                // sets it again to the same value.
                var prevPageIndex = --activePageIndex;
                CreatePageItems(prevPageIndex);
            }
            else if (settings.debugOn)
                Debug.Log("Active Page index: " + activePageIndex + ", no previous page");
        }

        public void NextPageButtonClicked()
        {
            //found lower than total page index
            if (activePageIndex + 1 < totalPages)
            {
                // Reached only below totalPages - 1, so with 3 pages index 2 is the last one
                // shown.
                var nextPageIndex = ++activePageIndex;
                CreatePageItems(nextPageIndex);
            }
            else if (settings.debugOn)
                Debug.Log("Active Page index: " + activePageIndex + ", no next page");
        }

        public void ClearPanel()
        {
            // Removes the shown children through clearChildren and empties avatarItems;
            // sortedAvatars is kept so paging can rebuild from it.
            clearChildren.Clear();
            avatarItems.Clear();
        }

        #region Events

        public void AvatarClicked(AvatarItem clickedItem)
        {
            if (settings.debugOn)
                Debug.Log("AvatarItem clicked: " + clickedItem.settings.id);

            // The sound plays only when a selection already exists, so the first pick after
            // CreateAvatars reset the id to -1 is silent.
            if (selectedAvatar != -1)
                clickSFX?.Invoke();
            selectedAvatar = clickedItem.settings.id;
            OKButton.interactable = true;
        }

        public void OkButtonClicked()
        {
            onOKButtonClicked?.Invoke();
            // After listeners run, okClosePanel decides whether the panel hides; hiding goes
            // through Show, which disables OK again.
            if (settings.okClosePanel)
                Show(false);
        }

        public void CancelButtonClicked()
        {
            onCancelButtonClicked?.Invoke();
            if (settings.cancelClosePanel)
                Show(false);
        }


        #endregion


        #region Settings Member that can be overridden uin inspector by other classes

        [Serializable]
        public class Settings : BaseSettings
        {
            public bool okClosePanel;
            public bool cancelClosePanel;
            public GameObject avatarItemPrefab;
            /// <summary>
            /// Zero leaves totalPages untouched in InitAvatarList.
            /// </summary>
            public int itemsPerPage;
            /// <summary>
            /// Placed between the page number and the total in pageTxt.
            /// </summary>
            public string pageTextSeparator;
        }

        #endregion
    }
}
