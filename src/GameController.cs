/*
 * Runs a match as a chain of coroutines over the map and dance screens. The steps are a warmup
 * dance, a map view turn, then alternating dance and map action turns. Each coroutine ends by
 * calling SetState for the next screen. SetState chooses between a view turn and an action turn
 * from the state it is leaving. A finished round updates the scores and then either starts a new
 * view turn or reloads the first scene. The static accessor also serves the BPM, offset and option
 * fields that other scripts read every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	public enum ScreenState
	{
		State_Menu,
		State_Map,
		State_Dance
	}

	public enum GameStatus
	{
		Ongoing = 0,
		Player1Wins = 1,
		Player2Wins = 2,
		Draw = 3
	}

	public MapScreenController mapScreen;
	public DanceScreenController danceScreen;
	public UIController ui;

	ScreenState currentState;
	int numTurns;

	/// <summary>
	/// Start time and length of the current timed stretch. Update sends the remaining time to the
	/// UI, which goes below zero once the stretch has passed.
	/// </summary>
	float stateStartTime;
	float stateTime;

	[Header("Gameplay Settings")]
	public float warmupTime = 10;
	public float mapViewTime = 10;
    public float mapViewTimeNoAttack = 5;
	public float danceTime = 5;
	public float mapActionTime = 5;
	public float mapCountdown = 3;
	public float maxStepTime = 0.1f;
	public float instructionTime = 10;
	public float endOfRoundTime = 5;
	public int numRoundWinsNeeded = 3;
    public float musicTimeOffset;

    public float musicBPM = 120.75f;

	[Header("Game Options")]
	public bool inputsOnlyOnBeats = true;
	public bool attacksAllowed = true;

	private int[] playerScores = new int[2];

	static GameController instance;

	/// <summary>
	/// Each rounds toggle acts only when switched on, so switching one off keeps the value of the
	/// last one switched on. The values set are 1, 2 and 3 wins.
	/// </summary>
	public void ToggleNumRoundsOne(bool hit)
	{
		if (hit)
		{
			numRoundWinsNeeded = 1;
		}
	}

	public void ToggleNumRoundsThree(bool hit)
	{
		if (hit)
		{
			numRoundWinsNeeded = 2;
		}
	}

	public void ToggleNumRoundsFive(bool hit)
	{
		if (hit)
		{
			numRoundWinsNeeded = 3;
		}
	}

	public void ToggleInputsOnlyOnBeats(bool newInputsOnlyOnBeats)
	{
		this.inputsOnlyOnBeats = newInputsOnlyOnBeats;
	}

	public void ToggleAttacksAllowed(bool newAttacksAllowed)
	{
		this.attacksAllowed = newAttacksAllowed;
	}
		
	/// <summary>
	/// Finds the object tagged GameController on first use and caches it. If no such object exists,
	/// the lookup returns null and GetComponent throws.
	/// </summary>
	public static GameController GetGameController()
	{
		if (instance == null)
		{
			instance = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		}

		return instance;
	}

	/// <summary>
	/// The warmup dance has no countdown. Because currentState is still State_Menu from Awake, its
	/// end leads to a map view turn.
	/// </summary>
	public void StartGame()
	{
		numTurns = 0;
		stateTime = warmupTime;
		stateStartTime = Time.time;
		ui.SetCountdownActive(false);
		ui.SetInstructionsActive(true);
		ui.SetTimerActive(true);
		for (int i = 0; i < playerScores.Length; i++)
		{
			playerScores[i] = 0;	
			ui.SetPlayerScore(i, playerScores[i]);
		}
		StartCoroutine(DanceTurn(warmupTime, false));
	}

	void Awake()
	{
		SetState(ScreenState.State_Menu);
		for (int i = 0; i < playerScores.Length; i++)
		{
			playerScores[i] = 0;
			ui.SetPlayerScore(i, playerScores[i]);
		}
	}

	void SetState (ScreenState nextState)
	{

		// Reset on every switch, so the UI timer restarts with each state.
		stateStartTime = Time.time;

		switch(nextState)
		{
			case ScreenState.State_Menu:
				ui.SetResultActive(false);
				ui.SetTimerActive(false);
				ui.SetInstructionsActive(false);
				mapScreen.gameObject.SetActive(false);
				danceScreen.gameObject.SetActive(true);
				break;

			case ScreenState.State_Map:
                ui.SetInstructionsActive(false);
                ui.SetResultActive(false);
                mapScreen.gameObject.SetActive(true);
                danceScreen.gameObject.SetActive(false);
				if (currentState == ScreenState.State_Menu)
				{
                    this.stateTime = attacksAllowed ? mapViewTime : mapViewTimeNoAttack;
					StartCoroutine(MapViewTurn(this.stateTime));
				}
				else
				{
                    // Hands on the dance screen's current lists. The next StartDanceInput creates
                    // new lists rather than clearing these.
                    StartCoroutine(MapActionTurn(danceScreen.p1Inputs, danceScreen.p2Inputs, mapActionTime, mapCountdown, maxStepTime));
				}
				break;

			case ScreenState.State_Dance:
				ui.SetInstructionsActive(false);
				ui.SetResultActive(false);
				danceScreen.gameObject.SetActive(true);
                stateTime = danceTime;
                StartCoroutine(DanceTurn(danceTime, true));
				mapScreen.gameObject.SetActive(false);
				break;
		}
		// Assigned after the switch so the Map case above sees the state being left.
		currentState = nextState;
	}

	IEnumerator DanceTurn(float inputTime, bool doCountdown)
	{
		
		if (!doCountdown)
		{
			ui.SetTimerActive(true);
		}

		danceScreen.StartDanceInput(inputTime, doCountdown);

		// Checked once per frame; the dance screen times its own input and wait phases.
		while (!danceScreen.IsDone())
		{
			ui.SetInstructions(Time.time - stateStartTime, stateTime);
			yield return null;
		}

		SceneTransition.instance.FadeOutDanceScreen();
		yield return new WaitForSeconds(2);
		SetState(ScreenState.State_Map);
		SceneTransition.instance.StartZoomOut(mapScreen.GetHivePosition());
	}



	IEnumerator MapViewTurn(float viewTime)
	{
		ui.SetTimerActive(true);
		yield return mapScreen.ExecuteViewTurn(viewTime);
		SceneTransition.instance.StartZoomIn(mapScreen.GetHivePosition());
		yield return new WaitForSeconds(3);
		SetState(ScreenState.State_Dance);
	}

	public void StartMapCountdown()
	{
		this.stateStartTime = Time.time;
		this.stateTime = this.mapCountdown;
		ui.SetTimer(this.stateTime - (Time.time - this.stateStartTime), this.stateTime);
		ui.SetTimerActive(true);
	}

	IEnumerator MapActionTurn(List<DanceInput> playerOneInputs, List<DanceInput> playerTwoInputs, float actionTime, float countdown, float maxStepTime)
	{
		ui.SetTimerActive(false);
		yield return new WaitForSeconds(3);

		yield return mapScreen.ExecuteMapTurn(playerOneInputs, playerTwoInputs, actionTime, countdown, maxStepTime);
		GameStatus status = mapScreen.GameStatus();
		if (status == GameStatus.Ongoing)
		{
			SceneTransition.instance.StartZoomIn(mapScreen.GetHivePosition());
			yield return new WaitForSeconds(3);
			SetState(ScreenState.State_Dance);
		}
		else
		{
			ui.SetInstructionsActive(false);
			switch (status)
			{
				// A draw counts as a round win for both players, so both can reach
				// numRoundWinsNeeded together.
				case GameStatus.Draw:
					playerScores[0]++;
					playerScores[1]++;
					break;
				case GameStatus.Player1Wins:
					playerScores[0]++;
					break;
				case GameStatus.Player2Wins:
					playerScores[1]++;
					break;
				default:
					break;


			}

			bool gameOver = false;
			for (int i = 0; i < playerScores.Length; i++)
			{
				ui.SetPlayerScore(i, playerScores[i]);
				if (playerScores[i] >= numRoundWinsNeeded)
				{
					gameOver = true;
				}
			}

			ui.SetResultActive(true);
			ui.SetResult(status, gameOver);
			if (gameOver)
			{
				yield return new WaitForSeconds(endOfRoundTime);
				// Reloads build index 0, which starts everything over instead of changing state.
				SceneManager.LoadScene(0);
			}
			else
			{
				stateStartTime = Time.time;
				stateTime = endOfRoundTime;
				ui.SetTimerActive(true);
				yield return new WaitForSeconds(endOfRoundTime);
				// Forced back to State_Menu so the next SetState(State_Map) runs a fresh view turn
				// instead of another action turn.
				currentState = ScreenState.State_Menu;
				SceneTransition.instance.ResetHivePosition();
				SetState(ScreenState.State_Map);
			}
		}
		
	}

	void Update()
	{
		ui.SetTimer(stateTime - (Time.time - stateStartTime), stateTime);
	}
}
