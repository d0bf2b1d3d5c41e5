/*
 * While enabled, freezes game time, hides the pause and help buttons, and shows only the first
 * page of the help.
 */
using UnityEngine;

public class HelpMenu : MonoBehaviour
{
    public GameObject pauseButton;
    public GameObject helpButton;

    public GameObject[] pages;

    private void OnEnable()
    {
        Time.timeScale = 0f;
        pauseButton.SetActive(false);
        helpButton.SetActive(false);
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == 0);
        }
    }

}
