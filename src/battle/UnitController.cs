/*
 * Drives one battle unit's body: NavMeshAgent movement to its assigned PositionController, timed
 * turns, and the dead, shooting and running animator flags, with matching sounds. SetData must run
 * first, because it binds the model and subscribes to its amount changes; a drop to zero stops
 * everything and marks the unit dead. ShootAt stores a completion callback and an end time, which
 * UnitShootStateMachine reads when the shoot state starts. ShootAnimationEnd, called from that
 * state machine, fires the callback once. Update watches the agent each frame and raises
 * OnDestinationReached when a run ends, and the state flags reach the animator only through
 * UpdateAnimator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using scene;
using UnityEngine;

namespace battle
{
    public class UnitController : MonoBehaviour
    {
        public delegate void DestinationReached(UnitController unit);

        public delegate void EndShooting();

        /// <summary>
        /// Seconds into one shoot loop at which the last shot lands, per battle unit type; ShootAt
        /// subtracts the gap after it from the end time.
        /// </summary>
        public static readonly Dictionary<string, float> lastShootTime = new Dictionary<string, float>
        {
            {"assault", 0.17f},
            {"engineer", 1.22f},
            {"recon", 0.09f},
            {"specops", 0.18f},
            {"support", 1.01f},
            {"trooper", 0.16f},
        };

        /// <summary>
        /// Length in seconds of one shooting loop per unit type. ShootAt caps it at 2.5 s, which
        /// changes only engineer and support (3.03).
        /// </summary>
        public static readonly Dictionary<string, float> shootLoopTime = new Dictionary<string, float>
        {
            {"assault", 2.16f},
            {"engineer", 3.03f},
            {"recon", 2.12f},
            {"specops", 2.14f},
            {"support", 3.03f},
            {"trooper", 2.03f},
        };

        /// <summary>
        /// Extra distance beyond stoppingDistance at which the stopping flag ends the run
        /// animation, so the legs stop slightly before the agent reports arrival.
        /// </summary>
        private const float STOP_RUNNING_OFFSET = 0.2f;
        /// <summary>
        /// Fraction of a turn completed per second, so one RotateCoroutine lasts 1 / 0.6, about
        /// 1.67 s.
        /// </summary>
        private const float ROTATION_SPEED = 0.6f;

        /// <summary>
        /// The hashes are computed once per instance, so UpdateAnimator does not hash the parameter
        /// names on every call.
        /// </summary>
        public readonly int ANIMATOR_DEAD = Animator.StringToHash("dead");
        public readonly int ANIMATOR_SHOOTING = Animator.StringToHash("shooting");
        public readonly int ANIMATOR_RUNNING = Animator.StringToHash("running");
        public GameObject shadow;
        public GameObject uiContainer;
        public Animator animator;
        public NavMeshAgent navMeshAgent;
        public AudioSource shootingAudioSource;
        public AudioSource runAudioSource;
        public AudioSource deadAudioSource;
        public SkinnedMeshRenderer meshRenderer;
        private Camera _camera;
        private UnitUiController _ui;
        public UnitUiController ui
        {
            get { return _ui; }
            private set { _ui = value; }
        }
        /// <summary>
        /// Mirrors Settings.SOUND. Every Play call in this class checks it, but sounds are stopped
        /// whatever its value.
        /// </summary>
        private bool _animationSound;

        public PositionController position { get; private set; }
        public BattleUnitModel model { get; private set; }
        public bool rotating { get; private set; }
        public bool running { get; private set; }
        public bool stopping { get; private set; }
        public bool shooting { get; private set; }
        public bool dead { get; private set; }
        /// <summary>
        /// Seconds of shoot-state playback after which shooting ends, set by ShootAt and read
        /// through GetEndShootingTime.
        /// </summary>
        private float _endShootTime;
        /// <summary>
        /// Callback of the pending ShootAt. It is cleared or replaced right after being called, so
        /// one ShootAt releases its caller once.
        /// </summary>
        private EndShooting _endShootingDelegate;
        public event DestinationReached OnDestinationReached;

        /// <summary>
        /// Binds the model through the position, so later ChangePosition calls move the unit but
        /// keep this model.
        /// </summary>
        public void SetData(PositionController position)
        {
            this.position = position;
            model = this.position.unitModel;
            UpdateAnimator();
            // At zero all motion flags are cleared so the animator shows only the dead state, the
            // path is dropped, and a pending shot callback fires so its caller is not left
            // waiting.
            model.AmountChanged += (sender, e) =>
            {
                if (e.newAmount == 0)
                {
                    dead = true;
                    running = false;
                    shooting = false;
                    rotating = false;
                    stopping = false;
                    UpdateAnimator();
                    navMeshAgent.ResetPath();
                    if (_endShootingDelegate != null)
                    {
                        _endShootingDelegate();
                        _endShootingDelegate = null;
                    }
                }
            };

            // Sound starts from the current setting and follows later changes.
            _animationSound = Settings.SOUND.IsEnabled();
            Settings.SOUND.Changed += (isEnabled) =>
            {
                _animationSound = isEnabled;
            };
        }

        /// <summary>
        /// The texture is applied only when ResourceHolder raises LoadResourceEvent. Reading
        /// meshRenderer.material gives this renderer its own material instance, so other units keep
        /// their skin.
        /// </summary>
        public void SetSkin(string unitSkin)
        {
            ResourceHolder.LoadResourceEvent += resources =>
            {
                meshRenderer.material.mainTexture = resources.unitTexturesNamed[unitSkin];
            };
        }

        /// <summary>
        ///     Changes the position of the unit.
        /// </summary>
        /// <param name="position">Target position</param>
        /// <param name="runToNewPosition">If set to <c>true</c> will start moving (default value is <c>true</c>)</param>
        public void ChangePosition(PositionController position, bool runToNewPosition = true)
        {
            this.position = position;
            // With runToNewPosition false only the target changes, and RunToCurrentPosition can
            // start the run later.
            if (runToNewPosition) RunToPosition(this.position.transform.position);
        }

        public void RunToCurrentPosition()
        {
            RunToPosition(position.transform.position);
        }

        public bool IsOnTargetPosition()
        {
            // Uses the same threshold as RunToPosition, so a unit reported on target would not
            // start a run.
            return Vector3.Distance(transform.position, position.transform.position) <= navMeshAgent.stoppingDistance;
        }

        public void SetRotationToTargetPosition()
        {
            var targetDir = position.transform.position - transform.position;
            // The turn is instant, unlike SetRotation, which animates through RotateCoroutine.
            transform.rotation = Quaternion.LookRotation(targetDir);
        }

        public UnitUiController SetDisplayUi(UnitUiController uiPrefab)
        {
            // Only one UI instance is kept: the previous one is destroyed, then the new prefab
            // instance is added under uiContainer, stored and returned.
            if (_ui != null) Destroy(_ui.gameObject);
            return _ui = uiContainer.AddInstance<UnitUiController>(uiPrefab.gameObject, false);
        }

        public void RotateUiToCamera(ACameraController cameraController)
        {
            _camera = cameraController.camera;
            UpdateUiRotation();
        }

        private void UpdateUiRotation()
        {
            if (_camera)
            {
                // Points the container's forward axis along the camera's backward direction and
                // uses the camera's up, so it stays parallel to the view plane wherever the unit
                // stands.
                var targetPosition = uiContainer.transform.position + _camera.transform.rotation * Vector3.back;
                var upVector = _camera.transform.rotation * Vector3.up;
                uiContainer.transform.LookAt(targetPosition, upVector);
            }
        }

        public void SetWorldPosition(Vector3 pos)
        {
            // Warp moves the agent without a path, so neither a running state nor a destination
            // event follows.
            navMeshAgent.Warp(pos);
        }

        public void RunToPosition(Vector3 pos)
        {
            // When the unit is already within stoppingDistance nothing starts, and
            // OnDestinationReached is not raised for this call.
            if (Vector3.Distance(pos, transform.position) <= navMeshAgent.stoppingDistance) return;
            navMeshAgent.SetDestination(pos);
            running = true;
            stopping = false;
            UpdateAnimator();
        }

        public void SetRotation(Quaternion q)
        {
            // Animated turn that waits behind any turn already in progress.
            StartCoroutine(RotateCoroutine(q));
        }

        public void ShootAt(UnitController unit, float shootTime, EndShooting endShooting)
        {
            // A shot still pending is released first, so its caller is not left waiting.
            if (_endShootingDelegate != null)
                _endShootingDelegate();

            _endShootingDelegate = endShooting;
            // A dead unit ends the shot at once, without turning or animating.
            if (dead)
            {
                _endShootingDelegate();
                _endShootingDelegate = null;
                return;
            }

            StartCoroutine(RotateCoroutine(Quaternion.LookRotation(unit.transform.position - transform.position)));
            // Types missing from the timing tables are first mapped through
            // defenseUnit2battleUnit.
            var type = shootLoopTime.ContainsKey(model.type) ? model.type : Models.con.defenseUnit2battleUnit[model.type];
            var maxLoopTime = Mathf.Min(shootLoopTime[type], 2.5f);
            var maxShootTime = lastShootTime[type];
            // The end time is Floor(shootTime / loop) * loop, shortened by the gap after the
            // last shot. For a trooper with shootTime 4: loop 2.03, last shot 0.16, so 1 * 2.03 -
            // (2.03 - 0.16) = 0.16 seconds. A shootTime below one loop gives a negative value,
            // which ends shooting on the first animator update.
            _endShootTime = (Mathf.Floor(shootTime / maxLoopTime) * maxLoopTime) - (maxLoopTime - maxShootTime);
            shooting = true;
            // The animator's shooting bool stays off while running, so a shot ordered mid-run
            // starts when the run ends.
            UpdateAnimator();
        }

        private IEnumerator RotateCoroutine(Quaternion rotation)
        {
            while (rotating) yield return 0;
            rotating = true;

            var rotationProgress = 0f;
            while (rotationProgress < 1)
            {
                rotationProgress += ROTATION_SPEED * Time.deltaTime;
                // Slerp starts from the current rotation each frame, so the turn eases out, and
                // the progress clamped at 1 lands exactly on the target. At 60 fps, progress grows
                // by 0.01 per frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Math.Min(1, rotationProgress));
                UpdateUiRotation();
                yield return 0;
            }

            rotating = false;
        }

        private void UpdateAnimator()
        {
            animator.SetBool(ANIMATOR_DEAD, dead);
            // Running takes precedence over shooting.
            animator.SetBool(ANIMATOR_SHOOTING, !running && shooting);
            // Stopping ends the run animation while running stays true, so Update keeps tracking
            // the agent until arrival.
            animator.SetBool(ANIMATOR_RUNNING, running && !stopping);

            // The run sound starts only with sound enabled, but it always stops when running ends.
            if (running && _animationSound && !runAudioSource.isPlaying)
            {
                runAudioSource.Play();
            }
            else if (!running && runAudioSource.isPlaying)
            {
                runAudioSource.Stop();
            }
        }

        private void Update()
        {
            // Nothing to do unless running, or while the agent is still computing the path.
            if (!running || navMeshAgent.pathPending) return;
            if (!navMeshAgent.hasPath)
            {
                // With no path left, the run counts as finished and the unit is warped exactly
                // onto its assigned position.
                ProcessDestinationReached();
                navMeshAgent.Warp(position.transform.position);
                return;
            }

            if (_camera)
                UpdateUiRotation();
            // Checked before arrival: with a stoppingDistance of 0.5, the run animation stops from
            // 0.7 remaining and arrival fires at 0.5.
            if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance + STOP_RUNNING_OFFSET)
            {
                stopping = true;
                UpdateAnimator();
            }

            if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
            {
                ProcessDestinationReached();
            }
        }

        private void ProcessDestinationReached()
        {
            // State is cleared and the agent reset before handlers run, so a handler may start a
            // new run at once.
            running = false;
            stopping = false;
            UpdateAnimator();
            navMeshAgent.CompleteOffMeshLink();
            navMeshAgent.ResetPath();

            if (OnDestinationReached != null)
                OnDestinationReached(this);
        }

        public void ClearOnDestinationReached()
        {
            OnDestinationReached = null;
        }

        public void DeadSoundStart()
        {
            if (_animationSound)
                deadAudioSource.Play();
        }

        public void PlayShootSound()
        {
            // Stopping first restarts the clip for each new loop, and this happens even with sound
            // off.
            if (shootingAudioSource.isPlaying)
            {
                shootingAudioSource.Stop();
            }


            if (_animationSound)
                shootingAudioSource.Play();
        }

        public float GetEndShootingTime()
        {
            // Read by UnitShootStateMachine when the shoot state starts.
            return _endShootTime;
        }

        public void ShootAnimationEnd()
        {
            // Clears shooting so the animator leaves the shoot state, then releases the ShootAt
            // caller once.
            shooting = false;
            UpdateAnimator();

            if (_endShootingDelegate != null)
            {
                _endShootingDelegate();
                _endShootingDelegate = null;
            }
        }

        public void OnSootingStart()
        {
            PlayShootSound();
        }

        public void OnUnitDie()
        {
            // Same behaviour as DeadSoundStart.
            if (_animationSound)
                deadAudioSource.Play();
        }
    }
}
