/*
 * Holds an active flag that the cutting view toggles through SetActive, plus a rotation
 * sensitivity and a food placer reference.
 */
using UnityEngine;

namespace Cooking
{
	public class CuttingBoardController : MonoBehaviour
	{
		public bool isActive;

		public float rotationSensor = 1f;

		[SerializeField]
		private FoodPlacer foodPlacer;

		private void Update()
		{
			_ = isActive;
		}

		public void SetActive(bool toActive)
		{
			isActive = toActive;
		}
	}
}
