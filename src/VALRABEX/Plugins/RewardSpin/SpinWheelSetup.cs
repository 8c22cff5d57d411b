/*
 * Asset holding the wheel's prizes, speed and duration range, with helpers that return a prize's
 * coin count and pick a prize index, either weighted by chance or uniformly.
 */
using UnityEngine;

namespace VALRABEX.Plugins.RewardSpin
{
	public class SpinWheelSetup : ScriptableObject
	{

		[Header("Награды")]
		public RewardItem[] rewardsList;

		[Header("Скорость вращения")]
		public int speed;
		[Header("Границы продолжительности вращения")]
		public int spinDurationMin;
		public int spinDurationMax;

		[Header("Использовать ли шансы")]
		public bool useChances = true;

		/// <summary>
		/// Возвращает награду по индексу.
		/// </summary>
		/// <param name="id">Индекс элемента.</param>
		public int GetReward(int id)
		{
			return rewardsList[Mathf.Clamp(id, 0, rewardsList.Length)].count;

		}
		/// <summary>
		/// Возвращает случайный предмет.
		/// </summary>
		/// <returns>индекс</returns>
		public int GetRandItem()
		{
			if (useChances)
			{
				// Weighted pick: with chances {50, 30, 20}, a roll of 65 misses [0,50), then falls
				// in [50,80) and returns 1.
				int rnd = Random.Range(0, GetTotalChanceSum());
				int sum = 0;
				int rpLenght = rewardsList.Length;
				for (int i = 0; i < rpLenght; i++)
				{
					if (rnd >= sum && rnd < sum + rewardsList[i].chance)
					{
						return i;
					}
					else
					{
						sum += rewardsList[i].chance;
					}
				}
			}
			else
			{
				return Random.Range(0, rewardsList.Length);
			}
			// Reached only when no chance range holds the roll; prize 0 is returned.
			return 0;
		}

		/// <summary>
		/// Обнавляет сумма вероятностей.
		/// </summary>
		/// <returns>Возвращает сумму вероятностей.</returns>
		private int GetTotalChanceSum()
		{
			int sum = 0;
			for (int i = 0; i < rewardsList.Length; i++)
			{
				sum += rewardsList[i].chance;
			}
			return sum;
		}
	}
}
