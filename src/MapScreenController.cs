/*
 * Runs the map phase of a round. ExecuteViewTurn builds a fresh map, puts both bees on the hive
 * cell and waits, which also creates the position array, so it must run before the other public
 * methods. ExecuteMapTurn then replays both players' input lists in lockstep, one step at a time:
 * attacks and defends are resolved first, then each player's input is applied through
 * ExecutePlayerTurn, with stuns and slow tiles taken into account. currentPlayerPositions holds
 * the logical grid cell of each bee, while the transforms are only animated toward those cells.
 * GameStatus reads the cells and the nectar flags to decide the round. Players 0 and 1 are used
 * directly throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MapScreenController : MonoBehaviour
{
    /// <summary>
    /// Used only to start the countdown once every step of a map turn has been played.
    /// </summary>
    [SerializeField] private GameController gameController;

    [SerializeField] private MapGenerator generator;
    /// <summary>
    /// Index 0 is player one and index 1 is player two, so the turn logic needs at least two
    /// entries.
    /// </summary>
    [SerializeField] private MapPlayer[] mapPlayers;
    [SerializeField] private ParticleSystem flowerParticle;

    /// <summary>
    /// The logical cell of each bee. It is updated as soon as a move is accepted, before that
    /// move's animation finishes. SetupScreen recreates it.
    /// </summary>
    private Vector3Int[] currentPlayerPositions;
    /// <summary>
    /// The stun effect appears this fraction of a step after the attack bump starts. For example, a
    /// 0.4 s step shows it 0.3 s later.
    /// </summary>
    private float stunAfterAttackDelayFactor = 0.75f;

    /// <summary>
    /// Starts a new round: builds and places everything, then holds the view for viewTime seconds.
    /// </summary>
    public IEnumerator ExecuteViewTurn(float viewTime)
    {
        SetupScreen();
        yield return new WaitForSeconds(viewTime);
    }


    private void SetupScreen()
    {
        //generate random map 
        generator.SetupMap();
        // A new array is made for every round, so cells from the previous round are dropped.
        currentPlayerPositions = new Vector3Int[mapPlayers.Length];
        //place players at start pos
        for (int i = 0; i < mapPlayers.Length; i++)
        {
            // Bees stay hidden while the map is first shown; ExecuteMapTurn activates them again.
            mapPlayers[i].gameObject.SetActive(false);
            mapPlayers[i].SetEffect(-1);
            mapPlayers[i].Reset();
            mapPlayers[i].transform.position = generator.grid.GetCellCenterWorld(generator.startPos);
            currentPlayerPositions[i] = generator.startPos;
        }
        Vector3 flowerPos = generator.grid.GetCellCenterWorld(generator.goalPos);
        // The flower particle sits a quarter unit below the centre of the goal cell.
        flowerPos.y -= 0.25f;
        flowerParticle.transform.position = flowerPos;
    }

    /// <summary>
    /// Applies one input for one player. A move builds a candidate cell one step away. Attack,
    /// defend and wait only set effect 0, 1 or 2 and leave the candidate on the current cell. An
    /// accepted move updates the cell and animates with moveTween. A blocked move animates toward
    /// the blocked cell with failTween and keeps the old cell. Other bees are never checked, so two
    /// bees can share a cell.
    /// </summary>
    private void ExecutePlayerTurn(int player, DanceInput input, float stepTime)
    {
        //move the bee, 
        Vector3Int test = currentPlayerPositions[player];
        // True only for the four direction inputs; any other input never moves or animates the
        // bee.
        bool validInput = true;

        switch (input)
        {
            case DanceInput.up:
                validInput = true;
                test.y += 1;
                break;
            case DanceInput.down:
                validInput = true;
                test.y -= 1;
                break;
            case DanceInput.left:
                validInput = true;
                test.x -= 1;
                break;
            case DanceInput.right:
                validInput = true;
                test.x += 1;
                break;
            case DanceInput.attack:
                validInput = false;
                mapPlayers[player].SetEffect(0);
                break;
            case DanceInput.defend:
                validInput = false;
                mapPlayers[player].SetEffect(1);
                break;
            case DanceInput.wait:
                validInput = false;
                mapPlayers[player].SetEffect(2);
                break;
            default:
                break;
        }

        //check if cell is valid, before moving as well
        bool moveResult = true;

        // The bounds are inclusive. With botLeftCell (0,0) and topRightCell (5,5), x = 5 is
        // allowed and x = 6 is rejected.
        moveResult = (test.x < generator.botLeftCell.x || test.x > generator.topRightCell.x || test.y < generator.botLeftCell.y ||
            test.y > generator.topRightCell.y)
            ? false
            : moveResult;

        if (moveResult)
        {
            // Linear scan; one matching obstacle is enough to reject the move.
            for (int i = 0; i < generator.obstaclePos.Count; i++)
            {
                if (test == generator.obstaclePos[i])
                {
                    moveResult = false;
                }
            }
        }
        if (validInput)
        {
            if (moveResult)
            {
                StartCoroutine(MapPlayer.MoveTo(mapPlayers[player].transform, mapPlayers[player].GetComponentInChildren<Animator>(),
                    generator.grid.GetCellCenterWorld(currentPlayerPositions[player]), generator.grid.GetCellCenterWorld(test),
                    mapPlayers[player].moveTween, stepTime));
                currentPlayerPositions[player] = test;
            }
            else
            {
                // The bee still animates toward the blocked cell, but its logical cell stays the
                // same.
                StartCoroutine(MapPlayer.MoveTo(mapPlayers[player].transform, mapPlayers[player].GetComponentInChildren<Animator>(),
                    generator.grid.GetCellCenterWorld(currentPlayerPositions[player]), generator.grid.GetCellCenterWorld(test),
                    mapPlayers[player].failTween, stepTime));
            }
        }
        //check if bee reached the flower
        if (currentPlayerPositions[player] == generator.goalPos)
        {
            // Runs whenever the bee ends the step on the goal, even after attack, defend or wait.
            mapPlayers[player].SetNectar(true);
        }
    }

    /// <summary>
    /// stepTime is actionTime divided by the longer list, capped at maxStepTime. For example,
    /// actionTime 6 with lists of 4 and 3 gives 1.5, which a maxStepTime of 1 cuts to 1. Both lists
    /// are changed in place when a slow tile is reached. If both lists are empty, no step runs and
    /// the countdown starts at once.
    /// </summary>
    public IEnumerator ExecuteMapTurn(List<DanceInput> playerOneInputs, List<DanceInput> playerTwoInputs,
        float actionTime, float countdown, float maxStepTime)
    {
        //show players, reset effects
        for (int i = 0; i < mapPlayers.Length; i++)
        {
            mapPlayers[i].gameObject.SetActive(true);
            mapPlayers[i].SetEffect(-1);
        }
        int index = 0;
        // Using 1 for two empty lists avoids dividing by zero.
        float actionFactor = playerOneInputs.Count == 0 && playerTwoInputs.Count == 0
            ? 1
            : Mathf.Max(playerOneInputs.Count, playerTwoInputs.Count);
        float stepTime = Mathf.Min(actionTime / actionFactor, maxStepTime);
        // A counter above zero means that player's input at this step cannot act as attack or
        // defend, and is skipped unless the player attacks. Counters drop by one after every step.
        int playerOneStuns = 0, playerTwoStuns = 0;
        // Runs until both lists are used up; a player with the shorter list simply does nothing in
        // the later steps.
        while (index < playerOneInputs.Count || index < playerTwoInputs.Count)
        {
            //clear temporary effects at each step
            for (int i = 0; i < mapPlayers.Length; i++)
            {
                // Effects last one step. The stun effect is set again just below for any player
                // whose counter is still positive.
                mapPlayers[i].SetEffect(-1);
            }

            if (playerOneStuns > 0)
            {
                mapPlayers[0].SetEffect(2);
            }
            if (playerTwoStuns > 0)
            {
                mapPlayers[1].SetEffect(2);
            }


            bool playerOneAttacking = false, playerOneDefending = false;
            bool playerTwoAttacking = false, playerTwoDefending = false;

            // A stunned player's input never counts as an attack or a defence.
            if (index < playerOneInputs.Count && playerOneStuns <= 0)
            {
                playerOneAttacking = DanceInput.attack == playerOneInputs[index];
                playerOneDefending = DanceInput.defend == playerOneInputs[index];
            }
            if (index < playerTwoInputs.Count && playerTwoStuns <= 0)
            {
                playerTwoAttacking = DanceInput.attack == playerTwoInputs[index];
                playerTwoDefending = DanceInput.defend == playerTwoInputs[index];
            }

            // Adjacency is taken once, before anyone moves, so both attacks in a step use the
            // cells from the start of that step.
            bool playersAdjacent = ArePlayersAdjacent();

            //Player ONE ATTACKING
            if (playerOneAttacking && playersAdjacent)
            {
                BumpOtherBee(0, 1, stepTime);
                if (playerTwoDefending)
                {
                    // A defended attack bumps both bees and stuns the attacker with 2. The
                    // attacker still plays this step's attack, then loses the next step.
                    BumpOtherBee(1, 0, stepTime);
                    StartCoroutine(GetStunned(0, stunAfterAttackDelayFactor * stepTime));
                    playerOneStuns = 2;
                }
                else
                {
                    // An undefended attack gives the target 1, which costs only this step's input.
                    // If both bees attack, each stuns the other with 1, yet both attacks still
                    // play.
                    StartCoroutine(GetStunned(1, stunAfterAttackDelayFactor * stepTime));
                    playerTwoStuns = 1;
                }
            }

            //Player TWO ATTACKING
            if (playerTwoAttacking && playersAdjacent)
            {
                BumpOtherBee(1, 0, stepTime);
                if (playerOneDefending)
                {
                    BumpOtherBee(0, 1, stepTime);
                    StartCoroutine(GetStunned(1, stunAfterAttackDelayFactor * stepTime));
                    playerTwoStuns = 2;
                }
                else
                {
                    StartCoroutine(GetStunned(0, stunAfterAttackDelayFactor * stepTime));
                    playerOneStuns = 1;
                }
            }

            // A player stunned from an earlier step, or hit this step without attacking, skips the
            // input entirely.
            if (playerOneStuns > 0 && !playerOneAttacking)
            {
                Debug.Log("Player one is stunned & didn't attack. Draw dizzy bee here");
            }
            else if (index < playerOneInputs.Count)
            {
                // Comparing the cells before and after tells whether the move was accepted.
                Vector3Int lastPos = currentPlayerPositions[0];
                ExecutePlayerTurn(0, playerOneInputs[index], stepTime);
                Vector3Int newPos = currentPlayerPositions[0];
                if (playerOneStuns > 0)
                {
                    Debug.Log("player one got stunned but attacked, so draw dizzy but after the atk which should have already fired");
                }

                // If the bee moved onto a slow cell and has a next input, that input is
                // overwritten with wait. For example, [right, up] landing on a slow cell after
                // right becomes [right, wait].
                if (!lastPos.Equals(newPos) && playerOneInputs.Count > index + 1)
                {
                    //check if on ice
                    bool onSlow = false;
                    for (int i = 0; i < generator.slowPos.Count; i++)
                    {
                        if (newPos == generator.slowPos[i])
                        {
                            onSlow = true;
                            break;
                        }
                    }
                    if (onSlow)
                    {
                        //replace next instruction with wait
                        playerOneInputs[index + 1] = DanceInput.wait;
                    }
                }
            }

            // Same handling for player two. It runs after player one's move in this step has
            // already changed player one's cell.
            if (playerTwoStuns > 0 && !playerTwoAttacking)
            {
                Debug.Log("Player two is stunned & didn't attack. draw dizzy bee here");
            }
            else if (index < playerTwoInputs.Count)
            {
                Vector3Int lastPos = currentPlayerPositions[1];
                ExecutePlayerTurn(1, playerTwoInputs[index], stepTime);
                Vector3Int newPos = currentPlayerPositions[1];
                if (playerTwoStuns > 0)
                {
                    Debug.Log("player two got stunned but attacked, so draw dizzy but after the atk which should have already fired");
                }

                if (!lastPos.Equals(newPos) && playerTwoInputs.Count > index + 1)
                {
                    //check if on ice
                    bool onSlow = false;
                    for (int i = 0; i < generator.slowPos.Count; i++)
                    {
                        if (newPos == generator.slowPos[i])
                        {
                            onSlow = true;
                            break;
                        }
                    }
                    if (onSlow)
                    {
                        //replace next instruction with wait
                        playerTwoInputs[index + 1] = DanceInput.wait;
                    }
                }
            }

            // Counters can go below zero; only whether they are above zero matters.
            playerOneStuns--;
            playerTwoStuns --;
            index++;

            // Waiting one step lets the animations started with stepTime finish before the next
            // step.
            yield return new WaitForSeconds(stepTime);
        }

        for (int i = 0; i < mapPlayers.Length; i++)
        {
            mapPlayers[i].SetEffect(-1);
        }
        // The countdown is started, then the coroutine holds for countdown seconds.
        gameController.StartMapCountdown();
        yield return new WaitForSeconds(countdown);
    }

    /// <summary>
    /// Counts diagonal neighbours and a shared cell as adjacent. For example, (2,3) and (3,4) are
    /// adjacent, and (2,3) and (4,3) are not.
    /// </summary>
    private bool ArePlayersAdjacent()
    {
        float x1 = currentPlayerPositions[0].x, y1 = currentPlayerPositions[0].y;
        float x2 = currentPlayerPositions[1].x, y2 = currentPlayerPositions[1].y;

        float xDif = Mathf.Abs(x1 - x2);
        float yDif = Mathf.Abs(y1 - y2);

        return xDif <= 1 & yDif <= 1;
    }

    /// <summary>
    /// A bee wins by standing on the hive cell while holding nectar. If both do, the first sets
    /// Player1Wins and the second turns it into Draw.
    /// </summary>
    public GameController.GameStatus GameStatus()
    {
        GameController.GameStatus status = GameController.GameStatus.Ongoing;
        //check if a bee brought nectar back to the hive
        for (int i = 0; i < 2; i++)
        {
            if (currentPlayerPositions[i] == generator.startPos)
            {
                if (mapPlayers[i].HasNectar())
                {
                    if (status == GameController.GameStatus.Ongoing)
                    {
                        status = i == 0 ? GameController.GameStatus.Player1Wins : GameController.GameStatus.Player2Wins;
                    }
                    else
                    {
                        status = GameController.GameStatus.Draw;
                    }
                }
            }
        }
        return status;
    }

    /// <summary>
    /// The world centre of the start cell, where bees begin and must return with nectar.
    /// </summary>
    public Vector3 GetHivePosition()
    {
        return generator.grid.GetCellCenterWorld(generator.startPos);
    }

    /// <summary>
    /// Animates one bee toward the other bee's cell with failTween; no logical cell changes.
    /// </summary>
    private void BumpOtherBee(int thisPlayer, int otherPlayer, float stepTime)
    {
        int thisX = currentPlayerPositions[thisPlayer].x, thisY = currentPlayerPositions[thisPlayer].y;
        int otherX = currentPlayerPositions[otherPlayer].x, otherY = currentPlayerPositions[otherPlayer].y;
        int xDif = otherX - thisX, yDif = otherY - thisY;

        // this + (other − this) is simply the other bee's cell.
        Vector3Int destination = new Vector3Int(currentPlayerPositions[thisPlayer].x + xDif,
            currentPlayerPositions[thisPlayer].y + yDif, 0);
        Vector3 thisPos = generator.grid.GetCellCenterWorld(currentPlayerPositions[thisPlayer]);
        Vector3 destinationPos = generator.grid.GetCellCenterWorld(destination);
        if (xDif == 0 && yDif == 0)
        {
            //bump a little to the side
            float xChange = thisPlayer == 0 ? -0.05f : 0.05f;
            // On a shared cell the bees nudge in opposite diagonal directions: player 0 by (−0.05,
            // +0.05) and player 1 by (+0.05, −0.05).
            float yChange = thisPlayer == 0 ? 0.05f : -0.05f;
            destinationPos = thisPos + new Vector3(xChange, yChange, 0);
        }
        StartCoroutine(MapPlayer.MoveTo(mapPlayers[thisPlayer].transform, mapPlayers[thisPlayer].GetComponentInChildren<Animator>(),
                    thisPos, destinationPos, mapPlayers[thisPlayer].failTween, stepTime));
    }

    /// <summary>
    /// Delays the stun effect so it appears after the bump has started. The per-step clear removes
    /// it on the next step unless the counter is still positive.
    /// </summary>
    private IEnumerator GetStunned(int stunnedPlayer, float delay)
    {
        yield return new WaitForSeconds(delay);
        mapPlayers[stunnedPlayer].SetEffect(2);
    }
}
