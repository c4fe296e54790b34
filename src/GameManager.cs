/*
 * Runs the round: it starts paused, begins on Space or the Play button, and ends when GameOver
 * shows the buttons and pauses again. Pausing sets the time scale to zero, which stops fish and
 * sharks moving. The score lives here and the hook raises it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    int score;
    public Text scoreText;
    public GameObject playButton;
    public GameObject gameOver;
    public GameObject exitbutton;
    bool isStarted = false;
    private void Awake()
    {
        Application.targetFrameRate = 60;
        Pause();
    }

    public void GameOver()
    {
        playButton.SetActive(true);
        gameOver.SetActive(true);
        exitbutton.SetActive(true);
        Pause();
    }
    public void Pause()
    {
        isStarted = false;
        Time.timeScale = 0;
    }

    public void Exit()
    {
       
        Application.Quit();
    }


    void Update()
    {

        // isStarted stops Space from restarting a round already in play; Pause clears it again.
        if (Input.GetKeyDown(KeyCode.Space) && isStarted == false)
        {
            Play();
           
        }
    }
    public void IncreaseScore()
    {
        score++;
        scoreText.text = "Score" + score.ToString();
    }
    public void Play()
    {
        isStarted = true;
        score = 0;
        scoreText.text = "Score" + score.ToString();
        playButton.SetActive(false);
        gameOver.SetActive(false);
        exitbutton.SetActive(false);
        Time.timeScale = 1;
        fish[] fishes = FindObjectsOfType<fish>();
        for (int i = 0; i< fishes.Length; i++)
        {
            Destroy(fishes[i].gameObject);
        }
    }
}
