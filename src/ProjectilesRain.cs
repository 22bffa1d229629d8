using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Fires a fixed number of bullets spread evenly over a duration onto random cells of a hex area,
/// then raises RainHasEnded.
/// </summary>
public class ProjectilesRain : MonoBehaviour
{  
	[SerializeField]
	SimpleFx _soundGlobal = null;
	
	private float _durationRain = 5;
	private int _nbBulletRain = 20;
	private PowerController _powerControl = null;
	//each bullet on the field to simulate the effect of rain
	[SerializeField]
	Pool _explosionDetectionPool = new Pool();
	//radius of launch 
	private float _radius = 10; 
	private GridCell _centerCell = null;
	private PowerController.EPowerType _type = PowerController.EPowerType.E_GLOBAL;
	private List<GridCell> _workArea = new List<GridCell>();
	//HashSet -> test to see if a cell is in general without having to iterate on them
	private HashSet<GridCell> _workAreaDict = new HashSet<GridCell>();
	//For global power you want some cells to be more selected than other -> cells on the level are selected more
	private List<GridCell> _cellsOnPath = new List<GridCell>();
	private List<GridCell> _cellsNotOnPath = new List<GridCell>();

	//how many bullets have been fired
	private int _nbActiveBullets = 0;
	private int _nbBulletsHaveBeenLaunch = 0;

	private GameplayTimer _timerBetweenBullet = new GameplayTimer();

	private bool _launching = false;

	public System.Action<PowerController.EPowerType> RainHasEnded;

	void Awake()
	{
		CavemenSingleton.ProjectilesRainManager = this;
	}

	void OnDestroy()
	{
		CavemenSingleton.ProjectilesRainManager = null;
	}

	void InitExplosion(GameObject go)
	{
		go.GetComponent<SphereCollider>().radius = 1;
		Pool.DeactivateBasicFunction(go);
	}

	void Start()
	{
		InitTimer();
		_timerBetweenBullet.Init();
		_explosionDetectionPool.Start(this.gameObject, new Pool.Initializer(InitExplosion), Pool.ActivateBasicFunction, Pool.DeactivateBasicFunction);
	}

	void InitTimer()
	{
		// Spacing between shots, e.g. 5 s / 20 bullets = 0.25 s; a bullet count of zero divides by
		// zero.
		_timerBetweenBullet.TimerDuration = _durationRain / (float)_nbBulletRain;
	}

	public bool Launching
	{
		get { return _launching; }
	}

	public GameObject GetExplosionInstance()
	{
		return _explosionDetectionPool.GetInstance();
	}

	public void DisposeExplosionInstance(GameObject sender)
	{
		_explosionDetectionPool.DisposeInstance(sender.gameObject);
	}

	void Update()
	{
		// The rain pauses outside gameplay; the timer is not advanced meanwhile.
		if( !CavemenSingleton.InGameFlow.InGame )
        {
            return;
        }

		if (_launching)
		{
			_timerBetweenBullet.Update();
			if (!_timerBetweenBullet.inTimer && CurrentlyRaining())
			{
				ShootOneBullet();
			}
			else if (!CurrentlyRaining())
			{
				if (RainHasEnded != null)
				{
					RainHasEnded(_type);
				}
				_launching = false;
			}
		}
	}

	private bool CurrentlyRaining()
	{
		return _nbBulletsHaveBeenLaunch < _nbBulletRain;
	}

	private GridCell GetCellRandomly()
	{
		// Assumes a non-empty work area; an empty area throws here.
		int index = Random.Range(0, _workArea.Count);
		return _workArea[index];
	}

	//for global power get cell depending on plant path from the level
	private GridCell GetCellDependingOnPath()
	{
		// Values 0..79 of 0..99 give an 80% chance to pick a path cell; the fallback draws from
		// the whole area, which may itself land on the path.
		int proba = Random.Range(0, 100);
		//80% of chance to get a cell on the path
		if (proba < 80 && _cellsOnPath.Count > 0)
		{
			return _cellsOnPath[Random.Range(0, _cellsOnPath.Count)];
		}
		return _workArea[Random.Range(0, _workArea.Count)];
	}

	/// <summary>
	/// Collects path cells lying inside the work area; a cell on several paths is added once per
	/// path, weighting it higher.
	/// </summary>
	private void GetGridCellsPath()
	{
		_cellsOnPath.Clear();
		GameObject level = CavemenSingleton.LevelManager.GetLevelPrefab();
		//get all path in the level
		HexagonalPath[] pathTable = level.GetComponentsInChildren<HexagonalPath>();
		foreach(HexagonalPath path in pathTable)
		{
			foreach(GridCell cell in path.oCellsPath)
			{
				//do the cell correspond to the working area of the global power
				if (_workAreaDict.Contains(cell))
				{
					_cellsOnPath.Add(cell);
				}
			}
		}
	}
    
    //launch global or platform
	public void MakeRainFall(PowerController powerControl, float radius, GridCell centerCell, float duration, int nbBullet, PowerController.EPowerType type)
	{
		if (!_launching)
		{
			_type = type;
			_durationRain = duration;
			_nbBulletRain = nbBullet;
			InitTimer();
		}
		MakeRainFall(powerControl, radius, centerCell);
	}

	public void MakeRainFall(PowerController powerControl, float radius, GridCell centerCell)
	{
		// A rain already in progress ignores new requests, including their type, duration and
		// count overrides.
		if (!_launching)
		{
			_powerControl = powerControl;
			_radius = radius;
			_centerCell = centerCell;

			_workArea = new List<GridCell>(CavemenSingleton.HexagonalGrid.GetCellsFromArea(_centerCell, _radius));
			// Set copy gives constant-time membership tests in GetGridCellsPath.
			_workAreaDict = new HashSet<GridCell>(_workArea);

			if (_type == PowerController.EPowerType.E_GLOBAL)
			{
				GetGridCellsPath();
			}

			_launching = true;
			_nbBulletsHaveBeenLaunch = 0;

			if (_type == PowerController.EPowerType.E_GLOBAL)
			{
				PlayGlobalPowerSound();
			}

			// The first bullet fires immediately; the rest wait for the timer.
			ShootOneBullet();
		}
	}

	void ShootOneBullet()
	{
		// Counted before firing, so CurrentlyRaining already reflects this shot.
		_nbBulletsHaveBeenLaunch++;
		_timerBetweenBullet.StartTimer();

		GridCell cell = null;
		if (_type == PowerController.EPowerType.E_GLOBAL)
		{
			cell = GetCellDependingOnPath();
		}
		else
		{
			cell = GetCellRandomly();
		}

		_powerControl.LaunchPowerEffectForRain(cell.transform.position, _type);
	}

	public void PlayGlobalPowerSound()
	{
		if(_soundGlobal != null)
		{
			_soundGlobal.StartFx();
		}
	}
}
