/*
 * Moves the character relative to the main camera using player 0's raw input axes, built on the
 * character controller base class. It also locks and hides the cursor on wake and quits the
 * application on the Quit button. Movement is paused or resumed through the base class's pause
 * flag, which PlayerManager sets.
 */
using ECM.Controllers;
using Rewired;
using UnityEngine;

namespace GGJ2021
{
    public class PlayerMovementController : BaseCharacterController
    {
        private Player _player;
        private Transform _cameraT;

        public override void Awake()
        {
            base.Awake();
            _player = ReInput.players.GetPlayer(0);
            restoreVelocityOnResume = false;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        private void Start()
        {
            // Needs a camera tagged MainCamera to exist when Start runs.
            _cameraT = Camera.main.transform;
        }

        public override void Update()
        {
            base.Update();

            if (_player.GetButtonDown("Quit"))
            {
                Application.Quit();
            }
        }

        protected override void HandleInput()
        {
            moveDirection = new Vector3(_player.GetAxisRaw("Horizontal"), 0, _player.GetAxisRaw("Vertical"));

            moveDirection = _cameraT.TransformDirection(moveDirection);
            // Dropping the vertical part of a pitched camera shortens the vector: forward input
            // under a camera tilted 30° down becomes (0, -0.5, 0.866), then flattens to length
            // 0.866.
            moveDirection = new Vector3(moveDirection.x, 0, moveDirection.z);
        }
    }
}
