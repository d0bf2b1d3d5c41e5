using UnityEngine;

public class FoxSelection : MonoBehaviour
{
    // One marker a fox, in FoxType order.
    public GameObject[] selectedMarkers;

    // Called by the menu's fox buttons with the fox's number.
    public void SelectFox(int fox)
    {
        PlayerPrefs.SetInt("SelectedFox", fox);
        RefreshFromPrefs();
    }

    public void RefreshFromPrefs()
    {
        int selected = PlayerPrefs.GetInt("SelectedFox");
        for (int i = 0; i < selectedMarkers.Length; i++)
        {
            selectedMarkers[i].SetActive(i == selected);
        }
    }
}
