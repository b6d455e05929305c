/*
 * Shows score, coins, gems, tickets and lives as text on configured score sets, found by reward
 * type or description. When particles are on, it can also spawn a particle prefab on the matching
 * icon. Settings arrive by injection and hold the particle sets; every lookup returns the first
 * match or null. Enabling the object resets the display to zeros plus the starting lives, with
 * particles suppressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
	public class PlayerGUI : MonoBehaviour
	{
		[Serializable]
		public class ScoreSet
		{
			public string description;
			public TextMeshProUGUI textMesh;
			public Image icon;
			public Image panel;

			public RewardType rewardType;
		}

		[Serializable]
		public class ParticleSet
		{
			public string description;
			public bool enable;
			public GameObject particlePrefab;

			public RewardType rewardType;
		}
		
		[Serializable]
		public class Settings
		{
			public bool debugOn;
			public bool useParticles;

			/// <summary>
			/// Both overloads return the first set whose key matches, or null when none does.
			/// </summary>
			public ParticleSet ReturnParticleSet(string description)
			{
				return particleSets.FirstOrDefault(set => set.description == description);
			}
			public ParticleSet ReturnParticleSet(RewardType rewardType)
			{
				return particleSets.FirstOrDefault(set => set.rewardType == rewardType);
			}
			
			public List<ParticleSet> particleSets = new List<ParticleSet>();
		}

		public List<ScoreSet> scoreSets = new List<ScoreSet>();

		public Image backPanel;

		public Settings settings = new Settings();

		/// <summary>
		/// These are the lives shown on each reset. Init changes the value for later resets but
		/// does not refresh the text.
		/// </summary>
		private int startingLives = 2;

		[Inject]
		public void Construct(Settings settings)
		{
			this.settings = settings;
		}

		public void Activate(bool enable)
		{
			gameObject.SetActive(enable);
		}

		private void OnEnable()
		{
			ClearScores();
		}

		public void Init(int startingLives)
		{
			this.startingLives = startingLives;
		}

		public void ClearScores()
		{
			// Particles are switched off during the reset so that zeroing the values spawns no
			// effects; the previous setting is then restored.
			var usingParticlesPrev = settings.useParticles;
			settings.useParticles = false;

			UpdateScoresValues(0, 0, 0);
			UpdateScoreSetValue(RewardType.life, startingLives);

			settings.useParticles = usingParticlesPrev;
		}

		public void UpdateScoresValues(int score, int coins, int gems)
		{
			UpdateScoreSetValue(RewardType.score, score);
			UpdateScoreSetValue(RewardType.coins, coins);
			UpdateScoreSetValue(RewardType.gems, gems);
		}

		public void UpdateRewardSet(RewardSet rewardSet)
		{
			UpdateScoreSetValue(RewardType.score, rewardSet.score);
			UpdateScoreSetValue(RewardType.coins, rewardSet.coins);
			UpdateScoreSetValue(RewardType.gems, rewardSet.gems);
		}

		public void UpdateLivesTxt(int value)
		{
			UpdateScoreSetValue(RewardType.life, value);

			if (settings.useParticles)
			{
				var particleSet = settings.ReturnParticleSet(RewardType.life);
				if (particleSet != null && particleSet.enable)
					SpawnParticleEffect(RewardType.life);
			}
		}

		public void UpdateCollectible(CollectibleType collectibleType, int value)
		{
			// Gem maps to gems, Coin to coins, and every other collectible type to tickets.
			var rewardType = collectibleType == CollectibleType.Gem ? RewardType.gems :
				(collectibleType == CollectibleType.Coin ? RewardType.coins : RewardType.tickets);

			UpdateScoreSetValue(rewardType, value);
		}


		/// <summary>
		/// If no score set matches, nothing changes. A particle spawns only when useParticles is on
		/// and an enabled particle set exists for the type.
		/// </summary>
		public void UpdateScoreSetValue(RewardType rewardType, int value)
		{
			var scoreSet = ReturnScoreSet(rewardType);

			if (scoreSet != null)
			{
				scoreSet.textMesh.text = value.ToString();

				if (settings.useParticles)
				{
					var particleSet = settings.ReturnParticleSet(rewardType);
					if (particleSet != null && particleSet.enable)
						SpawnParticleEffect(scoreSet, particleSet);
				}
			}
		}

		/// <summary>
		/// Logs a warning when the particle set is missing. The effect is parented to the score
		/// set's icon, or to no parent when that score set is absent. Local scale is reset so the
		/// effect follows the icon's scale.
		/// </summary>
		public void SpawnParticleEffect(RewardType rewardType)
		{
			var particleSet = settings.ReturnParticleSet(rewardType);

			if (particleSet != null)
			{
				var destinationTransform = RewardSetToTransform(rewardType);

				var particleInstance = Instantiate(particleSet.particlePrefab, destinationTransform);
				particleInstance.transform.localScale = Vector3.one;
			}
			else
				Debug.LogWarning("ParticleSet: " + rewardType.ToString() + " missing");
		}		
		
		/// <summary>
		/// Skips both lookups and the warning; the caller supplies matching sets.
		/// </summary>
		public void SpawnParticleEffect(ScoreSet scoreSet, ParticleSet particleSet)
		{
			var destinationTransform = RewardSetToTransform(scoreSet.rewardType);

			var particleInstance = Instantiate(particleSet.particlePrefab, destinationTransform);
			particleInstance.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Particle set and score set are matched on their description strings.
		/// </summary>
		public void SpawnParticleEffect(string description)
		{
			var particleSet = settings.ReturnParticleSet(description);

			if (particleSet != null)
			{
				var destinationTransform = RewardSetToTransform(description);

				var particleInstance = Instantiate(particleSet.particlePrefab, destinationTransform);
				particleInstance.transform.localScale = Vector3.one;
			}
			else
				Debug.LogWarning("ParticleSet: " + description + " missing");
		}

		public void UpdateBackPanel(Sprite sprite)
		{
			Tools.UpdateSprite(backPanel, sprite);
		}
		
		/// <summary>
		/// Returns null when no score set matches; otherwise the set's icon must be assigned.
		/// </summary>
		Transform RewardSetToTransform(RewardType rewardType)
		{
			var scoreSet = ReturnScoreSet(rewardType);
			return scoreSet == null ? null : scoreSet.icon.transform;
		}
		Transform RewardSetToTransform(string description)
		{
			var scoreSet = ReturnScoreSet(description);
			return scoreSet == null ? null : scoreSet.icon.transform;
		}

		public ScoreSet ReturnScoreSet(string description)
		{
			return scoreSets.FirstOrDefault(item => item.description == description);
		}		
		
		public ScoreSet ReturnScoreSet(RewardType rewardType)
		{
			return scoreSets.FirstOrDefault(item => item.rewardType == rewardType);
		}
	}
}
