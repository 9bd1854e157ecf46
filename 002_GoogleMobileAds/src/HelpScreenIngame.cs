/*
 * Closes the in-game help and shows the HUD again, restoring normal time only when the game is not
 * paused.
 */
using UnityEngine;

public class HelpScreenIngame : MonoBehaviour
{
    public GameObject HUD;

    public void EnableHUD()
    {
        HUDController.Instance.ShowHelp(false);
        HUD.SetActive(true);

        if (!GameController.Instance.paused)
            Time.timeScale = 1.0f;
    }


    public void DisableHUD()
    {
        HUD.SetActive(false);
    }
}
