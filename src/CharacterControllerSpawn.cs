/*
 * Drops a newly placed character from the sky onto the first cell of its walking path. OnEnable
 * reads the path from CharacterControllerWalking, places the character at the sky height above
 * that cell and works out a fall speed. Update lowers it each frame until it reaches the cell,
 * then snaps it there, hands over to CharacterControllerWaitNextTurn and raises the static
 * UnitHasSpawn event.
 */
using UnityEngine;
using Assets.CavemenWars.Scripts.Events;

public class CharacterControllerSpawn: AbstractCharacterController
{
    public delegate void SpawnUnit(Character ch);

    /// <summary>
    /// Static, so any listener hears every character that lands.
    /// </summary>
    public static event SpawnUnit UnitHasSpawn;

    private Vector3 _start = new Vector3(0, 0, 0);
    private Vector3 _end = new Vector3(0, 0, 0);
    private Vector3 _pos = new Vector3(0, 0, 0);
    
    private float _speed;
    private bool _falling = false;

    [SerializeField] private float _timeToFall = 0.8f;
    /// <summary>
    /// World height the fall starts from.
    /// </summary>
    [SerializeField] private float _heightSky = 10; 

    public override void SpecificOnPause()
    {

    }

    public override void SpecificOnResume()
    {

    }

    private void Start()
    {
    }

    private void Update()
    {
        if (CavemenSingleton.InGameFlow.InGame == false)
            return;
        if (_falling)
        {
            _pos.y -= _speed * Time.deltaTime;
            Character.transform.position = _pos;
            // The renderer is turned on only once the fall is under way.
            Character.EnnemyRenderer.enabled = true;
            // Landing is detected by passing the target height, then the position snaps to the
            // exact cell to remove any overshoot.
            if (_pos.y <= _end.y)
            {
                _falling = false;
                Character.transform.position = _end;
                Character.controller.SetNextController<CharacterControllerWaitNextTurn>();
                if (UnitHasSpawn != null)
                    UnitHasSpawn(Character);
            }
        }
    }

    private Vector3 GetPositionSky(Vector3 end)
    {
        Vector3 v = CavemenSingleton.CameraControllerInstance.camera.WorldToViewportPoint(end);
        v.y = 1.1f;
        return CavemenSingleton.CameraControllerInstance.camera.ViewportToWorldPoint(v);
    }

    private void OnEnable()
    {
        CharacterControllerWalking cosw = Character.GetComponent<CharacterControllerWalking>();
        // The path must have at least two cells: cell 0 is the landing spot and cell 1 sets the
        // facing.
        _end = cosw.AssociatedPath.oCellsPath[0].transform.position;
        Character.CurrentGridCell = cosw.AssociatedPath.oCellsPath[0];
        Character.Started = true;
        GetComponent<CharacterOrientation>().SetOrientationFromPosition(_end, cosw.AssociatedPath.oCellsPath[1].transform.position);

        _start = _end;
        _start.y = _heightSky;

        // Speed is chosen so the fall lasts _timeToFall: with the cell at height 0, a sky height
        // of 10 and 0.8 seconds, the speed is 12.5 units per second.
        _speed = (_start - _end).magnitude / _timeToFall;

        _pos = _start;
        Character.transform.position = _start;

       _falling = true;
    }
}
