/*
 * Shows a paged ranking list for the selected survival difficulty. Choosing a difficulty that
 * differs from the current one relabels the title, clears the grid, adds a "Loading..."
 * placeholder row and requests up to ten pages of ten rows. Each successful page adds rows spaced
 * 100 units apart and moves the placeholder below the last row. A failed page sets nextPageToLoad
 * to -1, which stops all further loading. Update keeps requesting pages while the sliding panel is
 * scrolled past half its content height.
 */
using UnityEngine;
using Valbezo;

public class LeaderboardsScreen : MonoBehaviour {
	[SerializeField]
  private GameObject _LeaderboardsMenuPrefab;
	[SerializeField]
  private GameObject _SlidingPanel;
	[SerializeField]
  private UILabel _Title;
	[SerializeField]
  private UIGrid _UIGrid;
	private ELeaderboardsCW _difficulty;
	
	private GameObject _loading;
	/// <summary>
	/// This is a 1-based page index; -1 means paging has stopped for the current difficulty.
	/// </summary>
	private int nextPageToLoad=1;
	private int iSize=10;
	
	public void setTitleAndReload(ELeaderboardsCW diff) {
		// Reselecting the current difficulty neither relabels nor reloads the list.
		if (diff != _difficulty) {
			_difficulty = diff;
			_Title.GetComponent<UILabelValbezo>().KeyLoc = "Panel_LeaderboardTitle." + _difficulty.ToString();
			onSwitchMiddle();
		}
	}
	
	private GameObject createLeaderboardItem (Vector3 position, string username, string rank, string rating) {
		// The row is created at the grid's position, then reparented, and its local position and
		// scale are reset so the prefab's own transform does not carry over.
		var leaderboardsMenuElement= (GameObject)Object.Instantiate(_LeaderboardsMenuPrefab, _UIGrid.transform.position,Quaternion.identity);
		leaderboardsMenuElement.transform.parent = _UIGrid.transform;
		leaderboardsMenuElement.transform.localPosition=position;
		leaderboardsMenuElement.transform.localScale=Vector3.one;
		
		leaderboardsMenuElement.SetActive(true);
		foreach(var label in leaderboardsMenuElement.GetComponentsInChildren<UILabel>()){
			// Clearing the localization key keeps the literal username, rank and rating from being
			// replaced by localized text.
			label.GetComponent<UILabelValbezo>().KeyLoc=string.Empty;
			if(label.cachedTransform.name.Equals("Label_Gamer")){				
				label.text = username;				
			} else if (label.cachedTransform.name.Equals("Label_Rank")){				
				label.text = rank;				
			} else if (label.cachedTransform.name.Equals("Label_Score")){				
				label.text = rating;				
			} else {
				Debug.Log("[LeaderboardsScreen]No such label in LeaderboardItem: "+label.cachedTransform.name);
			}
		}
		return leaderboardsMenuElement;
	}
	
	void showLoading (bool b) {
		_loading.SetActive(b);
		// Hiding also moves the placeholder 10000 units left. Showing adds a zero offset and so
		// leaves its position unchanged.
		Vector3 vOffset = new Vector3(b?0:(-10000),0f,0f);
		_loading.transform.localPosition+=vOffset;
	}
	
	void loadMoreDatas(){
		showLoading(true);
     UserGameCenter.Instance.ReadRankingPage((int)_difficulty,
		                                       ERankingPopulationFilter.AllUsers,
		                                       iSize,
		                                       nextPageToLoad,
		                                       delegate(EUserGameCenterResult result){
				
				Debug.Log("[LeaderboardsScreen] Tried to load page "+nextPageToLoad+": "+result);
				if(result == EUserGameCenterResult.Success){
					for(int i=0;i<iSize;i++){
						// Ranks are 1-based across pages: for page 2 with size 10, i from 0 to 9
						// reads ranks 11 to 20.
						RankingRow? data= UserGameCenter.Instance.GetRankingAt((nextPageToLoad-1)*iSize+(i+1));
						if(data.HasValue){
							RankingRow scoreInfo = data.Value;
							// The row's y is minus its overall index times 100, so the first row
							// of page 2 (index 10) sits at y = -1000.
							createLeaderboardItem(new Vector3(0f,-((nextPageToLoad-1)*iSize+i)*100,0f), scoreInfo.username, scoreInfo.rank.ToString(), scoreInfo.rating);
						}						
					}
					//Hack
					_loading.transform.localPosition=new Vector3(0f,-(_UIGrid.transform.GetChildCount()-1)*100,0f);
					nextPageToLoad++;
				}else{
					// Any result other than Success stops paging until a different difficulty is
					// selected.
					nextPageToLoad=-1;
				}
				
			});
		showLoading(false);
	}

	
	private void OnOpenLeaderboardEasy(){
		setTitleAndReload(ELeaderboardsCW.E_LEADERBOARD_SURVIVAL_EASY);
	}	
	
	private void OnOpenLeaderboardMedium(){
		setTitleAndReload(ELeaderboardsCW.E_LEADERBOARD_SURVIVAL_MEDIUM);
	}
	
	private void OnOpenLeaderboardHard(){
		setTitleAndReload(ELeaderboardsCW.E_LEADERBOARD_SURVIVAL_HARD);
	}
	
	void onSwitchMiddle() {
		// Children are destroyed from the last index down, so the indices still to be visited stay
		// valid.
		for (int i = _UIGrid.transform.GetChildCount() - 1; i >= 0; i--) {
			GameObject go = _UIGrid.transform.GetChild(i).gameObject;
			NGUITools.Destroy(go);
			 
		}

		//Instantiate place holder for loading.
		_loading = createLeaderboardItem(Vector3.zero,"Loading...",string.Empty,string.Empty);
		_loading.name="loadingItem";
		nextPageToLoad = 1;
		//We load the first tens and more if it is not enought to enable the scrollbar.
		for(int i=0;i<10 && nextPageToLoad!=-1;i++){
			loadMoreDatas();
		}
	}
	
	void Start() {
	}
	
	void Update () {
		if(nextPageToLoad!=-1){
			UIDraggablePanel panel = _SlidingPanel.GetComponent<UIDraggablePanel>();
			// The ratio is the panel's local y over its content height. For example, y = 600 with
			// a height of 1000 gives 0.6, which triggers another page.
			double limit= _SlidingPanel.transform.localPosition.y/panel.bounds.size.y;
			if(limit>0.5){
				Debug.Log("[LeaderboardsScreen]Loading new scores..."+limit);
				loadMoreDatas();
			}
		}		
	}
}
