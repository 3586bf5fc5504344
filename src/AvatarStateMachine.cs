/*
 * The avatar's locomotion states, updated by AvatarController after input has been applied and
 * skipped while the body is ragdolled: on the ground it runs, walks or backs up at the controller's
 * Speed, starts a jump from the requested impulse or a slide from the slide impulse; in the air it
 * follows a ballistic arc under AvatarControllerData.Gravity and lands back on the height it left
 * from (or on the ground the controller reports). Each state plays its Animator state, which is
 * what the controller and the end trigger read back. Declared in namespace Avatar so that
 * AvatarController's Avatar.StateMachine names it rather than the engine's Avatar class.
 */
using UnityEngine;

namespace Avatar
{
    public class StateMachine
    {
        private enum State { Idle, Run, Walk, WalkBackward, Jump, Fall, Slide }

        private readonly AvatarController _avatar;
        private State _state = State.Idle;
        private Vector3 _velocity;
        private float _groundY;
        private float _airTime;

        /// <summary>
        /// Starts idle on the ground where the avatar stands.
        /// </summary>
        public StateMachine(AvatarController avatar)
        {
            _avatar = avatar;
            _groundY = avatar.transform.position.y;
        }

        /// <summary>
        /// One frame of locomotion; collide says whether the platform ray found ground under the
        /// feet this frame.
        /// </summary>
        public void Update(bool collide)
        {
            float dt = _avatar.DeltaTime;
            Transform t = _avatar.transform;
            AvatarControllerData data = _avatar.AvatarControllerData;
            Vector3 position = t.position;

            if (_state == State.Jump || _state == State.Fall)
            {
                _airTime += dt;
                if (_avatar.GetJumpData().CanUseAirControl && _airTime <= data.AirControlTotalTimeToReact)
                {
                    _velocity.x = _avatar.Speed;
                }
                _velocity.y += data.Gravity * dt;
                if (_velocity.y < 0f && _state == State.Jump)
                {
                    _avatar.TransitionFalling();
                    SetState(State.Fall);
                }
                position += _velocity * dt;
                if (_velocity.y <= 0f && (position.y <= _groundY || (collide && _airTime > dt)))
                {
                    // Landing: back on the ground height, the jump request is spent.
                    position.y = Mathf.Max(position.y, _groundY);
                    _velocity = Vector3.zero;
                    _avatar.IsFalling = false;
                    _avatar.SetJumpData(false);
                    SetState(State.Idle);
                }
            }
            else
            {
                _groundY = position.y;
                AvatarController.JumpData jump = _avatar.GetJumpData();
                if (jump.JumpRequested && _avatar.PlayerCanJump && !_avatar.SomethingAbove)
                {
                    _velocity = new Vector3(jump.JumpImpulse.x, jump.JumpImpulse.y, 0f);
                    _airTime = 0f;
                    SetState(State.Jump);
                }
                else if (_state == State.Slide)
                {
                    // The slide slows by the platform's friction and ends at walking pace.
                    _avatar.SlidingSpeed = Mathf.Max(0f, _avatar.SlidingSpeed - _avatar.GetPlatformFriction() * dt);
                    _velocity = new Vector3(_avatar.CanMove ? _avatar.SlidingSpeed : 0f, 0f, 0f);
                    if (_avatar.SlidingSpeed <= data.WalkingSpeed)
                    {
                        _avatar.OnSlideOut();
                        _avatar.ResetCapsuleCollider();
                        SetState(State.Idle);
                    }
                }
                else if (_avatar.SlideInRequested && _avatar.Speed > 0f)
                {
                    _avatar.SlidingSpeed = Mathf.Max(_avatar.Speed, data.SlideImpulse);
                    _avatar.OnSlideIn();
                    _avatar.SlideInRequested = false;
                    _velocity = new Vector3(_avatar.SlidingSpeed, 0f, 0f);
                    SetState(State.Slide);
                }
                else
                {
                    float speed = _avatar.CanMove ? _avatar.Speed : 0f;
                    _velocity = new Vector3(speed, 0f, 0f);
                    SetState(speed == 0f ? State.Idle : speed < 0f ? State.WalkBackward : speed > data.WalkingSpeed * _avatar.EnergyDrinkSpeedMutiplier ? State.Run : State.Walk);
                }
                position += _velocity * dt;
            }

            t.position = position;
            _avatar.CurrentVelocity = _velocity;
            _avatar.IsOnGround = _state != State.Jump && _state != State.Fall;
        }

        /// <summary>
        /// Drops any jump or slide and stands still where the avatar now is (after a respawn).
        /// </summary>
        public void ForceToIdle()
        {
            _velocity = Vector3.zero;
            _groundY = _avatar.transform.position.y;
            _airTime = 0f;
            _avatar.CurrentVelocity = Vector3.zero;
            _avatar.IsFalling = false;
            _state = State.Idle;
            _avatar.Animator.Play(AnimatorHashIds.Idle);
        }

        private void SetState(State state)
        {
            if (state == _state)
                return;
            _state = state;
            int hash = AnimatorHashIds.Idle;
            switch (state)
            {
                case State.Run: hash = AnimatorHashIds.Run; break;
                case State.Walk: hash = AnimatorHashIds.Walk; break;
                case State.WalkBackward: hash = AnimatorHashIds.WalkBackward; break;
                case State.Jump: hash = AnimatorHashIds.Jump; break;
                case State.Fall: hash = AnimatorHashIds.Fall; break;
                case State.Slide: hash = AnimatorHashIds.Slide; break;
            }
            _avatar.Animator.Play(hash);
        }
    }
}
