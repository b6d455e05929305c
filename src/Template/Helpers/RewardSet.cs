/*
 * Serializable reward record with a description, numeric amounts, a misc string and a list of
 * reward types. ToString builds a one-line summary that leaves out zero or empty values.
 */
using System.Collections.Generic;

namespace Template.Helpers
{
    /// <summary>
    ///     Reward descriptions with assorted rewards. 
    /// </summary>
    [System.Serializable]
    public class RewardSet
    {
        public string description;

        public int score;
        public int coins;
        public int gems;
        public int time;
        public string misc;

        /// <summary>
        /// Not included in ToString.
        /// </summary>
        public List<RewardType> rewardTypes = new List<RewardType>();

        public override string ToString()
        { 
            // Example: description "Win", score 10, coins 0, gems 0, time 0 and misc "x" gives
            // "Reward: Win, score: 10, misc: x".
            return "Reward: " + description +
                                (score      != 0        ?   ", score: "     + score                     : "") +
                                (coins      != 0        ?   ", coins: "     + coins                     : "") + 
                                (gems       != 0        ?   ", gems: "      + gems                      : "") +
                                (time       != 0        ?   ", time: "      + time                      : "") + 
                                (!Tools.IsNullOrEmpty(misc) ? ", misc: "      + misc                      : "");
        }
    } 
}
