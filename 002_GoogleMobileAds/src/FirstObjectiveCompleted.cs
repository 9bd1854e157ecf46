/*
 * Resumes the game by setting the time scale back to normal.
 */
using UnityEngine;

public class FirstObjectiveCompleted : MonoBehaviour 
{

    public void KeepPlaying()
    {
        Time.timeScale = 1.0f;
    }

}
