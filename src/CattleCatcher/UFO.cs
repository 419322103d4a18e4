/*
 * Drives the UFO through one catch attempt as a state machine over UFOStatus. The player moves it
 * along X, then Z, then turns its arms, confirming each step with the OK button. It then descends,
 * closes its arms, rises, signals GameController, flies home, opens its arms and resets. NextStep
 * advances one enum value at a time, and Update checks every status each frame. HandleMoveTask and
 * HandleRotateTask share one accelerating _velocity, which StopMoving zeroes at each step change.
 */
using UnityEngine;

namespace CattleCatcher
{
    public class UFO : MonoBehaviour
    {
        public GameController _gameController;

        public GameObject _arms;
        public Arm _leftArm;
        public Arm _rightArm;
        public GameObject _moveArrow_X;
        public GameObject _moveArrow_Z;
        public GameObject _rotateArrow;
        public ControlPanel _controlPanel;
        public GameObject _ufoBody;
        /// <summary>
        /// Absolute world Y where the descent stops; unlike home, it is not offset by the fence
        /// position.
        /// </summary>
        public float _lowest_positionY = 1.44f;

        private UFOStatus _status = UFOStatus.moveX;

        /// <summary>
        /// Speed is distance per frame, not per second: it grows by 0.04 each second up to 0.06,
        /// reaching the cap after 1.5 s.
        /// </summary>
        const float ACCELERATION = 0.04f;
        const float MAX_VELOCITY = 0.06f;

        /// <summary>
        /// Rotation speed is degrees per frame, growing by 0.8 each second up to 3, reaching the
        /// cap after 3.75 s.
        /// </summary>
        const float ROTATE_ACCELERATION = 0.8f;
        const float ROTATE_MAX_VELOCITY = 3.0f;

        /// <summary>
        /// Horizontal limits applied to X and Z in HandleMoveTask; Y has no limit.
        /// </summary>
        const float MIN_X = -20;
        const float MAX_X = 20;

        const float MIN_Z = -20;
        const float MAX_Z = 20;

        /// <summary>
        /// Shared by movement and rotation; each step change and each button release sets it back
        /// to 0, so every move starts slow.
        /// </summary>
        float _velocity = 0;
        /// <summary>
        /// Per-axis direction factors for the trip home, each between -1 and 1, computed in
        /// NextStep.
        /// </summary>
        float _goHomeVelocityX;
        float _goHomeVelocityZ;
        /// <summary>
        /// Counts seconds within the timed steps; NextStep zeroes it.
        /// </summary>
        double _eventTimer = 0;
        Vector3 _homePosition;

        public bool _isMoveButtonPressed = false;
        public float _buttonMoveAxis = 0;

        bool _firstMoveFlag = true;

        public UFO()
        {
            // Home starts 7 units up; OffsetHomePosition adds the fence position to it.
            _homePosition = new Vector3(0.0f, 7.0f, 0.0f);
        }

        void Awake()
        {
        }

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // UFO body回して
            _ufoBody.transform.Rotate(new Vector3(0, 1, 0), 10 * Time.deltaTime);

            // The blocks run in order, so when one calls NextStep, a later block can act on the
            // new status in the same frame.
            if (_status == UFOStatus.moveX && _buttonMoveAxis != 0)
            {
                HandleMoveTask(_buttonMoveAxis, 0, 0);
            }

            if (_status == UFOStatus.moveZ && _buttonMoveAxis != 0)
            {
                HandleMoveTask(0, 0, _buttonMoveAxis);
            }

            if (_status == UFOStatus.rotate && _buttonMoveAxis != 0)
            {
                HandleRotateTask(_buttonMoveAxis);
            }

            // Descends until at or below the lowest height, then snaps to it exactly and moves on
            // to closing the arms.
            if (_status == UFOStatus.down)
            {
                Vector3 pos = HandleMoveTask(0, -1, 0);

                if (pos.y <= _lowest_positionY)
                {
                    StopMoving();
                    pos.y = _lowest_positionY;
                    transform.position = pos;

                    NextStep();
                }
            }

            if (_status == UFOStatus.closeArm)
            {
                // The arms get 3 s to close before the rise.
                _eventTimer += Time.deltaTime;
                if (_eventTimer >= 3)
                {
                    NextStep();
                }
            }

