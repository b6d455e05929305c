/*
 * Drives the level map's rooms from saved progress. Init gathers every Unit under this object,
 * inactive ones included. UpdateUnits then looks each unit up by unitId in the saved progress and
 * passes it the node's state, or the locked name when the unit has no node. The nested Settings
 * turns a star count into a reward range, finds badge sprite sets by name and formats unit locale
 * keys, which ReturnUnitName localizes through the injected Localization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Template.Helpers;
using UnityEngine;
using Zenject;

namespace Template.PelroNor
{
    /// <summary>
    /// The level map: holds its Unit rooms, shows each one locked, open or completed from the
    /// player's progress, and gives unit names, badges for a unit's stars and badge sprites.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        [Serializable]
        public class RewardRange
        {
            public string rewardName;
            public int minStars;
            public int maxStars;
        }

        [Serializable]
        public class Settings : BaseSettings
        {
            [Tooltip("The final room's category")]
            public int specialCategoryId;
            [Tooltip("Unit name locale key, {0} is the unitId")]
            public string unitLocaleKeyVar = "unit-{0}";
            public List<RewardRange> rewardRanges = new List<RewardRange>();
            public SpriteSetList badgeSprites = new SpriteSetList();

            /// <summary>The range holding the stars; above every range the highest one.</summary>
            public RewardRange ReturnRewardRange(int stars)
            {
                // When no range holds the stars, the range with the highest maxStars still below
                // them is taken, so with 0–2 and 5–7 a count of 3 gives 0–2 and 9 gives 5–7. Below
                // every range, say -1, the first listed range is returned, and an empty list gives
                // null.
                return rewardRanges.FirstOrDefault(range => stars >= range.minStars && stars <= range.maxStars)
                    ?? rewardRanges.OrderBy(range => range.maxStars).LastOrDefault(range => stars > range.maxStars)
                    ?? rewardRanges.FirstOrDefault();
            }

            public SpriteSet ReturnSpriteSet(string badgeName)
            {
                return badgeSprites.ReturnSpriteSet(badgeName);
            }

            public string ReturnUnitLocaleKey(Unit.Settings unitSettings)
            {
                return string.Format(unitLocaleKeyVar, unitSettings.unitId);
            }
        }

        public Settings settings = new Settings();
        public List<Unit> units = new List<Unit>();

        private Localization localization;

        [Inject]
        public void Construct(Settings settings, Localization localization)
        {
            this.settings = settings;
            this.localization = localization;
        }

        /// <summary>Collects the map's units.</summary>
        public void Init()
        {
            units = GetComponentsInChildren<Unit>(true).ToList();
        }

        public void UpdateUnits(UserSavedData userSavedData)
        {
            foreach (Unit unit in units)
            {
                NodeProgress nodeProgress = userSavedData.progressData.ReturnNodeById(unit.settings.unitId);
                unit.UpdateStatus(nodeProgress != null ? nodeProgress.nodeState : UnitStatus.locked.ToString());
            }
        }

        public string ReturnUnitName(int unitId)
        {
            return localization.Txt(string.Format(settings.unitLocaleKeyVar, unitId));
        }
    }
}
