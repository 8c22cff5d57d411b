namespace VALRABEX.Plugins.RewardSpin
{
	/// <summary>
	/// One slot of the wheel: the coins it gives and its weight in the chance pick.
	/// </summary>
	[System.Serializable]
	public class RewardItem
	{
		public int count;
		public int chance;
	}
}
