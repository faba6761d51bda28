/*
 * Logs a debug message each time a particle collides with this object.
 */
using Cooking.Seasoning;
using UnityEngine;

namespace Cooking
{
    public class LiquidParticleCollider : MonoBehaviour
    {
		private void OnParticleCollision(GameObject other)
        {
			Debug.Log("particle comes");
        }
	}
}
