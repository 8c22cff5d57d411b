/*
 * Spins the reward wheel and reports the result. StartSpin picks a random duration and a prize
 * index from SpinWheelSetup, then starts a coroutine. The coroutine rotates the RectTransform
 * along an animation curve to an angle that lands on that prize, and changes the sound pitch as it
 * goes. At the end RewardPlayer stores the prize in RewardSpinScript, which the UI handler reads
 * to show the result and credit the coins. The spinning flag ignores new spins until the current
 * one ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VALRABEX.Plugins.RewardSpin
{
	/// <summary>
	/// Колесо фортуны
	/// </summary>
	public class SpinWheel : MonoBehaviour
	{
		/// <summary>
		/// Вращение
		/// </summary>
		private bool spinning;
		/// <summary>
		/// Угол за элемент.
		/// </summary>
		private float anglePerItem;
		/// <summary>
		/// Случайная продолжительность вращения
		/// </summary>
		private int randomTime;
		/// <summary>
		/// Выйгранный предмет
		/// </summary>
		private int itemNumber;

		[Header("Звук вращения")]
		public AudioSource soundWheel;

		[Header("Кривая анимации")]
		public bool useRandom;
		public AnimationCurve animationCurveSound;
		public AnimationCurve animationCurve;
		public List<AnimationCurve> animationCurves;

		[Header("Объект который вращаем")]
		private RectTransform transform;

		#region SINGLETON
		private static SpinWheel _instance;
		public static SpinWheel instance {
			get {
				if (_instance == null) { _instance = FindObjectOfType<SpinWheel>(); }
				return _instance;
			}
		}
		#endregion SINGLETON

		#region METHODS
		private void Start()
		{
			transform = GetComponent<RectTransform>();
			SetupWheel();
		}
		/// <summary>
		/// Инициализация колеса.
		/// </summary>
		private void SetupWheel()
		{
			spinning = false;
			// Each prize gets an equal slice: six rewards give 60 degrees each.
			anglePerItem = 360 / RewardSpinScript.instance.spinWheelSetup.rewardsList.Length;
		}
		/// <summary>
		/// Запускает вращение.
		/// </summary>
		public void StartSpin()
		{
			if (!spinning)
			{
				// Unity's integer Random.Range excludes the upper bound, so the duration runs from
				// spinDurationMin to spinDurationMax − 1.
				randomTime = Random.Range(RewardSpinScript.instance.spinWheelSetup.spinDurationMin, RewardSpinScript.instance.spinWheelSetup.spinDurationMax);
				itemNumber = RewardSpinScript.instance.spinWheelSetup.GetRandItem();
				// Whole turns plus the prize's offset: speed 2, randomTime 3, item 1 and 60° per
				// item give 2160 + 60 = 2220°. The wheel comes to rest 60° around, while the spin
				// lasts 5 × 3 = 15 seconds.
				float rnd = RewardSpinScript.instance.spinWheelSetup.speed * 360 * randomTime + (itemNumber * anglePerItem);
				StartCoroutine(SpinTheWheel(5 * randomTime, rnd));
			}
		}
		/// <summary>
		/// Крутит колесо.
		/// </summary>
		/// <returns>The the wheel.</returns>
		/// <param name="time">Time.</param>
		/// <param name="maxAngle">Max angle.</param>
		private System.Collections.IEnumerator SpinTheWheel(float time, float maxAngle) {
			spinning = true;
			float timer = 0.0f;
			float startAngle = transform.eulerAngles.z;
			// The start angle is subtracted so that adding it back each frame makes the final
			// absolute angle equal the computed target.
			maxAngle -= startAngle;

			// A curve is picked at random even when useRandom is off; it is used only when
			// useRandom is on.
			int animationCurveNumber = Random.Range(0, animationCurves.Count);
			if (useRandom) { Debug.Log("Animation Curve №" + animationCurveNumber); }
			AnimationCurve animCurve = useRandom ? animationCurves[animationCurveNumber] : animationCurve;

			if (soundWheel) {
				soundWheel.loop = true;
				soundWheel.Play();
			}
			Vector3 tempEulerAngles = Vector3.zero;
			while (timer < time) {
				// Вспомонятельно угол.
				float angle = maxAngle * animCurve.Evaluate(timer / time);
				tempEulerAngles.z = angle + startAngle;
				transform.eulerAngles = tempEulerAngles;
				timer += Time.deltaTime;
				if (soundWheel) {
					soundWheel.pitch = animationCurveSound.Evaluate(timer / time);
				}
				yield return 0;
			}
			// Snaps to the exact target, because the last frame's timer may stop short of 1 on the
			// curve.
			tempEulerAngles.z = maxAngle + startAngle;
			transform.eulerAngles = tempEulerAngles;
			spinning = false;
			if (soundWheel) {
				soundWheel.Stop();
			}
			RewardPlayer();
		}
		/// <summary>
		/// Добавляет монеты.
		/// </summary>
		private void RewardPlayer()
		{
			RewardSpinScript.instance.itemNumber = itemNumber;
			Debug.Log(string.Format("Вы выйграли приз №{0}: {1}", itemNumber, RewardSpinScript.instance.rewardCount));
			// The result popup is shown first, then the coins are added and the money label
			// updated.
			RewardSpinUIHandler.instance.SpinCompleted();
			RewardSpinUIHandler.instance.AddMoney(RewardSpinScript.instance.rewardCount);
		}

        #endregion METHODS
    }

}
