using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerInput : Player
{
    /// <summary>
    /// Force touch controls for debugging purposes
    /// </summary>
    [SerializeField]
    bool mForceTouchDebug;

    /// <summary>
    /// Force auto fire off in editor, if set in unity editor
    /// </summary>
    [SerializeField]
    bool mForceNoAutoFire;

    /// <summary>
    /// Auto shoot by default
    /// </summary>
    [SerializeField]
    bool mAutoFire = true;

    /// <summary>
    /// Whether or not the player can currently move
    /// </summary>
    bool mActivated = true;

    /// <summary>
    /// Whether or not the player's engine is disabled, and thus cannot move
    /// </summary>
    bool mEngineBroken;

    /// <summary>
    /// Possible input types.
    /// </summary>
    enum InputType
    {
        Touch,
        Keyboard,
        Gamepad
    }

    /// <summary>
    ///  The type of input currently being used.
    /// </summary>
    InputType mInputType;

    /// <summary>
    /// The touch position by which the player will move towards to achieve a centered appearance; hand will not cover the player's ship.
    /// </summary>
    Vector2 touchOffset = new Vector2(1.75f, 0);

    /// <summary>
    /// The last position we intended to move to, used to support holding the ship still.
    /// </summary>
    Vector2 lastMovePos;

    /// <summary>
    /// The owner of the finger controlling the ship's movement.
    /// </summary>
    int lastMovementFingerID = -1;

    /// <summary>
    /// Whether or not the player can currently move and shoot.
    /// </summary>
    public bool Activated { get { return mActivated; } set { mActivated = value; if (!mActivated) { lastMovePos = transform.position; } } }

    /// <summary>
    /// Changing this sets the held position to the current position, so MoveTarget keeps the ship
    /// in place while the engine is broken.
    /// </summary>
    public bool EngineBroken { get { return mEngineBroken; } set { mEngineBroken = value; lastMovePos = transform.position; } }

    /// <summary>
    /// Setup the game
    /// </summary>
    #region Unity Calls
    public void Awake()
    {
        // Inspector flags are applied after this reset, so mForceNoAutoFire always wins over
        // mAutoFire.
        mAutoFire = true; // Always begin with autofire on, place before other checks

        mAutoFire &= !mForceNoAutoFire; // Turn autofire off if forced to do so in an editor

        if (mForceTouchDebug)
        {
            mInputType = InputType.Touch;
        }
    }

    public void Start()
    {
        UpdateThumb();
    }
    #endregion

    /// <summary>
    /// Whether or not the player is activated defense
    /// </summary>
    /// <returns>The player is activated their defense, if they own it</returns>
    public bool ActivatingDefense()
    {
        // In this version every input type returns false, so defense is never activated from
        // input.
        if (HUD.Instance.InBay || !mActivated)
        {
            return false;
        }

        switch (mInputType)
        {
            case InputType.Touch:
                return false;

            case InputType.Keyboard:
                return false;

            case InputType.Gamepad:
                return false;
        }

        return false;
    }

    /// <summary>
    /// Whether or not the player is activated utility
    /// </summary>
    /// <returns>The player is activated their utility, if they own it</returns>
    public bool ActivatingUtility()
    {
        if (HUD.Instance.InBay || !mActivated)
        {
            return false;
        }

        switch (mInputType)
        {
            case InputType.Touch:
                return false;

            case InputType.Keyboard:
                return false;

            case InputType.Gamepad:
                return false;
        }

        return false;
    }

    /// <summary>
    /// Returns every UI element under a screen point, using the current EventSystem.
    /// </summary>
    public List<RaycastResult> GetTouchOverGameObject(Vector2 aPos)
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = aPos;
        List<RaycastResult> raysastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, raysastResults);
        return raysastResults;
    }

    /// <summary>
    /// Get the position of the target to shoot at, returns the default if the player has not yet tapped/clicked.
    /// </summary>
    public Vector2 ShootPosition()
    {
        Vector2 targetPosition = Vector2.zero;

        // Nothing to shoot at while in the bay or deactivated
        if (HUD.Instance.InBay || !mActivated)
        {
            return targetPosition;
        }

        // If we are autofiring, return the default position infront of the ship
        if (mAutoFire)
        {
            // Autofire aims at a fixed point 6 units in front of the ship, whatever the input
            // type.
            targetPosition = (Vector2)Player.Instance.transform.position;
            targetPosition += new Vector2(6.0f, 0);
            return targetPosition;
        }

        switch (mInputType)
        {
            case InputType.Touch:
                return new Vector2(0, 0);

            case InputType.Keyboard:
                if (Input.GetMouseButton(0))
                {
                    targetPosition = (Vector2)Player.Instance.transform.position;
                    targetPosition += new Vector2(6.0f, 0);
                    return targetPosition;
                }
                else
                {
                    return new Vector2(0, 0);
                }

            case InputType.Gamepad:
                return new Vector2(0, 0);
        }

        return new Vector2(0, 0);
    }

    public void UpdateThumb()
    {
        // Creates the setting on first run; 0 selects the right-thumb offset.
        if (!UnityEngine.PlayerPrefs.HasKey("player_pos"))
        {
            UnityEngine.PlayerPrefs.SetInt("player_pos", 0);
        }

        if (UnityEngine.PlayerPrefs.GetInt("player_pos") == 0)
        {
            touchOffset = new Vector2(1.5f, 0);  // Position of right thumb
        }
        else
        {
            touchOffset = new Vector2(0.5f, 0);  // Position of left thumb
        }
    }

    /// <summary>
    /// Report the target position to move towards, or the last position if not moving.
    /// </summary>
    public Vector2 MoveTarget()
    {
        // If the engine is disabled, we can not move
        if (mEngineBroken)
        {
            return lastMovePos;
        }

        // If in the bay, return the position towards the bay regardless of other input
        if (HUD.Instance.InBay)
        {
            // In the bay, the ship is always steered to 75% of the screen's left extent, and all
            // other input is ignored.
            lastMovePos = new Vector2(GameManager.Instance.ScreenExtents.x * -0.75f,
                0);

            return lastMovePos;
        }

        // A deactivated ship holds the position stored when it was deactivated
        if (!mActivated)
        {
            return lastMovePos;
        }

        switch (mInputType)
        {
            case InputType.Touch:
                // Check each touch to try and find one that does not have an event overlayed on it
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    // Filter for touchs that have ended
                    Touch touch = Input.GetTouch(i);
                    // Ended or canceled touches cannot take or keep control of the ship.
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        continue;
                    }

                    // Get the world point position of this touch
                    Vector3 movePos = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x,
                                                                                            touch.position.y,
                                                                                            0));
                    // If we don't have a finger ID holding down the left joystick
                    if (lastMovementFingerID == -1)
                    {
                        // and this finger ID is not holding down a gui object and is near the player
                        if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId) && Vector2.Distance(Player.Instance.transform.position, movePos) < 8.0f)
                        {
                            // and move! Also, set the finger ID.
                            lastMovementFingerID = touch.fingerId;
                            // The offset moves the ship away from the finger so the thumb does not
                            // cover it.
                            lastMovePos = new Vector2(movePos.x, movePos.y) + touchOffset;

                            return lastMovePos;
                        }
                        // Otherwise (if we (already/still) have a finger)
                    }
                    else
                    {
                        // if (the controlling finger stayed down from last frame)
                        if (touch.fingerId == lastMovementFingerID)
                        {
                            // Move with them...
                            lastMovePos = new Vector2(movePos.x, movePos.y) + touchOffset;

                            return lastMovePos;
                        }
                        // Otherwise, the controlling finger was pulled even though other touches still exist
                        // No action
                    }
                }

                // Default to don't move
                lastMovementFingerID = -1;

                break;

            case InputType.Keyboard:
                if (Input.GetMouseButton(1))
                {
                    Vector3 newDestinationPosition = Input.mousePosition;
                    newDestinationPosition.z = Player.Instance.transform.position.z;
                    newDestinationPosition = UnityEngine.Camera.main.ScreenToWorldPoint(newDestinationPosition);
                    lastMovePos = new Vector2(newDestinationPosition.x, newDestinationPosition.y);
                    return lastMovePos;
                }
                else
                {
                    // Keys set the target 2.3 units from the current position on each axis.
                    // Opposite keys both apply, and the later line wins: S over W, A over D.
                    lastMovePos = transform.position;
                    float distance = 2.3f;
                    if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) { lastMovePos.y = transform.position.y + distance; }
                    if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) { lastMovePos.y = transform.position.y - distance; }
                    if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) { lastMovePos.x = transform.position.x + distance; }
                    if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) { lastMovePos.x = transform.position.x - distance; }
                }

                break;

            case InputType.Gamepad:
                break;
        }

        // A zero target is treated as unset, so the ship holds its current position; the world
        // origin itself can never be used as a target.
        return (lastMovePos != default(Vector2) ? lastMovePos : new Vector2(transform.position.x, transform.position.y));
    }

    /// <summary>
    /// If we are trying to use utility item 1
    /// </summary>
    public bool UseItem1()
    {
        switch (mInputType)
        {
            case InputType.Touch:
                break;

            case InputType.Keyboard:
                return Input.GetKey(KeyCode.E);

            case InputType.Gamepad:
                break;
        }

        return false;  // No key maps to use item 1
    }

    /// <summary>
    /// If we are trying to use utility item 2
    /// </summary>
    public bool UseItem2()
    {
        switch (mInputType)
        {
            case InputType.Touch:
                break;

            case InputType.Keyboard:
                return Input.GetKey(KeyCode.Q);

            case InputType.Gamepad:
                break;
        }

        return false;  // No key maps to use item 2
    }
}
