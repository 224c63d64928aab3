/*
 * Runs the timed dance-input phase for two players. StartDanceInput opens a phase. Update then
 * counts an input timer down to zero, followed by a transition wait, and IsDone reports when both
 * have run out; the game controller polls it. While input is open, GetInput turns each fresh press
 * into a DanceInput on that player's list and plays a sword, shield or bee-bump effect. When beat
 * timing is on, CanInput allows one press per beat slot, near a beat. CheckForBeat follows the
 * music's beat grid to bounce the audience and step the countdown that opens input.
 */
using System.Collections.Generic;
using UnityEngine;

public class DanceScreenController : MonoBehaviour
{
    /// <summary>
    /// Presses are ignored until this is true. A no-countdown start or the countdown sets it, and
    /// EndDanceInput clears it.
    /// </summary>
    private bool afterCountdown = false;
    /// <summary>
    /// Inspector switch: on the next Update it clears itself and starts a 5-second phase without a
    /// countdown.
    /// </summary>
    public bool debugStart = false;
    public float transitionWaitTime = 1;
    public GameObject timeUpIndicator;

    public GameObject p1Sword;
    public GameObject p1Shield;
    public GameObject p2Sword;
    public GameObject p2Shield;
    

    /// <summary>
    /// Seconds left in the input phase. It only counts down while _updateWaitTime is false.
    /// </summary>
    private float _currentDanceInputTime = 0;
    private float _currentWaitTime = 0;
    /// <summary>
    /// True outside the input phase, during the transition wait and when idle. With both timers at
    /// zero it means fully idle, which is also the initial state.
    /// </summary>
    private bool _updateWaitTime = true;
    /// <summary>
    /// StartDanceInput replaces these with new lists each time, so a list handed on at the end of a
    /// phase is not cleared by the next phase.
    /// </summary>
    public List<DanceInput> p1Inputs; 
    public List<DanceInput> p2Inputs;

    /// <summary>
    /// Held flags, one per axis and player. A press counts once and must drop back inside ±0.01
    /// before it can count again.
    /// </summary>
    private bool _p1HorizontalAxisDown;
    private bool _p1VerticalAxisDown;
    private bool _p1DefendAxisDown;
    private bool _p1AttackAxisDown;

    private bool _p2HorizontalAxisDown;
    private bool _p2VerticalAxisDown;
    private bool _p2DefendAxisDown;
	private bool _p2AttackAxisDown;

    public Transform player1Bee;
    public Transform player2Bee;

    /// <summary>
    /// Captured in Start. Every bump is given these as its start point rather than the bee's
    /// current position.
    /// </summary>
    private Vector3 player1BeeNeutral;
    private Vector3 player2BeeNeutral;
    private float bumpDistance = 1;

    /// <summary>
    /// Allowances in beats. At 0.5 s per beat, each is 0.1875 s.
    /// </summary>
    private float preBeatAllowanceInBeats = 0.375f;
    private float postBeatAllowanceInBeats = 0.375f;

    private float inputsPerBeat = 1;

    /// <summary>
    /// -1 means no countdown is running. OnBeatStart lowers it by one per beat until it reaches -1.
    /// </summary>
    public int countDownTimer = -1;
    [Header("Don't set this to be below 1")]
    public int startingCountDownVal = 5;

    public MapPlayer mapPlayer1Bee;
	
    private TweenScale _p1SwordScale;
    private TweenScale _p1ShieldScale;
    private TweenScale _p2SwordScale;
    private TweenScale _p2ShieldScale;

    void Awake()
    {
        // Each of the four effect objects needs a TweenScale, because these cached references are
        // dereferenced on every accepted attack or defend.
        instance = this;

        _p1SwordScale = p1Sword.GetComponent<TweenScale>();
        _p1ShieldScale = p1Shield.GetComponent<TweenScale>();
        _p2SwordScale = p2Sword.GetComponent<TweenScale>();
        _p2ShieldScale = p2Shield.GetComponent<TweenScale>();
    }
	
	public void Start()
	{
        this.player1BeeNeutral = player1Bee.transform.position;
		this.player2BeeNeutral = player2Bee.transform.position;
	}

