using UnityEngine;

/// <summary>
/// Drops the loot of each enemy that dies: its loot table decides what, if anything, and the
/// lootable of that kind comes from a pool, falls from the enemy to the ground beside it and goes
/// back to the pool when it is done.
/// </summary>
public class LootDropManager : MonoBehaviour
{
  [SerializeField]
  private GameObject _foodTokenPrefab;
  [SerializeField]
  private GameObject _stoneCoinsTokenPrefab;
  [SerializeField]
  private GameObject _longerPowerTokenPrefab;
  [SerializeField]
  private GameObject _powerCardPrefab;
  [SerializeField]
  private GameObject _passiveCardPrefab;

  [SerializeField]
  private int _poolSize = 4;
  [SerializeField]
  private float _dropDistance = 1f;
  [SerializeField]
  private float _dropDuration = 0.8f;
  [SerializeField]
  private float _gravity = 9.81f;

  private Pool _foodTokenPool;
  private Pool _stoneCoinsTokenPool;
  private Pool _longerPowerTokenPool;
  private Pool _powerCardPool;
  private Pool _passiveCardPool;

  public event System.Action<LootItem, ILootableItemController> LootHasDroppedEvent;
  public event System.Action<ILootableItemController> LootHasGoneEvent;

  private void Start()
  {
    _foodTokenPool = CreatePool(_foodTokenPrefab);
    _stoneCoinsTokenPool = CreatePool(_stoneCoinsTokenPrefab);
    _longerPowerTokenPool = CreatePool(_longerPowerTokenPrefab);
    _powerCardPool = CreatePool(_powerCardPrefab);
    _passiveCardPool = CreatePool(_passiveCardPrefab);
  }

  private Pool CreatePool(GameObject prefab)
  {
    Pool pool = new Pool();
    pool.PoolSize = _poolSize;
    pool.AutoGrowablePool = true;
    pool.Prefab = prefab;
    pool.Start(this.gameObject, Pool.DeactivateBasicFunction, Pool.ActivateBasicFunction, Pool.DeactivateBasicFunction);
    return pool;
  }

  private void OnEnable()
  {
    Character.OnDieAction += CharacterHasDied;
  }

  private void OnDisable()
  {
    Character.OnDieAction -= CharacterHasDied;
  }

  private void CharacterHasDied(Character character)
  {
    LootTable table = character.GetCharacterLootTable();
    if (table == null)
    {
      return;
    }

    LootItem item = table.DrawLoot();
    if (item == null)
    {
      return;
    }

    ILootableItemController lootable = GetLootable(item);
    Vector3 start = character.transform.position;
    float angle = Random.Range(0f, 2f * Mathf.PI);
    Vector3 end = start + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * _dropDistance;
    // On the ground (y = 0, where the drop's arc ends), even when the enemy died in a jump.
    end.y = 0f;
    lootable.transform.position = start;
    lootable.StartDropping(start, end, _dropDuration, _gravity);

    if (LootHasDroppedEvent != null)
    {
      LootHasDroppedEvent(item, lootable);
    }
  }

  private ILootableItemController GetLootable(LootItem item)
  {
    if (item is FoodToken)
    {
      LootableFoodTokenController food = _foodTokenPool.GetInstance().GetComponent<LootableFoodTokenController>();
      food.Init((FoodToken)item, DisposeTo(_foodTokenPool));
      return food;
    }
    if (item is StoneCoinsToken)
    {
      LootableStoneCoinsTokenController coins = _stoneCoinsTokenPool.GetInstance().GetComponent<LootableStoneCoinsTokenController>();
      coins.Init((StoneCoinsToken)item, DisposeTo(_stoneCoinsTokenPool));
      return coins;
    }
    if (item is LongerPowerToken)
    {
      LootableLongerPowerTokenController longer = _longerPowerTokenPool.GetInstance().GetComponent<LootableLongerPowerTokenController>();
      longer.Init((LongerPowerToken)item, DisposeTo(_longerPowerTokenPool));
      return longer;
    }
    if (item is PowerCard)
    {
      LootablePowerCardController power = _powerCardPool.GetInstance().GetComponent<LootablePowerCardController>();
      power.Init((PowerCard)item, DisposeTo(_powerCardPool));
      return power;
    }
    LootablePassiveCardController passive = _passiveCardPool.GetInstance().GetComponent<LootablePassiveCardController>();
    passive.Init((PassiveCard)item, DisposeTo(_passiveCardPool));
    return passive;
  }

  /// <summary>
  /// Gives a lootable that is done back to its pool, and tells who follows the loot.
  /// </summary>
  private Pool.DisposeCallback DisposeTo(Pool pool)
  {
    return delegate (GameObject go)
    {
      pool.DisposeInstance(go);
      if (LootHasGoneEvent != null)
      {
        LootHasGoneEvent(go.GetComponent<ILootableItemController>());
      }
    };
  }
}
