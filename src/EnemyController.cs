/*
 * Disable clears enabled, so the engine stops updating this behaviour.
 */
using UnityEngine;

namespace GGJ2021
{
    public class EnemyController : MonoBehaviour
    {
        public void Disable()
        {
            enabled = false;
        }
    }
}
