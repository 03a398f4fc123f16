/*
 * Shows a ranked leaderboard and the player's own standing. Awake builds a fixed pool of 100 rows
 * under listRoot, the first three from the VIP prefab, and keeps their LeagueListItem components
 * in order. OnListUpdate copies score entries into those rows by index and flags the player's row.
 * OnPlaceUpdate fills the three separate name, score and place texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalListUI : MonoBehaviour {
    public Text nameText;
    public Text scoreText;
    public Text placeText;

    public GameObject listItemPrefab;
    public GameObject listItemVipPrefab;

    public RectTransform listRoot;

    private List<LeagueListItem> list;

    private int listLen = 100;

	private void Awake()
	{
        list = new List<LeagueListItem>(listLen);

        CreateItem(listItemVipPrefab);
        CreateItem(listItemVipPrefab);
        CreateItem(listItemVipPrefab);

        for (int i = 3; i < listLen; i++) {
            CreateItem(listItemPrefab);
        }
    }

	private void CreateItem(GameObject pref) {
        GameObject item = GameObject.Instantiate(pref, listRoot);
        list.Add(item.GetComponent<LeagueListItem>());
    }


	public void OnListUpdate(List<ScoreName> scoreList, int playerIndex) {
        SyncData(scoreList, playerIndex);
    }

    void SyncData(List<ScoreName> scoreList, int playerIndex)
    {
        Debug.Log("Syng Global Data");
        // Rows past the entry count keep their earlier data. With 150 entries only the first 100
        // are shown; with 2 entries, rows 3 onward are left as they were.
        int len = Mathf.Min(scoreList.Count, listLen);
        for (int i = 0; i < len; i++)
        {
            ScoreName entry = scoreList[i];
            bool isPlayer = (i == playerIndex);
            list[i].SetMedal(i + 1);
            list[i].SetData(i+1, entry.score, entry.userName, isPlayer);
        }
    }

	internal void OnPlaceUpdate(string name, int score, int place)
	{
        nameText.text = name;
        scoreText.text = score.ToString();
        placeText.text = place.ToString(); 
    }
}
