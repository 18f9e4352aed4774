/*
 * Drives the player through three states: Frozen until EnableControls, Default where stamina
 * recovers and the player may attach to a wall or cycle camouflage, and OnWall where stamina
 * drains. Wall entry and exit go through PlayerCamouflage, with movement paused while attached and
 * Messenger events broadcast at each change. Running out of stamina forces a release and blocks
 * reattaching until stamina is full again. Winning or losing pauses movement, freezes the state
 * and disables every EnemyController found.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ2021
{
    public class PlayerManager : MonoBehaviour
    {
        private enum PlayerState
        {
            Frozen,
            Default,
            OnWall
        }

        [SerializeField] private Image staminaBarUI;
        [SerializeField] private Gradient staminaBarGradient;
        [SerializeField] private Animator animator;
        [SerializeField] private GameObject groundRobe;

        [SerializeField, Range(0.1f, 0.5f)] private float staminaDrainSpeed = 0.25f;
        [SerializeField, Range(0.1f, 0.5f)] private float staminaRecoverySpeed = 0.2f;

        /// <summary>
        /// Starts Frozen, so no input is handled until EnableControls runs.
        /// </summary>
        private PlayerState _playerState;
        private Player _player;
        /// <summary>
        /// Runs from 0 to 1, clamped after every change, and also sets the bar's fill.
        /// </summary>
        private float _currentStamina = 1f;
        private PlayerMovementController _playerMovementController;
        private PlayerCamouflage _playerCamouflage;
        /// <summary>
        /// Set when stamina hit 0 on the wall; while set, the player cannot reattach and the bar
        /// keeps the empty colour.
        /// </summary>
        private bool _forcedStaminaRecovery;

        private void Awake()
        {
            _player = ReInput.players.GetPlayer(0);
            _playerMovementController = GetComponent<PlayerMovementController>();
            _playerCamouflage = GetComponent<PlayerCamouflage>();
            // Matches the starting stamina of 1.
            staminaBarUI.color = staminaBarGradient.Evaluate(1);

            _playerState = PlayerState.Frozen;
            _playerMovementController.pause = true;
        }

        private void Update()
        {
            // Runs in every state, so the bar stays correct while frozen.
            UpdateStaminaBar();

            // Normalises speed against the move speed minus 1: with speed 5, a velocity of 2 gives
            // 0.5 and anything from 4 up gives 1.
            var animLerp = Mathf.Clamp01(_playerMovementController.movement.velocity.magnitude / (_playerMovementController.speed - 1f));
            animator.SetFloat("Speed", animLerp);

            switch (_playerState)
            {
                case PlayerState.Default:
                    HandleDefaultInput();
                    break;
                case PlayerState.OnWall:
                    HandleWallInput();
                    break;
                // Frozen ignores all input.
                case PlayerState.Frozen:
                    return;
            }
        }

        private void OnEnable()
        {
            // Paired with removal in OnDisable so a disabled manager receives no loss events.
            Messenger.AddListener(Events.OnGameLose, OnGameLose);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(Events.OnGameLose, OnGameLose);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Winning pauses movement, freezes the player as losing does and disables enemies.
            if (other.CompareTag("WinItem"))
            {
                Messenger.Broadcast(Events.OnGameWin);
                _playerMovementController.pause = true;
                _playerState = PlayerState.Frozen;
                var enemies = FindObjectsOfType<EnemyController>();

                foreach (var enemy in enemies)
                {
                    enemy.Disable();
                }
            }
        }

        private void HandleDefaultInput()
        {
            // At the default rate of 0.2 per second, an empty bar refills in 5 seconds.
            _currentStamina += staminaRecoverySpeed * Time.deltaTime;
            _currentStamina = Mathf.Clamp01(_currentStamina);

            // After a forced release the colour stays at the empty shade until stamina is full,
            // then tweens back to the full colour over 0.3 s.
            if (_forcedStaminaRecovery && _currentStamina >= 1f)
            {
                _forcedStaminaRecovery = false;
                staminaBarUI.DOColor(staminaBarGradient.Evaluate(1), 0.3f);
            }
            else if (!_forcedStaminaRecovery)
            {
                staminaBarUI.color = staminaBarGradient.Evaluate(_currentStamina);
            }

            // Attaching happens only if the camouflage component finds a wall and snaps to it; a
            // failed check leaves the state unchanged.
            if (!_forcedStaminaRecovery && _player.GetButtonDown("Action") && _playerCamouflage.CheckIfNextToCamouflage())
            {
                _playerState = PlayerState.OnWall;
                _playerMovementController.pause = true;
                animator.SetBool("Camo", true);
                Messenger.Broadcast(Events.OnHideStart);
            }

            if (_player.GetButtonDown("SelectLeft"))
            {
                _playerCamouflage.HandleChangeCamo(false);
                // Returning here means pressing both select buttons in one frame only cycles left.
                return;
            }

            if (_player.GetButtonDown("SelectRight"))
            {
                _playerCamouflage.HandleChangeCamo(true);
            }
        }

        private System.Collections.IEnumerator TurnOnGroundRobe()
        {
            yield return new WaitForSeconds(0.2f);
            groundRobe.SetActive(true);
        }

        private void HandleWallInput()
        {
            if (_player.GetButtonUp("Action"))
            {
                ReleaseFromWall();
            }

            // At the default rate of 0.25 per second, a full bar empties in 4 seconds; this still
            // applies on the frame the player lets go.
            _currentStamina -= staminaDrainSpeed * Time.deltaTime;
            _currentStamina = Mathf.Clamp01(_currentStamina);

            staminaBarUI.color = staminaBarGradient.Evaluate(_currentStamina);

            // The state check stops a forced release on the same frame the player already let go.
            if (_playerState == PlayerState.OnWall && _currentStamina <= 0)
            {
                ForceReleaseFromWall();
            }
        }

        private void ForceReleaseFromWall()
        {
            // Set before releasing so the Default state sees it on the next frame.
            _forcedStaminaRecovery = true;
            staminaBarUI.color = staminaBarGradient.Evaluate(0f);

            ReleaseFromWall();
            // Sent after the OnHideEnd broadcast inside ReleaseFromWall, so listeners receive both
            // events in that order.
            Messenger.Broadcast(Events.OnHideEndByForce);
        }

        private void ReleaseFromWall()
        {
            _playerCamouflage.ReleaseFromWall();
            _playerState = PlayerState.Default;
            _playerMovementController.pause = false;
            animator.SetBool("Camo", false);
            Messenger.Broadcast(Events.OnHideEnd);
        }

        private void UpdateStaminaBar()
        {
            staminaBarUI.fillAmount = _currentStamina;
        }

        private void OnGameLose()
        {
            _playerMovementController.pause = true;
            _playerState = PlayerState.Frozen;

            var enemies = FindObjectsOfType<EnemyController>();

            foreach (var enemy in enemies)
            {
                enemy.Disable();
            }
        }

        /// <summary>
        /// The only way in this file to leave Frozen; after a win or loss it would resume play.
        /// </summary>
        public void EnableControls()
        {
            _playerMovementController.pause = false;
            _playerState = PlayerState.Default;
        }
    }
}