    public void StartDanceInput(float inputTime, bool doCountdown)
    {
        // The input timer starts at once, so countdown beats use up part of inputTime.
        _currentDanceInputTime = inputTime;
        _updateWaitTime = false;
        p1Inputs = new List<DanceInput>();
        p2Inputs = new List<DanceInput>();

        if (doCountdown)
        {
            // afterCountdown is not cleared here, so the countdown relies on it starting false and
            // on EndDanceInput having set it to false at the end of the previous phase.
            UpdateCountDown(startingCountDownVal);
        }
        else
        {
            // Without a countdown, input opens immediately and the current beat slot is not marked
            // as used.
            afterCountdown = true;
        }
    }

    void EndDanceInput()
    {
        // Switches from the input phase to the wait phase. IsDone turns true only after
        // transitionWaitTime has also run out.
        _updateWaitTime = true;
        afterCountdown = false;
        _currentWaitTime = transitionWaitTime;
    }

    void AllowInputsStartingWithNextBeat()
    {
        // Marks the current beat slot as used by both players. With beat timing on, the first
        // press that counts falls in the next slot.
        afterCountdown = true;
        playerOneLastInputTime = GetSceneTime();
        playerTwoLastInputTime = GetSceneTime();
    }

    void Update()
    {
        if (debugStart)
        {
            DebugStartDance();
            return;
        }

        // When fully idle, the timers, input polling and beat tracking all stop. The beat counters
        // then fall behind and resync on the next active frame without firing handlers.
        if (_currentDanceInputTime <= 0 && _updateWaitTime && _currentWaitTime <= 0)
        {
            return;
        }

        // Timers run before input. On the frame the input timer reaches zero, GetInput already
        // refuses presses through its _updateWaitTime check.
        UpdateInputTimer();
        UpdateWaitTimer();
        GetInput(true);
        GetInput(false);
        CheckForBeat();
    }

    public bool IsDone()
    {
        return _currentDanceInputTime <= 0 && _updateWaitTime && _currentWaitTime <= 0;
    }
	
    private void shake(Transform playerBee, Vector3 neutralPos, Vector3 direction)
    {
		// Moves the bee from its neutral point to bumpDistance along direction over 0.30 s. Both
		// players use the player-one map bee's failTween curve.
		StartCoroutine(MapPlayer.MoveTo(playerBee, playerBee.GetComponentInChildren<Animator>(), neutralPos, neutralPos + this.bumpDistance * direction, mapPlayer1Bee.failTween, 0.30f));
    }
    private void shakeLeft(Transform playerBee, Vector3 neutralPos)
    {
        shake(playerBee, neutralPos, new Vector3(-1, 0, 0));
    }

    private void shakeRight(Transform playerBee, Vector3 neutralPos)
    {
        shake(playerBee, neutralPos, new Vector3(1, 0, 0));
    }

    private void shakeUp(Transform playerBee, Vector3 neutralPos)
    {
        shake(playerBee, neutralPos, new Vector3(0, 1, 0));
    }

    private void shakeDown(Transform playerBee, Vector3 neutralPos)
    {
        shake(playerBee, neutralPos, new Vector3(0, -1, 0));
    }

    private void UpdateInputTimer()
    {
        if (_updateWaitTime)
        {
            return;
        }
        _currentDanceInputTime -= Time.deltaTime;
        if (_currentDanceInputTime <= 0)
        {
            // The timer is clamped at zero and the wait phase starts in the same frame.
            _currentDanceInputTime = 0;
            EndDanceInput();
        }
    }

    private void UpdateWaitTimer()
    {
        if (!_updateWaitTime)
        {
            return;
        }
        _currentWaitTime -= Time.deltaTime;
        if (_currentWaitTime <= 0)
        {
            _currentWaitTime = 0;
        }
    }

    public static float GetSceneTime()
    {
		// All beat maths uses seconds since scene load plus musicTimeOffset, so the beat grid is
		// anchored to scene load.
		return Time.timeSinceLevelLoad;
	}