            if (_status == UFOStatus.up)
            {
                // Rises to home height and snaps to it to end the step.
                Vector3 pos = HandleMoveTask(0, 1, 0);

                if (pos.y >= _homePosition.y)
                {
                    StopMoving();
                    pos.y = _homePosition.y;
                    transform.position = pos;

                    NextStep();
                }
            }

            // Holds 1.5 s in the air; GameController was told on entering this step to watch the
            // cattle fall.
            if (_status == UFOStatus.waitAfterUp)
            {
                _eventTimer += Time.deltaTime;
                if (_eventTimer >= 1.5f)
                {
                    NextStep();
                }
            }

            if (_status == UFOStatus.backToHome)
            {
                // Each axis moves at _velocity times its factor; an axis counts as arrived once it
                // reaches or passes home, and it is then snapped there.
                Vector3 pos = HandleMoveTask(_goHomeVelocityX, 0, _goHomeVelocityZ);
                bool arrived = true;

                if (_goHomeVelocityX < 0)
                {
                    if (pos.x <= _homePosition.x)
                    {
                        pos.x = _homePosition.x;
                    }
                    else
                    {
                        arrived = false;
                    }
                }
                else
                {
                    // This branch also covers a zero factor: a position already equal to home
                    // passes the >= test.
                    if (pos.x >= _homePosition.x)
                    {
                        pos.x = _homePosition.x;
                    }
                    else
                    {
                        arrived = false;
                    }
                }

                if (_goHomeVelocityZ < 0)
                {
                    if (pos.z <= _homePosition.z)
                    {
                        pos.z = _homePosition.z;
                    }
                    else
                    {
                        arrived = false;
                    }
                }
                else
                {
                    if (pos.z >= _homePosition.z)
                    {
                        pos.z = _homePosition.z;
                    }
                    else
                    {
                        arrived = false;
                    }
                }

                transform.position = pos;

                if (arrived)
                {
                    NextStep();
                }
            }

            if (_status == UFOStatus.waitAfterHome)
            {
                _eventTimer += Time.deltaTime;
                if (_eventTimer >= 1)
                {
                    NextStep();
                }
            }

            if (_status == UFOStatus.openArm)
            {
                _eventTimer += Time.deltaTime;
                if (_eventTimer >= 3)
                {
                    NextStep();
                }
            }

            // Reset sends the state back to moveX, so the sequence repeats.
            if (_status == UFOStatus.afterSession)
            {
                Reset();
            }
        }

        void StopMoving()
        {
            _velocity = 0;
            _buttonMoveAxis = 0;
        }

        /// <summary>
        /// Moves by each axis times the current speed, clamps X and Z, writes the new position and
        /// returns it so callers can test and snap it.
        /// </summary>
        Vector3 HandleMoveTask(float xAxis, float yAxis, float zAxis)
        {
            Vector3 ret = transform.position;

            if (_velocity < MAX_VELOCITY)
            {
                _velocity += ACCELERATION * Time.deltaTime;
                if (_velocity >= MAX_VELOCITY)
                {
                    _velocity = MAX_VELOCITY;
                }
            }

            ret.x += xAxis * _velocity;
            ret.y += yAxis * _velocity;
            ret.z += zAxis * _velocity;

            ret.x = Mathf.Clamp(ret.x, MIN_X, MAX_X);
            ret.z = Mathf.Clamp(ret.z, MIN_Z, MAX_Z);

            transform.position = ret;

            return ret;

        }

        /// <summary>
        /// Turns only the arms, about their up axis, by yAxis times the current speed.
        /// </summary>
        void HandleRotateTask(float yAxis)
        {
            if (_velocity < ROTATE_MAX_VELOCITY)
            {
                _velocity += ROTATE_ACCELERATION * Time.deltaTime;
                if (_velocity >= ROTATE_MAX_VELOCITY)
                {
                    _velocity = ROTATE_MAX_VELOCITY;
                }
            }

            _arms.transform.Rotate(new Vector3(0, 1, 0), yAxis * _velocity);
        }

        public void MoveButtonDown(float moveDirection)
        {
            // Direction input is ignored outside the three player-controlled steps.
            if (_status == UFOStatus.moveX ||
                _status == UFOStatus.moveZ ||
                _status == UFOStatus.rotate)
            {
                _buttonMoveAxis = moveDirection;
            }
        }
        public void MoveButtonUp()
        {
            StopMoving();
        }

