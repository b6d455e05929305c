/*
 * Builds an end-of-game results screen from saved progress: each unit's lesson stars plus an
 * optional badge reward become one result row, and their sum becomes the final score.
 * UpdateResults has to run before ShowBoss or ShowPanel, because it fills userFinalScore and
 * gameResult, which those methods read. The pass or fail decision needs both the total score and
 * the final task score to meet their thresholds. When the score or result differs from the stored
 * one, it is saved through the login manager and the player GUI is refreshed. ShowBoss plays a
 * result-specific dialogue, and its completion callback then shows or hides the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Template.PelroNor
{
    public class FinalResultPanel : MonoBehaviour
    {
        public TMPro.TextMeshProUGUI pointsTxt;
        public Transform restultItemParent;
        public ScrollRect scrollRect;
        public ClearChildren clearChildren;
        public Image userAvatar;
        public Image resultImage;

        public UnityEvent onClosed;
        public UnityEvent onReset;

        [HideInInspector] public int userFinalScore;
        [HideInInspector] public GameResult gameResult;
        private List<FinalResultItem> resultItems = new List<FinalResultItem>();
        /// <summary>
        /// Construct replaces this default with the injected instance.
        /// </summary>
        public Settings settings = new Settings();
        Localization localization;
        PlayManager playManager;
        CommManager commManager;
        LevelManager levelManager;
        AvatarManager avatarManager;
        LoginManager loginManager;
        DialogueUI dialogueUI;
        PlayerGUI playerGUI;
        FinalResultItem.Factory resultItemFactory;

        [Inject]
        public void Construct(Settings settings, Localization localization, PlayManager playManager, CommManager commManager, LevelManager levelManager, AvatarManager avatarManager, LoginManager loginManager, DialogueUI dialogueUI, PlayerGUI playerGUI, FinalResultItem.Factory resultItemFactory)
        {
            this.settings = settings;
            this.localization = localization;
            this.playManager = playManager;
            this.commManager = commManager;
            this.levelManager = levelManager;
            this.avatarManager = avatarManager;
            this.loginManager = loginManager;
            this.dialogueUI = dialogueUI;
            this.playerGUI = playerGUI;
            this.resultItemFactory = resultItemFactory;
        }

        /// <summary>
        /// Returns true only when the stored score or result differed and both were saved. The save
        /// flag passed is true only when offline mode and local saving are both enabled. The GUI
        /// score is refreshed on both paths.
        /// </summary>
        public bool UpdateResults(UserSavedData userSavedData)
        {
            // Clearing first stops rows from an earlier call from piling up in the list.
            ClearUnitResults();
            CalculateAndShowUnitResults(userSavedData.progressData.nodes);
            // This must follow the calculation, because CheckIfPass reads the freshly summed
            // userFinalScore.
            gameResult = CheckIfPass();

            if (loginManager.activeUserData.userCustomData.finalScore != userFinalScore || loginManager.activeUserData.userCustomData.gameResult != gameResult.ToString())
            {
                loginManager.UpdateFinalScore(userFinalScore, commManager.settings.offlineMode && commManager.settings.localSaveData);
                loginManager.UpdateGameResult(gameResult.ToString(), commManager.settings.offlineMode && commManager.settings.localSaveData);
                playerGUI.UpdateScore(loginManager.ReturnScoreTxt());
                return true;
            }

            playerGUI.UpdateScore(loginManager.ReturnScoreTxt());
            return false;
        }

        public void ShowBoss(bool showPanel)
        {
            // The dialogue key is the base name, a dash and the result. For example, a base of
            // "end" with a pass gives "end-pass".
            dialogueUI.CreateDialogue(settings.baseBossFinalDialogue + "-" + gameResult.ToString(), new NextAction(DialogueFeedbackCompleted, showPanel), false, true, true, true);
        }

        public void ShowPanel()
        {
            scrollRect.ScrollToTop();
            UpdateUserAvatarImage(avatarManager.ReturnCurrentAvatarSprite());
            UpdateTitleTxt(userFinalScore);
            // This reads the result string stored on the user data rather than the gameResult
            // field.
            UpdateResultImage(loginManager.activeUserData.userCustomData.gameResult);
            Show(true);
        }

        public void DialogueFeedbackCompleted(bool showPanel)
        {
            Show(showPanel);
        }

        public void ClearUnitResults()
        {
            clearChildren.Clear();
            resultItems.Clear();
        }

        public void UpdateUserAvatarImage(Sprite sprite)
        {
            Tools.UpdateSprite(userAvatar, sprite);
        }

        public void UpdateResultImage(string result)
        {
            Tools.UpdateSprite(resultImage, settings.spriteSetList.ReturnSpriteSet(result).sprite);
        }

        /// <summary>
        /// Resets userFinalScore and adds each unit's total in turn. For example, lessons with 3, 2
        /// and 1 stars plus a badge reward of 5 add 11. Each star value is cast to int before
        /// summing.
        /// </summary>
        public void CalculateAndShowUnitResults(List<NodeProgress> units)
        {
            string resultItemTxt;
            string resultBadgeTxt;
            Sprite resultItemSprite;
            userFinalScore = 0;
            int unitEarnedStarPoints;
            int unitEarnedBadgePoints;

            foreach(NodeProgress unit in units)
            {
                unitEarnedStarPoints = 0;
                unitEarnedBadgePoints = 0;

                foreach (LessonProgress lesson in unit.lessons)
                { 
                    unitEarnedStarPoints += (int)lesson.stars;
                }

                // Units without a bonus type keep zero badge points.
                if (!Tools.IsNullOrEmpty(unit.bonusType))
                {
                    unitEarnedBadgePoints = ReturnBadgeValue(unit);
                }

                resultItemTxt = PrepareResultItemTxt(unit.nodeId, unitEarnedStarPoints);
                // With badgeGivePoints off, the badge text is null, yet badge points are still
                // added to the score below.
                resultBadgeTxt = settings.badgeGivePoints ? PrepareResultItemBadgeTxt(unit.bonusType, unitEarnedBadgePoints) : null;
                resultItemSprite = PrepareResultItemBadgeSprite(unit.bonusType);
                CreateResultItem(resultItemTxt, resultBadgeTxt, resultItemSprite);

                userFinalScore += unitEarnedStarPoints + unitEarnedBadgePoints;
            }

            // Forces the layout of the newly created rows to be computed now, not at the end of
            // the frame.
            Canvas.ForceUpdateCanvases();
        }

        public void CreateResultItem(string resultText, string badgeBonusText, Sprite sprite)
        {
            FinalResultItem resultItem = resultItemFactory.Create();
            resultItem.transform.PositionToParent(restultItemParent, 1f);
            resultItem.UpdateContent(resultText, badgeBonusText, sprite);
            // The list tracks spawned rows and is emptied together with the parent's children in
            // ClearUnitResults.
            resultItems.Add(resultItem);
        }

        public GameResult CheckIfPass()
        {
            // Both conditions are required. With thresholds of 40 total and 7 on the final task, a
            // score of 45 with a final task score of 6 still fails.
            return userFinalScore >= settings.totalMinPassPoints && loginManager.ReturnFinalTaskScore() >= settings.finalTestMinPassPoints ? GameResult.pass : GameResult.fail;
        }

        string PrepareResultItemTxt(int unitId, int unitFinalScore)
        {
            return string.Format(settings.resultItemVar, levelManager.ReturnUnitName(unitId), unitFinalScore);
        }

        string PrepareResultItemBadgeTxt(string badge, int badgePoints)
        {
            // A unit with a badge worth 5 points shows "+5", and a unit without a badge shows no
            // text.
            return Tools.IsNullOrEmpty(badge) ? null : ("+" + badgePoints.ToString());
        }

        Sprite PrepareResultItemBadgeSprite(string badge)
        {
            // Units without a badge show the pass or fail sprite, chosen only by the final task
            // score. Units with a badge use the level manager's sprite set for that badge name.
            return Tools.IsNullOrEmpty(badge) ? settings.spriteSetList.ReturnSpriteSet(loginManager.ReturnFinalTaskScore() >= settings.finalTestMinPassPoints ? "pass" : "fail").sprite : levelManager.settings.ReturnSpriteSet(badge).sprite;
        }

        public void UpdateTitleTxt(int earnedPoints)
        {
            // The localized format receives the earned points as {0} and the configured maximum as
            // {1}.
            Tools.UpdateText(pointsTxt, string.Format(localization.Txt(settings.pointsEarnedVarLocale), earnedPoints, settings.totalMaxPoints));
        }

        public void BackButtonClicked()
        {
            if (onClosed != null)
                onClosed.Invoke();

            Show(false);
        }

        /// <summary>
        /// Behaves the same as BackButtonClicked: it notifies listeners first, then hides the
        /// panel.
        /// </summary>
        public void CloseButtonClicked()
        {
            if (onClosed != null)
                onClosed.Invoke();

            Show(false);
        }

        /// <summary>
        /// Only raises the event. The panel stays visible.
        /// </summary>
        public void ResetButtonClicked()
        {
            if (onReset != null)
                onReset.Invoke();
        }

        public void Show(bool enabled)
        {
            gameObject.SetActive(enabled);
        }

        int ReturnBadgeValue(NodeProgress unit)
        {
            // The lookup matches on both the badge name and the unit's level. When no entry
            // matches, the result is null, which counts as 0 points.
            BadgeRewardSet badgeRewardSet = settings.ReturnBadgeRewardSet(unit.bonusType, unit.Level());
            return badgeRewardSet == null ? 0 : badgeRewardSet.value;
        }

        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public GameObject resultItemPrefab;
            public string pointsEarnedVarLocale;
            public string resultItemVar;
            public int totalMaxPoints;
            public int totalMinPassPoints;
            public int finalTestMinPassPoints;
            public string baseBossFinalDialogue;
            public bool badgeGivePoints;
            public List<BadgeRewardSet> badgeRewardSets = new List<BadgeRewardSet>();
            public SpriteSetList spriteSetList = new SpriteSetList();

            public BadgeRewardSet ReturnBadgeRewardSet(string name, int level)
            {
                // If several entries share a name and level, the first one in the list wins.
                return badgeRewardSets.FirstOrDefault(item => item.name == name && item.level == level);
            }
        }

        [Serializable]
        public class BadgeRewardSet
        {
            public string name;
            public int level;
            public int value;
        }
    }
}
