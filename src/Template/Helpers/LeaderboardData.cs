/*
 * Leaderboard shapes: a root wrapper holding a list of users, each with a username, a final score
 * and an avatar id. The list starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Template.Helpers
{
	public class RootLeaderboardData
	{
		public LeaderboardData leaderboardData = new LeaderboardData();
	}

	[System.Serializable]
	public class LeaderboardData
	{
		public List<UserLeadData> users = new List<UserLeadData>();
	}
	
	[System.Serializable]
	public class UserLeadData
	{
		public string username;
		public int finalScore;
		public int avatarId;
	}
}