        public void OKButtonTapped()
        {
            if (_status == UFOStatus.moveX ||
                _status == UFOStatus.moveZ ||
                _status == UFOStatus.rotate)
            {
                // Leaving rotate starts the automatic part, so the control panel is hidden.
                if (_status == UFOStatus.rotate)
                {
                    _controlPanel.gameObject.SetActive(false);
                }
                NextStep();
            }
        }

        public void Reset()
        {
            _status = UFOStatus.moveX;

            transform.position = _homePosition;

            _leftArm.Reset();
            _rightArm.Reset();

            _moveArrow_X.gameObject.SetActive(true);
            _moveArrow_Z.gameObject.SetActive(false);
            _rotateArrow.gameObject.SetActive(false);
            _controlPanel.gameObject.SetActive(true);
            _controlPanel.ChangeStatus(ControlPanelStatus.moveX);

            _firstMoveFlag = true;
        }

        void NextStep()
        {
            StopMoving();

            // Steps to the next enum value; afterSession is never stepped past, because Update
            // answers it with Reset.
            _status = (UFOStatus)((int)_status + 1);

            _eventTimer = 0;

            if (_status == UFOStatus.moveZ)
            {
                _moveArrow_X.gameObject.SetActive(false);
                _moveArrow_Z.gameObject.SetActive(true);
                _controlPanel.ChangeStatus(ControlPanelStatus.moveZ);
            }

            if (_status == UFOStatus.rotate)
            {
                _moveArrow_Z.gameObject.SetActive(false);
                _rotateArrow.gameObject.SetActive(true);
                _controlPanel.ChangeStatus(ControlPanelStatus.rotate);
            }

            if (_status == UFOStatus.down)
            {
                _rotateArrow.gameObject.SetActive(false);
                _controlPanel.ChangeStatus(ControlPanelStatus.disable);
            }

            if (_status == UFOStatus.closeArm)
            {
                _leftArm.Close();
                _rightArm.Close();
            }

            if (_status == UFOStatus.waitAfterUp)
            {
                // Tells GameController to start watching the cattle's height.
                _gameController.SetCattleMayBeInTheSky();
            }

            if (_status == UFOStatus.backToHome)
            {
                // Distance to home on each axis; its sign sets the factor, and the value is made
                // positive for the ratio below.
                float dirX = _homePosition.x - transform.position.x;
                float dirZ = _homePosition.z - transform.position.z;
                _goHomeVelocityX = 0;
                _goHomeVelocityZ = 0;
                if (dirX > 0)
                {
                    _goHomeVelocityX = 1;
                }
                else if (dirX < 0)
                {
                    _goHomeVelocityX = -1;
                    dirX *= -1;
                }

                if (dirZ > 0)
                {
                    _goHomeVelocityZ = 1;
                }
                else if (dirZ < 0)
                {
                    _goHomeVelocityZ = -1;
                    dirZ *= -1;
                }

                // Scales the shorter axis so both arrive together; e.g. dirX 2 and dirZ 4 give
                // factors 0.5 and 1, so X covers 2 while Z covers 4. Equal distances keep both
                // factors at 1.
                if (dirX != 0 && dirZ != 0)
                {
                    if (dirX < dirZ)
                    {
                        _goHomeVelocityX *= dirX / dirZ;
                    }
                    else if (dirX > dirZ)
                    {
                        _goHomeVelocityZ *= dirZ / dirX;
                    }
                }
            }

            if (_status == UFOStatus.openArm)
            {
                _leftArm.Open();
                _rightArm.Open();
            }
        }

        /// <summary>
        /// Adds to the current home, so calling it twice adds the offset twice.
        /// </summary>
        public void OffsetHomePosition(Vector3 offset)
        {
            _homePosition += offset;
            transform.position = _homePosition;
        }

    }

    /// <summary>
    /// NextStep increments the value, so this list's order is the order of the steps.
    /// </summary>
    public enum UFOStatus { moveX, moveZ, rotate, down, closeArm, up, waitAfterUp, backToHome, waitAfterHome, openArm, afterSession }
}
