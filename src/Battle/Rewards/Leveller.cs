using System;
using System.Collections.Generic;
using System.Linq;
using Code.Game.Character;
using Code.Game.Character.Equipment.Software;
using UnityEngine;

namespace Code.Game.Battle.Rewards
{
	public class Leveller
	{
		private const double multiplier = 80d; // Basically the higher this number, the more XP is required to get to the next level
		private const double divider = 5d;

		private const double softwareMultiplier = 500d; // Basically the higher this number, the more XP is required to get to the next level
		private const double softwareDivider = 2d; // This divider is based on the original formula, but can be used as part of balancing the item level xp requirements

		public static int GetPlayerXPForLevel(int level)
		{
			return (int) Math.Floor(multiplier * Math.Pow(level, 2));
		}

		public static int GetPlayerTotalXPForLevel(int level)
		{
			int totalXP = 0;
			for (int i = 0; i <= level; i++)
			{
				totalXP += GetPlayerXPForLevel(i);
			}
			return totalXP;
		}

		public static int GetPlayerLevelForXP(double xp)
		{
			return (int)Math.Floor(Math.Sqrt(xp / multiplier));
		}

		public static int GetPlayerLevelForTotalXP(double xp)
		{
			int level = 0;

			for (int i = 1; i < 100; i += 1) 
			{
				if (xp > GetPlayerTotalXPForLevel(i))
				{
					level += 1;
					continue;
				}
				break;
			}
			return level;
		}

		public static int GetSoftwareXPForLevel(int level)
		{
			return (int) Math.Floor((softwareMultiplier * Math.Pow(level, 4)) / softwareDivider);
		}

		public static int GetSoftwareTotalXPForLevel(int level)
		{
			int totalXP = 0;
			for (int i = 0; i <= level; i++)
			{
				totalXP += GetSoftwareXPForLevel(i);
			}
			return totalXP;
		}

		public static int GetSoftwareLevelForXP(double xp)
		{
			return (int)Math.Ceiling(Math.Pow(xp / softwareMultiplier * softwareDivider, 0.25));
		}

		public static int GetSoftwareLevelForTotalXP(BaseSoftware software, double xp)
		{
			int level = 0;
			for (int i = 1; i < 100; i += 1)
			{
				if (xp > GetSoftwareTotalXPForLevel(i) && i <= software.SoftwareStats.MaxLevel)
				{
					level += 1;
					continue;
				}
				break;
			}
			return level;
		}
		
		public static int GetXPRewardFromEnemies(List<Actor> actors)
		{
			int totalXP = 0;

			foreach (Actor actor in actors)
			{
				totalXP += actor.CharacterSheet.BaseStats.Experience;
			}

			return totalXP;
		}

		public static int GetSoftwareXPRewardFromEnemies(List<Actor> actors)
		{
			return (int) Math.Floor(GetXPRewardFromEnemies(actors) / 3f);
		}

		public static int GetMoneyRewardFromEnemies(List<Actor> actors)
		{
			int totalMoney = actors.Sum(a => a.CharacterSheet.Money);
			totalMoney = Mathf.FloorToInt(totalMoney + UnityEngine.Random.Range(0f, totalMoney * 0.12f));
			return totalMoney;
		}

		public static void ApplyXPToPlayer(PlayerCharacter player, int receivedXP)
		{
			int newXP = player.BaseStats.Experience + receivedXP;
			int newLevel = GetPlayerLevelForTotalXP(newXP);

			if (newLevel > player.BaseStats.Level)
			{
				player.BaseStats.Level = newLevel;
				player.HealthMax = StatLeveller.GetHPForLevel(newLevel);
				player.Health = player.HealthMax;
				player.MagicMax = StatLeveller.GetMPForLevel(newLevel);
				player.Magic = player.MagicMax;
				player.BaseStats.Strength = StatLeveller.GetStatForLevel(StatNames.Strength, newLevel);
				player.BaseStats.Vitality = StatLeveller.GetStatForLevel(StatNames.Vitality, newLevel);
				player.BaseStats.Magic = StatLeveller.GetStatForLevel(StatNames.Magic, newLevel);
				player.BaseStats.Spirit = StatLeveller.GetStatForLevel(StatNames.Spirit, newLevel);
				player.BaseStats.Dexterity = StatLeveller.GetStatForLevel(StatNames.Dexterity, newLevel);
				player.BaseStats.Luck = StatLeveller.GetStatForLevel(StatNames.Luck, newLevel);
			}

			player.BaseStats.Experience = newXP;
		}

		public static void ApplyXPToSoftware(BaseSoftware software, int receivedXP)
		{
			int newXP = software.SoftwareStats.Experience + receivedXP;
			int newLevel = GetSoftwareLevelForTotalXP(software, newXP);

			// To ensure that we don't over award XP on the final level, we limit the new xp to the max xp for the max level
			if (newXP > GetSoftwareTotalXPForLevel(software.SoftwareStats.MaxLevel))
			{
				newXP = GetSoftwareTotalXPForLevel(newLevel);
			}

			// If the software levelled we add the power
			if (newLevel > software.SoftwareStats.Level)
			{
				software.Power += software.LevelUpPowerAddition;
			}

			software.SoftwareStats.Level = newLevel;
			// Max level setting was causing the amount of xp applied to base software to be high enough that it instantly leveled up on next battle
			if (software.SoftwareStats.Level < software.SoftwareStats.MaxLevel)
			{
				software.SoftwareStats.Experience = newXP;
			}
			else
			{
				software.SoftwareStats.Experience = GetSoftwareTotalXPForLevel(newLevel + 1) - 1;
			}
		}

		public static void ApplyGameOverPenalty(PlayerCharacter player)
		{
			int currentXP = player.BaseStats.Experience;
			int minXPForCurrentLevel = GetPlayerTotalXPForLevel(GetPlayerLevelForTotalXP(currentXP));
			int xpProgress = currentXP - minXPForCurrentLevel;
			int newProgress = (int) Math.Ceiling(xpProgress * 0.75f);
			int newXP = minXPForCurrentLevel + newProgress;

			Debug.Log("currentXP: " + currentXP);
			Debug.Log("minXP: " + minXPForCurrentLevel);
			Debug.Log("xpProgress: " + xpProgress);
			Debug.Log("newProgress: " + newProgress);
			Debug.Log("newXP: " + newXP);

			player.BaseStats.Experience = newXP;
		}
	}
}
