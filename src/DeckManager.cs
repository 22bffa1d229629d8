using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's deck: the power cards set in the scene and the cards looted since. Each power card
/// runs through its own PowerController; one of them is selected and is the power the gestures and
/// the automatic defence launch. The selected card is activated, and when its duration is spent it
/// leaves the deck and the next power card is selected.
/// </summary>
public class DeckManager : MonoBehaviour
{
  [SerializeField]
  private List<PowerCard> _powerCards = new List<PowerCard>();
  private List<PassiveCard> _passiveCards = new List<PassiveCard>();

  private List<PowerController> _powerControllers = new List<PowerController>();
  private PowerController _selectedPower = null;

  public List<PowerCard> PowerCards
  {
    get { return _powerCards; }
  }

  public List<PassiveCard> PassiveCards
  {
    get { return _passiveCards; }
  }

  private void Awake()
  {
    CavemenSingleton.DeckManager = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.DeckManager == this)
    {
      CavemenSingleton.DeckManager = null;
    }
  }

  /// <summary>
  /// Controllers are made here, once every manager they read in Init has run its Awake.
  /// </summary>
  private void Start()
  {
    foreach (PowerCard card in _powerCards)
    {
      AddPowerController(card);
    }
    if (_selectedPower == null)
    {
      SelectNextPower();
    }
  }

  private void Update()
  {
    if (!CavemenSingleton.InGameFlow.InGame)
    {
      return;
    }

    // A copy, because a card spent during its update leaves the list.
    List<PowerController> controllers = new List<PowerController>(_powerControllers);
    foreach (PowerController controller in controllers)
    {
      controller.Update();
    }
  }

  public PowerController GetSelectedPower()
  {
    return _selectedPower;
  }

  public bool IsSomethingSelected()
  {
    return _selectedPower != null;
  }

  /// <summary>
  /// A power card joins the deck with its own controller, and is selected when no card is; a
  /// passive card is kept with the passive cards.
  /// </summary>
  public void AddCardToDeck(LootItem item)
  {
    PowerCard powerCard = item as PowerCard;
    if (powerCard != null)
    {
      _powerCards.Add(powerCard);
      AddPowerController(powerCard);
      if (_selectedPower == null)
      {
        SelectNextPower();
      }
      return;
    }

    PassiveCard passiveCard = item as PassiveCard;
    if (passiveCard != null)
    {
      _passiveCards.Add(passiveCard);
      return;
    }

    Debug.LogError("[DeckManager] Only power and passive cards go to the deck: " + item);
  }

  private void AddPowerController(PowerCard card)
  {
    PowerController controller = new PowerController();
    controller.Item = card;
    controller.Init();
    _powerControllers.Add(controller);
  }

  private void SelectNextPower()
  {
    _selectedPower = null;
    if (_powerControllers.Count > 0)
    {
      _selectedPower = _powerControllers[0];
      _selectedPower.Activate(PowerCardSpent);
    }
  }

  /// <summary>
  /// Called by the card's duration timer; a card already gone from the deck is ignored, since a
  /// card activated twice calls back twice.
  /// </summary>
  private void PowerCardSpent(LootItemController spentController)
  {
    PowerController controller = spentController as PowerController;
    if (controller == null || !_powerControllers.Contains(controller))
    {
      return;
    }

    controller.Desactivate();
    _powerControllers.Remove(controller);
    _powerCards.Remove(controller.Card);

    if (_selectedPower == controller)
    {
      SelectNextPower();
    }
  }
}
