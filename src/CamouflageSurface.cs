/*
 * Marks a wall; camouflageType is the pattern that wall carries.
 */
using UnityEngine;

namespace GGJ2021
{
    public class CamouflageSurface : MonoBehaviour
    {
        public CamouflageData camouflageType;
    }
}
