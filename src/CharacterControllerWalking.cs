/*
 * Moves a character along its HexagonalPath one cell per turn, then into a shoot spot. Update
 * advances a distance cursor along the current spline at the character's speed and places the
 * character on it. At half a spline the character's current cell switches to the next cell; at its
 * end control goes to CharacterControllerWaitNextTurn, which later re-enables this controller.
 * After the last inter-cell spline the state becomes walking to the shoot zone, and the
 * destination spline for the chosen shoot spot is followed until the character is set to shooting.
 * Death or arrival events reset the indices so the character can start the path again.
 */
using UnityEngine;

public class CharacterControllerWalking : AbstractCharacterController
{
	/// <summary>
	/// Distance travelled along the current spline; reset to zero when a segment ends and when
	/// disabled.
	/// </summary>
	private float	m_CursorOnSpline		= 0.0f;
    
    [HideInInspector]
    public HexagonalPath AssociatedPath        = null;

    Animation test;
    /// <summary>
    /// Index of the cell the current spline starts from, and of that spline in oInterCellsSpline.
    /// </summary>
    private int iCurrentPoint = 0;
    /// <summary>
    /// Chosen destination spline; -1 means the destination zone has not been entered yet.
    /// </summary>
    private int iCurrentShootZone = -1;

    CharacterIconsFeedback _iconsFeedback;
    [SerializeField]
    private SimpleFx _soundEnemyLand;
    

#region MonoBehaviour Events (Awake...)

    protected override void SpecificAwake()
    {
    }
	
	void Start ()
    {
        // Subscribed once so ResetPosition can clear path progress after death or arrival.
        Character.SomethingHappenToThisCharacter += ResetPosition;
        _iconsFeedback = GetComponent<CharacterIconsFeedback>();
	}

	void OnEnable()
    {
		float fSplineLength = 0.0f;
        if (Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_WALKING)
        {
            // Walking resumes from the cell at iCurrentPoint and faces the following cell, so that
            // cell must exist.
            Character.CurrentGridCell = AssociatedPath.oCellsPath[iCurrentPoint];
            fSplineLength = AssociatedPath.oInterCellsSpline[iCurrentPoint].Length;
            if (Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_WALKING)
                GetComponent<CharacterOrientation>().SetOrientationFromGridCell(AssociatedPath.oCellsPath[iCurrentPoint], AssociatedPath.oCellsPath[iCurrentPoint+1]);
        }
    }

	void OnDisable()
    {
		m_CursorOnSpline = 0.0f;
	}

    private void HasBeenDestroyedCallback(MandoPath destroyedNode)
    {
    }

    public bool CanMove()
    {
        // A character may move only when the next cell on its path has no character in it.
        if (AssociatedPath.oCellsPath[iCurrentPoint + 1].CurrentCharacter != null)
            return false;
        return true;
    }

    void Update()
    {
        if (CavemenSingleton.InGameFlow.InGame == false)
            return;

        Vector3 pos = transform.position;
        if (Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_WALKING)
        {
            GoOnSpline();
        }
        else if (Character.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_WALKING_TOSHOOTZONE)
        {
            GoOnDestZoneSpline();
        }
    }

