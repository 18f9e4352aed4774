/*
 * Lets the player press against a nearby wall and blend their skin into the selected camouflage
 * texture, deciding whether they count as hidden. The owning controller calls
 * CheckIfNextToCamouflage to attach, ReleaseFromWall to detach and HandleChangeCamo to cycle
 * patterns. Attaching finds the nearest wall collider in a 1-unit sphere, raycasts to it, then
 * tweens the player flat against it while fading the skin materials in. IsHidden turns true only
 * if the wall's camouflage type equals the selected item at attach time; movingPlayerTowardsWall
 * tracks whether that snap tween is still running.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2021
{
    public class PlayerCamouflage : MonoBehaviour
    {
        /// <summary>
        /// Read by other components; set false in Awake and after release, and true only by
        /// CheckIfHidden.
        /// </summary>
        [HideInInspector] public bool IsHidden;

        [SerializeField] private LayerMask camouflageWallLayerMask;
        /// <summary>
        /// Must hold at least one item, as every index into it wraps modulo its length.
        /// </summary>
        [SerializeField] private CamouflageData[] camouflageItems;
        [SerializeField] private RawImage textureUI;
        [SerializeField] private Material[] chameleonSkinMats;

        [Header("SFX")]
        [SerializeField] private StudioEventEmitter robeSfx;
        [SerializeField] private StudioEventEmitter camoSelect;

        private CapsuleCollider playerCollider;
        /// <summary>
        /// Starts at 0, so the first item is the initial pattern.
        /// </summary>
        private int selectedCamouflageItemIndex;
        /// <summary>
        /// True from the start of the snap-to-wall tween until it completes; ReleaseFromWall uses
        /// it to pick how to detach.
        /// </summary>
        private bool movingPlayerTowardsWall;

        private void Awake()
        {
            playerCollider = GetComponent<CapsuleCollider>();
            IsHidden = false;
            movingPlayerTowardsWall = false;
        }

        private void Start()
        {
            // Shows item 0 on the UI and skins, with the blend reset to 0 so the camouflage starts
            // invisible.
            SetPlayerTexture();

            foreach (var chameleonSkin in chameleonSkinMats)
            {
                chameleonSkin.SetFloat("_Blend", 0f);
            }
        }

        public bool CheckIfNextToCamouflage()
        {
            var camouflageColliders = Physics.OverlapSphere(transform.position, 1f, camouflageWallLayerMask);
            var nearestCollider = GetNearestCollider(transform.position, camouflageColliders);

            // The Unity object check is false when no wall was found, so the method then returns
            // false through the same conversion.
            if (nearestCollider)
            {
                return MovePlayerToWall(nearestCollider);
            }

            return nearestCollider;
        }

        public void ReleaseFromWall()
        {
            // If the snap tween is still running, hiding ends at once; otherwise the player is
            // nudged 0.01 along their facing, which points away from the wall, and stays hidden
            // until that 0.2 s move ends.
            if (movingPlayerTowardsWall)
            {
                IsHidden = false;
            }
            else
            {
                transform.DOMove(transform.position + transform.forward * 0.01f, 0.2f).OnComplete(() => { IsHidden = false; });
            }

            robeSfx.Play();
            FadePlayerTexture(0f);
        }

        public void HandleChangeCamo(bool selectRight)
        {
            if (selectRight)
            {
                selectedCamouflageItemIndex = (selectedCamouflageItemIndex + 1) % camouflageItems.Length;
            }
            else
            {
                // Adding the length before the second modulo keeps the result non-negative: with 3
                // items and index 0, (-1 % 3) is -1, plus 3 is 2, and 2 % 3 gives 2.
                selectedCamouflageItemIndex = ((((selectedCamouflageItemIndex - 1) % camouflageItems.Length)
                                                       + camouflageItems.Length) % camouflageItems.Length);
            }
            
            camoSelect.Play();
            SetPlayerTexture();
        }

        private void FadePlayerTexture(float targetBlend)
        {
            foreach (var chameleonSkin in chameleonSkinMats)
            {
                chameleonSkin.DOFloat(targetBlend, "_Blend", 0.45f);
            }
        }

        private void SetPlayerTexture()
        {
            textureUI.texture = camouflageItems[selectedCamouflageItemIndex].texture;

            foreach (var chameleonSkin in chameleonSkinMats)
            {
                chameleonSkin.SetTexture("_CamoTex", camouflageItems[selectedCamouflageItemIndex].texture);
            }
        }

        /// <summary>
        /// Distances are measured to each collider's transform position, not its surface; ties keep
        /// the earlier collider because the test is strict, and an empty array returns null.
        /// </summary>
        private Collider GetNearestCollider(Vector3 pos, Collider[] colliders)
        {
            var closestDistance = 99999f;
            Collider closestCollider = null;

            foreach (var col in colliders)
            {
                var distance = Vector3.Distance(pos, col.transform.position);

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestCollider = col;
                }
            }

            return closestCollider;
        }

        private bool MovePlayerToWall(Collider wallCollider)
        {
            wallCollider.ClosestPoint(transform.position);
            Debug.DrawRay(transform.position, wallCollider.transform.position - transform.position);

            // Aims at the wall's pivot and tests only that collider, so the hit is on the chosen
            // wall, within 100 units.
            var ray = new Ray(transform.position, wallCollider.transform.position - transform.position);

            if (wallCollider.Raycast(ray, out var hit, 100f))
            {
                movingPlayerTowardsWall = true;
                // Facing the hit normal turns the player's back to the wall.
                var lookRotation = Quaternion.LookRotation(hit.normal, Vector3.up);
                transform.DORotateQuaternion(lookRotation, 0.35f);
                // Keeps the player's height and offsets by the capsule radius along the normal:
                // hit (5, 0, 2), normal (-1, 0, 0), radius 0.5 and height 1 give (4.5, 1, 2).
                var targetPos = new Vector3(hit.point.x, transform.position.y, hit.point.z) + (hit.normal * playerCollider.radius);
                transform.DOMove(targetPos, 0.35f).OnComplete(() => { movingPlayerTowardsWall = false; });
                FadePlayerTexture(1f);
                CheckIfHidden(hit.transform.gameObject);
                robeSfx.Play();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only ever sets IsHidden to true; a wall without a CamouflageSurface or with a different
        /// type leaves it unchanged.
        /// </summary>
        private void CheckIfHidden(GameObject wallGO)
        {
            if (wallGO.TryGetComponent(out CamouflageSurface surfaceScript))
            {
                if (surfaceScript.camouflageType == camouflageItems[selectedCamouflageItemIndex])
                {
                    IsHidden = true;
                }
            }
        }
    }
}
