using System;

namespace Code.Game.Battle.Rewards
{
	public class StatLeveller
	{
		/*
		 * The formula here is full stat = base stat + (base stat / 100 *99)
		 * Then, if you step through each level, you can use that data to calculate the multiplier to reach the intended full stat value based on the level
		 */
		private static int[,] statMultipliers = new int[,]
		{
			{ 60, 750 }, // HP
			{ 20, 235 }, // MP
			{ 10, 100 }, // Strength
			{ 5, 50 },   // Vitality
			{ 9, 90 },   // Magic
			{ 5, 50 },   // Spirit
			{ 6, 60 },   // Dexterity
			{ 7, 70 },   // Luck
			{ 3, 100 },  // Mettle
			{ 1, 50 },   // Fighting
			{ 2, 90 },   // Technology
			{ 1, 50 },   // Accuracy
			{ 2, 60 },   // Evade
			{ 2, 70 },   // Speed
		};
		
		private const double hpMultiplier = 5d; // Characters should do 1 damage for every 5 HP
		private const double mpMultiplier = 2.5d; // Characters should cast a 10MP spell for every 2.5 Magic stat

		public static int GetStatForLevel(StatNames statName, int level)
		{
			int i = (int) statName;
			return (int)(((statMultipliers[i, 0])) + (Math.Floor(((double)statMultipliers[i, 1] * level) / 100)));
		}

		public static int GetHPForLevel(int level)
		{
			int i = (int) StatNames.HP;
			return (int)Math.Floor(((statMultipliers[i, 0]) + (Math.Floor(((double)statMultipliers[i, 1] * level) / 100))) * hpMultiplier);
		}

		public static int GetMPForLevel(int level)
		{
			int i = (int) StatNames.MP;
			return (int)Math.Floor(((statMultipliers[i, 0]) + (Math.Floor(((double)statMultipliers[i, 1] * level) / 100))) * mpMultiplier);
		}
	}
}