    private void GetInput(bool p_isPlayer1)
    {
		// When attacks are off, the attack and defend axes are not read at all, and their held
		// flags keep their last value.
		bool attacks = GameController.GetGameController ().attacksAllowed;

        if (_updateWaitTime || !afterCountdown)
        {
            return;
        }
        string axisHeader = "P1";
        if (!p_isPlayer1)
        {
            axisHeader = "P2";
        }

		if (attacks) {
			if (Input.GetAxis (axisHeader + "Defend") > 0.01)
			{
				if (p_isPlayer1)
				{
					if (_p1DefendAxisDown == false)
					{
						_p1DefendAxisDown = true;
		                // All four actions share one last-input time per player. With beat timing
		                // on, a defend also uses up that beat for attacks and moves.
		                if (CanInput(playerOneLastInputTime))
		                {
							playerOneLastInputTime = GetSceneTime();
							p1Inputs.Add(DanceInput.defend);
		                    
		                    // Turning the object off and then on replays its enable handling even
		                    // if it is already showing; the scale tween is then re-enabled.
		                    p1Shield.SetActive(false);
		                    p1Shield.SetActive(true);
		                    _p1ShieldScale.enabled = true;
		                }
					}
				}
				else
				{
					if (_p2DefendAxisDown == false)
					{
						_p2DefendAxisDown = true;
		                if (CanInput(playerTwoLastInputTime))
		                {
		                    playerTwoLastInputTime = GetSceneTime();
		                    p2Inputs.Add(DanceInput.defend);
		                    
		                    p2Shield.SetActive(false);
		                    p2Shield.SetActive(true);
		                    _p2ShieldScale.enabled = true;
		                }
					}
				}		
			}
			else
			{
				if (p_isPlayer1)
				{
					_p1DefendAxisDown = false;
				}
				else
				{
					_p2DefendAxisDown = false;
				}		
			}
			if (Input.GetAxis(axisHeader + "Attack") > 0.01)
			{
				if (p_isPlayer1)
				{
					if (_p1AttackAxisDown == false)
					{
						_p1AttackAxisDown = true;
		                if (CanInput(playerOneLastInputTime))
		                {
		                    playerOneLastInputTime = GetSceneTime();
		                    p1Inputs.Add(DanceInput.attack);
		                    
		                    p1Sword.SetActive(false);
		                    p1Sword.SetActive(true);
		                    _p1SwordScale.enabled = true;
		                }
					}
				}
				else
				{
					if (_p2AttackAxisDown == false)
					{
						_p2AttackAxisDown = true;
		                if (CanInput(playerTwoLastInputTime))
		                {	
		                    playerTwoLastInputTime = GetSceneTime();
		                    p2Inputs.Add(DanceInput.attack);
		                    
		                    p2Sword.SetActive(false);
		                    p2Sword.SetActive(true);
		                    _p2SwordScale.enabled = true;
		                }
					}
				}		
			}
			else
			{
				if (p_isPlayer1)
				{
					_p1AttackAxisDown = false;
				}
				else
				{
					_p2AttackAxisDown = false;
				}		
			}
		}

        // Horizontal and vertical are checked separately each frame. A diagonal stick can give two
        // presses in one frame; with beat timing on, CanInput refuses the second because its slot
        // is already used.
        if (Input.GetAxis(axisHeader + "Horizontal") > 0.01)
        {
            if (p_isPlayer1)
            {
                if (_p1HorizontalAxisDown == false)
                {
                    _p1HorizontalAxisDown = true;
                    if (CanInput(playerOneLastInputTime))
                    {
                        playerOneLastInputTime = GetSceneTime();
                        p1Inputs.Add(DanceInput.right);
                        
                        shakeRight(player1Bee, this.player1BeeNeutral);
                    }
                }
            }
            else
            {
                if (_p2HorizontalAxisDown == false)
                {
                    _p2HorizontalAxisDown = true;
                    if (CanInput(playerTwoLastInputTime))
                    {
                        playerTwoLastInputTime = GetSceneTime();
                        p2Inputs.Add(DanceInput.right);
                        
                        shakeRight(player2Bee, this.player2BeeNeutral);
                    }
                }
            }
        }
        else if (Input.GetAxis(axisHeader + "Horizontal") < -0.01)
        {
            if (p_isPlayer1)
            {
                if (_p1HorizontalAxisDown == false)
                {
                    _p1HorizontalAxisDown = true;
                    if (CanInput(playerOneLastInputTime))
                    {
                        playerOneLastInputTime = GetSceneTime();
                        p1Inputs.Add(DanceInput.left);
                        
                        shakeLeft(player1Bee, this.player1BeeNeutral);
                    }
                }
            }
            else
            {
                if (_p2HorizontalAxisDown == false)
                {
                    _p2HorizontalAxisDown = true;
                    if (CanInput(playerTwoLastInputTime))
                    {
                        playerTwoLastInputTime = GetSceneTime();
                        p2Inputs.Add(DanceInput.left);
                        
                        shakeLeft(player2Bee, this.player2BeeNeutral);
                    }
                }
            }
        }
        else
        {
            if (p_isPlayer1)
            {
                _p1HorizontalAxisDown = false;
            }
            else
            {
                _p2HorizontalAxisDown = false;
            }
        }

        // On this axis, negative values map to up and positive values to down.
        if (Input.GetAxis(axisHeader + "Vertical") < -0.01)
        {
            if (p_isPlayer1)
            {
                if (_p1VerticalAxisDown == false)
                {
                    _p1VerticalAxisDown = true;
                    if (CanInput(playerOneLastInputTime))
                    {
                        playerOneLastInputTime = GetSceneTime();
                        p1Inputs.Add(DanceInput.up);
                        
                        shakeUp(player1Bee, this.player1BeeNeutral);
                    }
                }
            }
            else
            {
                if (_p2VerticalAxisDown == false)
                {
                    _p2VerticalAxisDown = true;
                    if (CanInput(playerTwoLastInputTime))
                    {
                        playerTwoLastInputTime = GetSceneTime();
                        p2Inputs.Add(DanceInput.up);
                        
                        shakeUp(player2Bee, this.player2BeeNeutral);
                    }
                }
            }
        }

        else if (Input.GetAxis(axisHeader + "Vertical") > 0.01)
        {
            if (p_isPlayer1)
            {
                if (_p1VerticalAxisDown == false)
                {
                    _p1VerticalAxisDown = true;
                    if (CanInput(playerOneLastInputTime))
                    {
                        playerOneLastInputTime = GetSceneTime();
                        p1Inputs.Add(DanceInput.down);
                        
                        shakeDown(player1Bee, this.player1BeeNeutral);
                    }
                }
            }
            else
            {
                if (_p2VerticalAxisDown == false)
                {
                    _p2VerticalAxisDown = true;
                    if (CanInput(playerTwoLastInputTime))
                    {
                        playerTwoLastInputTime = GetSceneTime();
                        p2Inputs.Add(DanceInput.down);
                        
                        shakeDown(player2Bee, this.player2BeeNeutral);
                    }
                }
            }
        }
        else
        {
            if (p_isPlayer1)
            {
                _p1VerticalAxisDown = false;
            }
            else
            {
                _p2VerticalAxisDown = false;
            }
        }
    }

