/*
 * Handles the reward wheel's interface: the money label, the buttons, the panel and the win and
 * lose popups. Pressing spin asks GMHZ_Show for a rewarded ad. The ad-completed event starts
 * SpinWheel, and the incomplete event reopens the panel and restarts ad polling. When the wheel
 * stops it calls SpinCompleted, which shows the popup for RewardSpinScript's itemNumber, and then
 * AddMoney credits the coins and refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace VALRABEX.Plugins.RewardSpin
{
	/// <summary>
	/// Контроллер интерфейса.
	/// </summary>
	public class RewardSpinUIHandler : MonoBehaviour
	{
		[Header("Кнопка колеса фортуны")]
		public Button[] spinWheelBtn;
		[Header("Деньги")]
		// Контроллер интерефейса денег.
		public Text moneyText;
		[Header("Кнопка вращения")]
		public Button spinBtn;
		[Header("Главная панель")]
		public GameObject panel;
		[Header("Окно выйгрыша")]
		public GameObject popupWin;
		public Text textTitle;
		public Text textCount;
		/// <summary>
		/// Two title formats with {0} for the amount: index 0 for item 0, and index 1 for any other
		/// valid item.
		/// </summary>
		public string[] formatTitle;
		[Header("Окно проигрыша")]
		public GameObject popupLose;
		[Header("Звук монет")]
		public AudioSource soundCoins;

		#region SINGLETON
		private static RewardSpinUIHandler _instance;
		public static RewardSpinUIHandler instance {
			get {
				if (_instance == null)
				{
					_instance = FindObjectOfType<RewardSpinUIHandler>();
				}
				return _instance;
			}
			// RewardSpinScript.Awake sets this, so lookups reach the configured handler.
			set
			{
				_instance = value;
			}
		}
		#endregion SINGLETON

		#region METHODS
		/// <summary>
		/// Инициализация данных.
		/// </summary>
		public void Init()
		{
			// Устанавливает значение денег
			moneyText.text = RewardSpinScript.instance.money.ToString();
			// Инициализирует кнопку вращения
			if (spinBtn) {
				foreach (Button btn in spinWheelBtn)
				{
					btn.onClick.AddListener(InitSpin);
					btn.interactable = RewardSpinScript.instance.AdsAvailable;
				}
			}
			if (spinBtn)
			{
				spinBtn.onClick.AddListener(OnClickSpin);
				spinBtn.interactable = RewardSpinScript.instance.AdsAvailable;
			}
			// Static event handlers are added here and removed in OnDestroy, so a destroyed
			// handler is not called back.
			GMHZ_Show.IncentivizedComplited += ActivateSpin;
			GMHZ_Show.IncentivizedIncomplited += InitSpin;
		}

        private void OnDestroy()
        {
			GMHZ_Show.IncentivizedComplited -= ActivateSpin;
			GMHZ_Show.IncentivizedIncomplited -= InitSpin;
		}

        /// <summary>
        /// Титриует спин.
        /// </summary>
        void InitSpin() {
			// Reopening the panel also restarts the ad check that re-enables the buttons, and
			// clears the stored item.
			SetActive(true);
			RewardSpinScript.instance.StartCheckAds();
			RewardSpinScript.instance.itemNumber = 0;
		}
		/// <summary>
		/// Нажатие на кнопку крутить колесо.
		/// </summary>
		public void OnClickSpin()
		{
			// The spin button is disabled so it cannot be pressed again while the ad runs.
			spinBtn.interactable = false;
			GMHZ_Show.Instance.ShowIncentivized();
		}
		/// <summary>
		/// Нажатие кнопки Close.
		/// </summary>
		public void OnCloseClick()
		{
			SetActive(false);
		}
		/// <summary>
		/// Акривировать спин.
		/// </summary>
		public void ActivateSpin()
		{
			SpinWheel.instance.StartSpin();
		}
		public void SpinCompleted()
		{
			RewardSpinScript.instance.StartCheckAds();
			SetReward(RewardSpinScript.instance.itemNumber, RewardSpinScript.instance.rewardCount);
		}
		public void AddMoney(int count)
		{
			RewardSpinScript.instance.AddMoney(count);
			// Устанавливает значение денег
			moneyText.text = RewardSpinScript.instance.money.ToString();
		}
		public void SetReward(int idItem, int count)
		{
			// A prize worth 0 coins shows the lose popup; any other amount shows the win popup and
			// plays the coin sound.
			if (count == 0)
			{
				popupWin.SetActive(false);
				popupLose.SetActive(true);
			}
			else
			{
				int id = 0;
				if(idItem > 0 && idItem < RewardSpinScript.instance.spinWheelSetup.rewardsList.Length)
				{
					id = 1;
				}
				textTitle.text = string.Format(formatTitle[id], count);
				textCount.text = count.ToString();
				popupWin.SetActive(true);
				popupLose.SetActive(false);
				soundCoins.Play();
			}
		}
		/// <summary>
		/// Показывает или скрывает панель прокрутки.
		/// </summary>
		/// <param name="active">Активировать.</param>
		public void SetActive(bool active)
		{
			// Closing works in two steps: if a popup is open, the first call only hides the
			// popups, and a second call hides the panel.
			if (active)
			{
				panel.SetActive(true);
			}
			else if (popupWin.activeSelf || popupLose.activeSelf)
			{
				popupWin.SetActive(false);
				popupLose.SetActive(false);
			}
			else
			{
				panel.SetActive(false);
			}
		}
		#endregion METHODS
	}
}
