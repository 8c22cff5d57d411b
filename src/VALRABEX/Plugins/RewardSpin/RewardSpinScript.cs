using System.Collections;
using UnityEngine;
using VALRABEX.Utils;

namespace VALRABEX.Plugins.RewardSpin
{
	/// <summary>
	/// Контроллер точки входа.
	/// </summary>
	public class RewardSpinScript : MonoBehaviour
	{

		[Header("Контроллер интерфейса")]
		public RewardSpinUIHandler rewardSpinUIHandler;

		[Header("Настройки колеса")]
		public SpinWheelSetup spinWheelSetup;

		/// <summary>
		/// Выйгранный предмет
		/// </summary>
		internal int itemNumber;

		/// <summary>
		/// True once a rewarded ad can be shown; polled by CheckAds and read by the UI handler on
		/// Init.
		/// </summary>
		public bool AdsAvailable => GMHZ_Show.IncentivizedAvailable;

		/// <summary>
		/// Количество монет
		/// </summary>
		public int money {
			// Coins persist under the "money" key and read as 0 when the key has never been set.
			get { return PlayerPrefsEx.GetInt("money", 0); }
			set { PlayerPrefsEx.SetInt("money", value); }
		}

		/// <summary>
		/// Количество выйгарнных денег
		/// </summary>
		internal int rewardCount {
			// Looks up the wheel slot stored in itemNumber, so it only means something after
			// RewardPlayer has copied the result in.
			get { return spinWheelSetup.GetReward(itemNumber); }
		}

		#region SINGLETON
		private static RewardSpinScript _instance;
		public static RewardSpinScript instance {
			get {
				if (_instance == null) { _instance = FindObjectOfType<RewardSpinScript>(); }
				return _instance;
			}
		}
		#endregion SINGLETON

		[Header("Реклама")]
		public float delayCheck = 1f;

		#region METHODS
		/// <summary>
		/// The UI handler is registered and initialised here, before any Start, because Init reads
		/// money and ad availability through RewardSpinScript.instance.
		/// </summary>
		private void Awake()
		{
			if (rewardSpinUIHandler != null)
			{
				RewardSpinUIHandler.instance = rewardSpinUIHandler;
				rewardSpinUIHandler.Init();
			}
		}
		private void Start()
		{
			StartCheckAds();
		}
		public void StartCheckAds()
		{
			StartCoroutine(CheckAds());
		}
		/// <summary>
		/// Polls every delayCheck seconds until an ad is available, then enables the wheel and spin
		/// buttons. It never disables them.
		/// </summary>
		IEnumerator CheckAds()
		{
			WaitForSeconds wfs = new WaitForSeconds(delayCheck);
			bool _available = false;
			while (!_available)
			{
				_available = AdsAvailable;
				yield return wfs;
			}
			if (rewardSpinUIHandler != null)
			{
				foreach (UnityEngine.UI.Button btn in rewardSpinUIHandler.spinWheelBtn)
				{
					btn.interactable = _available;
				}
				rewardSpinUIHandler.spinBtn.interactable = _available;
			}
			else
			{
				Debug.LogError("Не указан контроллер интерфейсом для колеса фортуны!");
			}
			yield return 0;
		}
		public void ApplyReward()
		{

		}

		/// <summary>
		/// Coins go both to the stored "money" key and to StaticData.gold, which is saved, then the
		/// menu is refreshed, so a MenuController must exist in the scene.
		/// </summary>
		public void AddMoney(int count)
        {
			money += count;
			StaticData.gold += count;
			StaticData.Save();
			FindObjectOfType<MenuController>().GoldUpgrade();
			Debug.Log("Добавлено " + count + " монет");
		}
		#endregion METHODS
	}
}
