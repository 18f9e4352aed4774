// Stand-in for Easy Character Movement (ECM.Controllers): moves the transform by moveDirection * speed, with no physics.
using UnityEngine;

namespace ECM.Controllers
{
    public class CharacterMovement { public Vector3 velocity; }

    public class BaseCharacterController : MonoBehaviour
    {
        public float speed = 5f;
        public bool pause;
        public bool restoreVelocityOnResume = true;
        public Vector3 moveDirection;
        public CharacterMovement movement { get; } = new CharacterMovement();
        private Vector3 pausedVelocity;
        private bool paused;

        public virtual void Awake() { }

        public virtual void Update()
        {
            HandleInput();
            if (pause)
            {
                if (!paused) pausedVelocity = movement.velocity;
                paused = true;
                movement.velocity = default;
                return;
            }
            movement.velocity = paused && restoreVelocityOnResume ? pausedVelocity : moveDirection * speed;
            paused = false;
            transform.position += movement.velocity * Time.deltaTime;
        }

        protected virtual void HandleInput() { }
    }
}