    /// <summary>
    /// Handles the final leg from the path end into a shoot spot of the DestinationZone on the
    /// path's object.
    /// </summary>
    void GoOnDestZoneSpline()
    {
        if (iCurrentShootZone == -1)
        {
            DestinationZone dz = AssociatedPath.GetComponent<DestinationZone>();
            dz.CharacterEntersTheDestinationZone(Character.gameObject);
            // The shoot spot comes from the character's shoot properties; -1 means the character
            // has no spot and goes back to waiting.
            iCurrentShootZone = Character.ShootProperties.shootSpot;
            if(iCurrentShootZone == -1)
            {
                Character.controller.SetNextController<CharacterControllerWaitNextTurn>();
                return;
            }
            float fSplineLength = AssociatedPath.oDestinationCellsSpline[iCurrentShootZone].Length;
            GetComponent<CharacterOrientation>().SetOrientationFromPosition(dz.transform.position, transform.position);
        }
        BaseSpline.SplineIterator oSplineIterator = AssociatedPath.oDestinationCellsSpline[iCurrentShootZone].GetIterator();
        m_CursorOnSpline += Character.speedProperties.Speed * Time.deltaTime;

        // The cursor is a distance along the spline, and positions are taken in the path's
        // transform space.
        oSplineIterator.SetOffset(m_CursorOnSpline);
        oSplineIterator.SetTransform(AssociatedPath.transform);

        Vector3 vPos = oSplineIterator.GetPosition();
        transform.position = vPos;

        // Halfway along, the character is counted as standing in its destination cell.
        if (m_CursorOnSpline >= AssociatedPath.oDestinationCellsSpline[iCurrentShootZone].Length * 0.5f)
        {
            Character.CurrentGridCell = AssociatedPath.oDestCellsPath[iCurrentShootZone];
        }

        if (m_CursorOnSpline >= AssociatedPath.oDestinationCellsSpline[iCurrentShootZone].Length)
        {
            // Reaching the end switches to shooting, so the waiting controller sets a one-turn
            // wait and then starts shooting.
            Character.CharacterState = global::Character.ECharacterState.E_CHARACTER_STATE_SHOOTING;
            Character.controller.SetNextController<CharacterControllerWaitNextTurn>();
        }
    }

    private void GoOnSpline()
    {
        if (_iconsFeedback != null)
        {
            _iconsFeedback.PrintTerrainFeedback();
        }

        BaseSpline.SplineIterator oSplineIterator = AssociatedPath.oInterCellsSpline[iCurrentPoint].GetIterator();
        m_CursorOnSpline += Character.speedProperties.Speed * Time.deltaTime;

        oSplineIterator.SetOffset(m_CursorOnSpline);
        oSplineIterator.SetTransform(AssociatedPath.transform);

        Vector3 vPos = oSplineIterator.GetPosition();
        transform.position = vPos;

        // Claiming the next cell halfway lets CanMove on other characters see it as occupied
        // before this one arrives.
        if (m_CursorOnSpline >= AssociatedPath.oInterCellsSpline[iCurrentPoint].Length * 0.5f)
        {
            Character.CurrentGridCell = AssociatedPath.oCellsPath[iCurrentPoint+1];
        }

        if (m_CursorOnSpline >= AssociatedPath.oInterCellsSpline[iCurrentPoint].Length)
        {
            GoToWaitNextTurn();
            if(_soundEnemyLand != null)
            {
                _soundEnemyLand.StartFx();
            }
            else
            {
            }
        }
    }

    private void GoToWaitNextTurn()
    {
        m_CursorOnSpline = 0.0f;
        // With three inter-cell splines, the third completed segment brings the index to 3, which
        // switches to walking to the shoot zone.
        iCurrentPoint++;
        if (iCurrentPoint >= AssociatedPath.oInterCellsSpline.Count)
        {
            Character.CharacterState = global::Character.ECharacterState.E_CHARACTER_STATE_WALKING_TOSHOOTZONE;
        }
        Character.controller.SetNextController<CharacterControllerWaitNextTurn>();
    }

    #endregion

#region AbstractCharacterController implementation

    public override void    SpecificOnPause()
    {
    }
    
    public override void    SpecificOnResume()
    {

    }

    #endregion
    private void ResetPosition(GameObject character, Character.ECharacterEventType eEventType)
    {
        // Only final death or reaching the end clears progress, so a reused character restarts at
        // the first cell.
        if (eEventType == global::Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED ||
            eEventType == global::Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END)
        {
            iCurrentPoint = 0;
            iCurrentShootZone = -1;
            Character.CurrentGridCell = null;
        }
    }
}
