/*
 * Holds game-wide settings and the state of the current play session, with settings supplied by
 * injection through Construct. ReturnRewardSet finds a reward set by description, giving null when
 * none matches, and ResetValues replaces the session with a fresh GameSession holding its default
 * flags.
 */
using UnityEngine;
using Zenject;
using Template.Helpers;
using System.Linq;
using System;
using System.Collections.Generic;


namespace Template.PelroNor
{

    public class GameManager
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool showIntro;
            public bool useLoginManager;
            public string defaultUserName;
            public Sprite defaultUserAvatar;
            public bool showMentorSelect;
            public bool useLevelSelection;
            public List<int> demoUnits = new List<int>();
            public bool demo;
            public List<RewardSet> rewardSets = new List<RewardSet>();

            public RewardSet ReturnRewardSet(string description)
            {
                return rewardSets.FirstOrDefault(set => set.description == description);
            }
        }

        public Report report;
        public bool isAnimating;

        public GameSession gameSession = new GameSession();
        public Settings settings;

        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
        }

        public void ResetValues()
        {
            // A new object, so code still holding the old session keeps its old flags.
            gameSession = new GameSession();
        }
    }
}