    /// <summary>
    /// Rounding makes each slot run from half a beat before a beat to half a beat after it, so it
    /// is centred on the beat. At 0.5 s per beat with no offset, times 0.9 and 1.1 both round to
    /// 2, which is one slot.
    /// </summary>
    bool DoesPlayerStillHaveInputForThisBeat(float playerLastInputTime)
    {
        float secondsPerBeat = 60 / GameController.GetGameController().musicBPM;
        float secondsOffset = GameController.GetGameController().musicTimeOffset;

        // Example at 0.5 s per beat: a last input at 1.3 s is slot 3. A press at 1.6 s is also
        // slot 3 and is refused; a press at 1.8 s is slot 4 and is allowed.
        int last = Mathf.RoundToInt((playerLastInputTime + secondsOffset) / secondsPerBeat);
        int current = Mathf.RoundToInt((GetSceneTime() + secondsOffset) / secondsPerBeat);
        return (last != current);
    }

    /// <summary>
    /// currentOffset is measured from the beat where CheckForBeat counts beats. The window is the
    /// post allowance after that beat plus the pre allowance before the next one, which is 0.75 of
    /// each beat in total.
    /// </summary>
    bool IsWithinBeatWindow()
    {
        float secondsPerBeat = 60 / GameController.GetGameController().musicBPM;
        float secondsOffset = GameController.GetGameController().musicTimeOffset;

        float postBeatAllowanceInSeconds = secondsPerBeat * postBeatAllowanceInBeats;
        float preBeatAllowanceInSeconds = secondsPerBeat * preBeatAllowanceInBeats;

        float currentOffset = Mathf.Repeat(GetSceneTime() + secondsOffset, secondsPerBeat);
        // Example at 0.5 s per beat: offsets from 0 to 0.1875 s and from 0.3125 to 0.5 s pass,
        // while 0.25 s fails both tests.
        return (currentOffset <= postBeatAllowanceInSeconds || secondsPerBeat - currentOffset <= preBeatAllowanceInSeconds) ;
    }

    bool CanInput(float playerLastInputTime)
    {
		// Without beat timing every press passes. With it, a press needs a new slot first and then
		// the beat window.
		bool timings = GameController.GetGameController ().inputsOnlyOnBeats;

        if (!timings)
        {
            return true;
        }

        if (!DoesPlayerStillHaveInputForThisBeat(playerLastInputTime))
        {
            return false;
        }

        return IsWithinBeatWindow();
    }

