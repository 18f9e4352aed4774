/*
 * Holds one camouflage pattern's texture, which GameScene names after the pattern.
 */
using UnityEngine;

namespace GGJ2021
{
    public class CamouflageData : ScriptableObject
    {
        public Texture texture;
    }
}
