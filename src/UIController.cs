/*
 * Sets the in-game UI elements: the timer text and bar, the round or game result, instructions
 * that change across a phase, player scores and the countdown. Each Set…Active method shows or
 * hides both the panel and its text together.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    //timer will be active here
    public Image timerWindow;
    public Text timer;
    public Image timeBarFill;

    public Image resultScreen;
    public Text result;

    //instructions will be active here
    public Image instructionsScreen;
    public Text instructions;
    [TextArea] public string[] instructionTexts;

    public Image countdownScreen;
    public Text countdown;

    public Text[] playerScores;


    public void SetTimerActive(bool active)
    {
        timerWindow.enabled = active;
        timeBarFill.enabled = active;
        timer.enabled = active;
    }

    public void SetTimer(float timeToDisplay, float totalTime)
    {
        // A negative time is shown as 00.00 rather than with a minus sign.
        timer.text = timeToDisplay >= 0 ? string.Format("{0:00.00}", timeToDisplay) : "00.00";
        // The bar is 150 wide at zero and 1500 at full time. For example, 5 of 10 seconds gives
        // 150 + 675 = 825, with the height kept at 30.
        timeBarFill.rectTransform.sizeDelta = new Vector2(150 + ((timeToDisplay >= 0 ? timeToDisplay : 0)/totalTime * 1350), 30);
    }

    public void SetResultActive(bool active)
    {
        resultScreen.enabled = active;
        result.enabled = active;
    }

    public void SetResult(GameController.GameStatus status, bool gameOver)
    {
        if (status != GameController.GameStatus.Draw)
        {
            // Player1Wins is shown as Red; every other status that is not a draw is shown as
            // Yellow.
            result.text = string.Format((gameOver ? "{0} Wins the Game!" : "{0} Wins the Round!"),
                status == GameController.GameStatus.Player1Wins ? "Red" : "Yellow");
        }
        else
        {
            result.text = gameOver ? "Game Draw!" : "Round Draw!";
        }
    }

    public void SetInstructionsActive(bool active)
    {
        instructionsScreen.enabled = active;
        instructions.enabled = active;
    }

    public void SetInstructions(float timeSpentInPhase, float fullDisplayTime)
    {
        // The phase is split evenly among the texts. With 3 texts over 9 s, 4 s gives floor(1.33)
        // = 1. The clamp keeps the last text shown at or after full time.
        int index = Mathf.FloorToInt((timeSpentInPhase/fullDisplayTime) * instructionTexts.Length);
        index = Mathf.Clamp(index, 0, (instructionTexts.Length - 1));
        instructions.text = instructionTexts[index];
    }

    public void SetPlayerScore(int player, int score)
    {
        // Pads to two digits, so 7 shows as "07".
        playerScores[player].text = string.Format("{0:D2}", score);
    }

    public void SetCountdownActive(bool active)
    {
        countdownScreen.enabled = active;
        countdown.enabled = active;
    }

    public void SetCountdown(int countdownTime)
    {
        // 3, 2 and 1 show the number, 0 shows GO!, −1 hides the panel, and any other value shows
        // Get Ready....
        switch (countdownTime)
        {
            case 1:
            case 2:
            case 3:
                countdown.text = countdownTime.ToString();
                SetCountdownActive(true);
                break;
            case 0:
                countdown.text = "GO!";
                SetCountdownActive(true);
                break;
            case -1:
                SetCountdownActive(false);
                break;
            default:
                countdown.text = "Get Ready...";
                SetCountdownActive(true);
                break;
        }
    }
}
