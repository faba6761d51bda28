/*
 * Pulses the object's uniform scale on a sine wave, between 0.9 and 1.1 by default.
 */
using UnityEngine;

namespace Cooking{
	public class HintDot : MonoBehaviour
	{
		public float speed = 1f;
		public float scale = 0.1f;

		private void Update()
		{
			transform.localScale = Vector3.one * (1f + Mathf.Sin(Time.time * speed) * scale);
		}
	}
}
