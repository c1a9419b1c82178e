/*
 * Toggles a pause state with Escape: pausing shows the menu, hides the HUD, stops game time and
 * frees the cursor, and Resume reverses each step.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so other scripts can read the pause state without a reference to this component.
    /// </summary>
    public static bool gameIsPaused=false;

    public GameObject pauseMenuUI;
    public GameObject playerHUD;

    void Awake()
    {
        // Time.timeScale and the static flag survive scene loads, so both are reset here.
        Time.timeScale = 1f;
        gameIsPaused = false;
        Cursor.visible = false;
    }

void Update(){
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameIsPaused)
            {
                Resume();
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
            else
            {
                Pause();
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        playerHUD.SetActive(true);
        // A timeScale of 0 also halts FixedUpdate, so physics-driven movement freezes while paused
        // and restarts here.
        Time.timeScale = 1f;
        gameIsPaused = false;

          Cursor.lockState= CursorLockMode.Locked;
    }

    void Pause()
    {
        pauseMenuUI.SetActive(true);
        playerHUD.SetActive(false);
        Time.timeScale = 0f;   
        gameIsPaused = true;

         Cursor.lockState= CursorLockMode.None;
    }
}
