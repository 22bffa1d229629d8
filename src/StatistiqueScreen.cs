/*
 * Builds the statistics list. onSwitchMiddle adds one StatistiqueItem under the grid for each key
 * in StaticGameData.Statistiques, and onSwitchFinishExit destroys those items.
 */
using UnityEngine;
using System.Collections.Generic;
using Valbezo.UI;
using Valbezo.Game;

public class StatistiqueScreen : MonoBehaviour {

	[SerializeField]
	private UIGrid _gridPannel;
	[SerializeField]
	private GameObject _statsItemPrefab;
	[SerializeField]
	private UIPanel _profilPanel;

	private List<StatistiqueItem> statsItem = new List<StatistiqueItem>();

	private void onSwitchFinishExit()
	{
		foreach(StatistiqueItem itemGo in statsItem)
			GameObject.Destroy(itemGo .gameObject);
	}

	private void onSwitchMiddle()
	{
		statsItem = new List<StatistiqueItem>();
		foreach (string name in StaticGameData.Statistiques)
		{
			StatistiqueItem item = null;
			item = NGUITools.AddChild(_gridPannel.gameObject, _statsItemPrefab.gameObject).GetComponent<StatistiqueItem>();
			item.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			item.transform.localScale = Vector3.one;

			item.Init(name);

			statsItem.Add(item);
		}	

		// This runs after the items are added, so GetComponentsInChildren also finds their drag
		// contents and points each at the scroll view; Reposition then lays out the grid.
		UIDraggablePanel	scrollView = GetComponentInChildren<UIDraggablePanel>();
		UIDragPanelContents[] arr = GetComponentsInChildren<UIDragPanelContents>();
		foreach(UIDragPanelContents item in arr)
		{
			item.draggablePanel = scrollView;
		}

		_gridPannel.Reposition();
	}
}