    void OnBeatStart()
    {
        if (countDownTimer > -1)
        {
            // Each beat lowers a running countdown by one. UpdateCountDown decides what the new
            // value opens.
            UpdateCountDown(countDownTimer - 1);
        }
    }

    void OnPreBeatStart()
    {
        float secondsPerBeat = 60 / GameController.GetGameController().musicBPM;
        float preBeatAllowanceInSeconds = preBeatAllowanceInBeats * secondsPerBeat;
        // The audience bounce starts 0.375 beats ahead of the beat and is passed that lead time in
        // seconds.
        for (int i = 0; i < audience.Length; i++)
        {
            StartCoroutine(audience[i].Bounce(crowdTween, preBeatAllowanceInSeconds));
        }
    }

    void OnPostBeatStart()
    {
        //No-op
    }

    /// <summary>
    /// Last indices seen by CheckForBeat. They start at 0, so the first active frame deep into the
    /// scene jumps by more than one and only resyncs.
    /// </summary>
    int lastBeat = 0;
    int lastPreBeat = 0;
    int lastPostBeat = 0;
    public CrowdBee[] audience;
    public AnimationCurve crowdTween;
    void CheckForBeat()
    {
        float secondsPerBeat = 60 / GameController.GetGameController().musicBPM;
        float secondsOffset = GameController.GetGameController().musicTimeOffset;
        

        // Example at 0.5 s per beat with no offset: around beat 4, the pre index becomes 4 at
        // 1.8125 s, the beat index at 2.0 s and the post index at 2.1875 s.
        int currentBeatPre = Mathf.FloorToInt(((GetSceneTime() + secondsOffset) / secondsPerBeat) + preBeatAllowanceInBeats);
        if (lastPreBeat != currentBeatPre)
        {
            // A handler fires only on a step of exactly one. Larger jumps, after a stall or on the
            // first frame, just resync the counter.
            if (lastPreBeat + 1 == currentBeatPre)
            {
                OnPreBeatStart();
            }
            lastPreBeat = currentBeatPre;
        }

        int currentBeat = Mathf.FloorToInt((GetSceneTime() + secondsOffset) / secondsPerBeat);
        // The beat is taken only after the pre-beat has reached the same index, which keeps the
        // order pre-beat, beat, post-beat.
        if (lastBeat != currentBeat && currentBeat == lastPreBeat)
        {            
            if (lastBeat + 1 == currentBeat)
            {
                OnBeatStart();
            }
            lastBeat = currentBeat;
        }

        int currentBeatPost = Mathf.FloorToInt(((GetSceneTime() + secondsOffset) / secondsPerBeat) - postBeatAllowanceInBeats);
        if (lastPostBeat != currentBeatPost && currentBeatPost == lastPreBeat)
        {
            if (lastPostBeat + 1 == currentBeatPost)
            {
                OnPostBeatStart();
            }
            lastPostBeat = currentBeatPost;
        }
    }

    void UpdateCountDown(int newVal)
    {
        // Values 3, 2 and 1 open input from the next beat, and each of them marks the current slot
        // as used again. Values 0 and -1 open input and show the timer, and other values hide it.
        // With startingCountDownVal 5, the values 5 and 4 keep the timer hidden and input opens at
        // 3.
        countDownTimer = newVal;
        GameController.GetGameController().ui.SetCountdown(newVal);
        switch (countDownTimer)
        {
            case 1:
            case 2:
            case 3:
                AllowInputsStartingWithNextBeat();
                break;
            case -1:
                afterCountdown = true;
                GameController.GetGameController().ui.SetTimerActive(true);
                break;
            case 0:
                afterCountdown = true;
                GameController.GetGameController().ui.SetTimerActive(true);
                break;
            default:
                GameController.GetGameController().ui.SetTimerActive(false);
                break;
        }
    }

    private void DebugStartDance()
    {
        // Cleared first so the phase starts only once.
        debugStart = false;
        StartDanceInput(5, false);
    }



    /// <summary>
    /// Scene time of each player's last accepted press. CanInput compares it with the current beat
    /// slot.
    /// </summary>
    float playerOneLastInputTime = 0;
    float playerTwoLastInputTime = 0;

    /// <summary>
    /// Set in Awake, so the last controller to wake is the one stored.
    /// </summary>
    public static DanceScreenController instance;
}
