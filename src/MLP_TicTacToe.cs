/*
 * Runs a nine-cell tic-tac-toe board against a computer opponent whose strength is stored in
 * PlayerPrefs and adjusted from the stored win and loss record. Start sizes the grid, reads the
 * level and spawns the cells one by one. Each cell's button and the AI both go through cellAction,
 * which marks the cell, flips player1Turn and calls checkCells. Update starts a delayed AI turn
 * whenever player1Turn is false. aiTurn looks for its own winning cell, then for a cell that
 * blocks the player, then picks a random free one, and the level decides by chance whether the
 * first two are skipped. When checkCells finds a line or a full board, gameWon records the result,
 * may move the level by one step and starts the end-screen animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MLP_TicTacToe : MonoBehaviour {
    public GameObject cell;
    public float effectTime;
    public Sprite player1, player2;
    public Color spriteColor, markColor;
    public float markEffectTime;

    /// <summary>
    /// The order matches the stored MLPTTT_Level values 0 to 4 that Start maps onto this enum.
    /// </summary>
    public enum AiLevel { random, beginner, amateur, pro, omniscient };
    [Space(20), Tooltip("AI")]
    public bool aiPlayer = true;
    public AiLevel level = AiLevel.beginner;
    /// <summary>
    /// Holds the same 0 to 4 number as level; the shown code only assigns it.
    /// </summary>
    public int aiLevel;

    private GridLayoutGroup grid;
    private RectTransform rect;
    private GameObject playerTurnLabel;
    private Text winLabel, timeLabel;
    /// <summary>
    /// player1Turn starts true, so the human moves first. aiThinking stops Update from starting a
    /// second AI turn while one is pending, and gameOver makes cellAction ignore every later move.
    /// </summary>
    private bool turn, gaming, checkingCells, player1Turn = true, aiThinking, gameOver;
    /// <summary>
    /// 0 means free, 1 the first player's mark and 2 the second player's or AI's mark. Indices run
    /// row by row, so row r, column c is r * 3 + c.
    /// </summary>
    private int[] cellStates = new int[9];
    private float time;
    private System.Collections.Generic.List<int> freeCells, playerCells, aiCells;
    /// <summary>
    /// loadGrid fills this in index order, so cells[i] is the button for cellStates[i].
    /// </summary>
    private System.Collections.Generic.List<GameObject> cells = new System.Collections.Generic.List<GameObject>(9);

    void Start() {
        grid = GetComponent<GridLayoutGroup>();
        rect = GetComponent<RectTransform>();
        playerTurnLabel = GameObject.Find("player turn text");
        winLabel = GameObject.Find("win text").GetComponent<Text>();
        timeLabel = GameObject.Find("game time label").GetComponent<Text>();

        // Three cells plus two gaps and the padding fill the width. With width 600, spacing 10 and
        // padding 20 + 20, the size is 200 - 6.67 - 13.33 = 180.
        float size = rect.rect.width / 3f - (2f * grid.spacing.x / 3f) - (grid.padding.left + grid.padding.right) / 3f;
        grid.cellSize = new Vector2(size, size);

        // Any stored value outside 0 to 4 falls back to the random level.
        switch (PlayerPrefs.GetInt("MLPTTT_Level", 0)) {
            case 0:
                level = AiLevel.random;
                aiLevel = 0;
                break;
            case 1:
                level = AiLevel.beginner;
                aiLevel = 1;
                break;
            case 2:
                level = AiLevel.amateur;
                aiLevel = 2;
                break;
            case 3:
                level = AiLevel.pro;
                aiLevel = 3;
                break;
            case 4:
                level = AiLevel.omniscient;
                aiLevel = 4;
                break;
            default:
                level = AiLevel.random;
                aiLevel = 0;
                break;
        }
        // Runs as a coroutine so the cells appear one after another instead of all at once.
        StartCoroutine(loadGrid());
    }

    void Update() {
        if (turn) {
            // turnlabelEffect keeps turn set for 0.5 s, so spinning at 720 degrees per second
            // gives exactly one full flip of the label.
            playerTurnLabel.transform.Rotate(Vector3.right * Time.deltaTime * 720);
        }
        if (gaming) {
            // The clock runs only while gaming is set: cellAction sets it on the first move, and
            // gameWon clears it.
            time += Time.deltaTime;
        }

        // delayedAiTurn sets aiThinking before its first yield, so the next frame does not start
        // another coroutine.
        if (!player1Turn && aiPlayer && !aiThinking) {
            StartCoroutine(delayedAiTurn());
        }
    }

    /// <summary>
    /// The column is column, column + 3 and column + 6. When two of them hold the player's mark,
    /// the third index is returned without checking that it is free, so callers filter it through
    /// freeCells. For example, if column 1 has cells 1 and 7, the result is 4.
    /// </summary>
    int checkColumn(int player, int column) {
        if (cellStates[column] == cellStates[column + 3] && cellStates[column] == player) {
            return column + 6;
        }
        if (cellStates[column + 3] == cellStates[column + 6] && cellStates[column + 3] == player) {
            return column;
        }
        if (cellStates[column] == cellStates[column + 6] && cellStates[column] == player) {
            return column + 3;
        }
        return -1;
    }

    /// <summary>
    /// Same test on cells row * 3 to row * 3 + 2. For example, if row 2 has cells 6 and 7, the
    /// result is 8, whether or not 8 is free.
    /// </summary>
    int checkRow(int player, int row) {
        if (cellStates[row * 3] == cellStates[row * 3 + 1] && cellStates[row * 3] == player) {
            return row * 3 + 2;
        }
        if (cellStates[row * 3 + 1] == cellStates[row * 3 + 2] && cellStates[row * 3 + 1] == player) {
            return row * 3;
        }
        if (cellStates[row * 3] == cellStates[row * 3 + 2] && cellStates[row * 3] == player) {
            return row * 3 + 1;
        }
        return -1;
    }

    /// <summary>
    /// Returns the missing diagonal cell when two of a diagonal's cells belong to the player and it
    /// is free, so that the other diagonal is still checked when it is taken; the centre (4) is
    /// returned when either pair of opposite corners is held.
    /// </summary>
    int checkDiagonals(int player) {
        if (cellStates[4] == cellStates[8] && cellStates[4] == player && cellStates[0] == 0) {
            return 0;
        }
        if (cellStates[4] == cellStates[6] && cellStates[4] == player && cellStates[2] == 0) {
            return 2;
        }
        if ((cellStates[0] == cellStates[8] && cellStates[0] == player || cellStates[2] == cellStates[6] && cellStates[2] == player) && cellStates[4] == 0) {
            return 4;
        }
        if (cellStates[2] == cellStates[4] && cellStates[2] == player && cellStates[6] == 0) {
            return 6;
        }
        if (cellStates[0] == cellStates[4] && cellStates[0] == player && cellStates[8] == 0) {
            return 8;
        }
        return -1;
    }

    IEnumerator delayedAiTurn() {
        if (!aiThinking) {
            aiThinking = true;
            // The short random pause makes the AI's reply look less instant.
            yield return new WaitForSeconds(Random.Range(0.1f, 0.6f));
            aiTurn();
        }
    }

    void aiTurn() {
        // gaming stays false until the first move and again after gameWon, so the AI never opens
        // the game or plays after it ends.
        if (!player1Turn && aiPlayer && gaming) {
            freeCells = new System.Collections.Generic.List<int>();
            playerCells = new System.Collections.Generic.List<int>();
            aiCells = new System.Collections.Generic.List<int>();

            // These lists are rebuilt from cellStates on every call, so they match the board at
            // this moment.
            for (int i = 0; i < 9; i++) {
                switch (cellStates[i]) {
                    case 0:
                        freeCells.Add(i);
                        break;
                    case 1:
                        playerCells.Add(i);
                        break;
                    case 2:
                        aiCells.Add(i);
                        break;
                }
            }

            // Each pass tries the diagonals, row i and column i, and stops at the first candidate
            // that is free. checkDiagonals does not use i, so it gives the same answer on every
            // pass.
            int move = -1;
            for (int i = 0; i < 3; i++) {
                move = checkDiagonals(2);
                if (move != -1 && freeCells.Contains(move)) {
                    break;
                }
                move = checkRow(2, i);
                if (move != -1 && freeCells.Contains(move)) {
                    break;
                }
                move = checkColumn(2, i);
                if (move != -1 && freeCells.Contains(move)) {
                    break;
                }
            }

            // A free winning cell is played unless the level switch below discards it.
            if (move != -1 && freeCells.Contains(move)) {
                Debug.Log("WINNING MOVE!!");
                Debug.Log("cells[" + move + "]: " + cells[move].name);
                Debug.Log("CellAction");

                // The chance that a found move is dropped is 100% for random, 85% for beginner,
                // 50% for amateur, 25% for pro and 0 for omniscient. For example, pro keeps the
                // move only when Random.value is above 0.25.
                switch (level) {
                    case AiLevel.random:
                        move = -1;
                        break;
                    case AiLevel.beginner:
                        if (Random.value <= 0.85f) {
                            move = -1;
                        }
                        break;
                    case AiLevel.amateur:
                        if (Random.value <= 0.5f) {
                            move = -1;
                        }
                        break;
                    case AiLevel.pro:
                        if (Random.value <= 0.25f) {
                            move = -1;
                        }
                        break;
                    case AiLevel.omniscient:
                        break;
                }

                if (move != -1) {
                    cellAction(cells[move], move, true);
                    aiThinking = false;
                    return;
                } else {
                    Debug.Log("Dumbed down by ai level");
                }
            }

            // This search looks for the human's marks (1), so the cell it finds would complete the
            // human's line and taking it blocks that line. It runs only when move is -1 at this
            // point.
            if (move == -1) {
                for (int i = 0; i < 3; i++) {
                    move = checkDiagonals(1);
                    if (move != -1 && freeCells.Contains(move)) {
                        break;
                    }
                    move = checkRow(1, i);
                    if (move != -1 && freeCells.Contains(move)) {
                        break;
                    }
                    move = checkColumn(1, i);
                    if (move != -1 && freeCells.Contains(move)) {
                        break;
                    }
                }


                if (move != -1 && freeCells.Contains(move)) {
                    Debug.Log("PLAYER THREAT!");
                    Debug.Log("cells[" + move + "]: " + cells[move].name);
                    Debug.Log("freeCells");
                    Debug.Log(freeCells);
                    Debug.Log("CellAction");

                    // The same odds as for the winning move, drawn again, so a level can skip both
                    // the win and the block in one turn.
                    switch (level) {
                        case AiLevel.random:
                            move = -1;
                            break;
                        case AiLevel.beginner:
                            if (Random.value <= 0.85f) {
                                move = -1;
                            }
                            break;
                        case AiLevel.amateur:
                            if (Random.value <= 0.5f) {
                                move = -1;
                            }
                            break;
                        case AiLevel.pro:
                            if (Random.value <= 0.25f) {
                                move = -1;
                            }
                            break;
                        case AiLevel.omniscient:
                            break;
                    }

                    if (move != -1) {
                        cellAction(cells[move], move, true);
                        aiThinking = false;
                        return;
                    } else {
                        Debug.Log("Dumbed down by ai level");
                    }
                }
            }

            // The fallback picks a random free cell. When the board is full, no move is made.
            if (freeCells.Count > 0) {
                Debug.Log("NO THREAT && NO WIN MOVE --> RANDOM");
                int random;
                // Every entry of freeCells was free when the list was built in this call, so the
                // first draw already ends the loop.
                do {
                    random = Random.Range(0, freeCells.Count);
                } while (cellStates[freeCells[random]] != 0);
                Debug.Log("i: " + random);
                Debug.Log("freeCells[" + random + "]: " + freeCells[random]);
                Debug.Log("cells[" + freeCells[random] + "]: " + cells[freeCells[random]].name);
                Debug.Log("CellAction");

                cellAction(cells[freeCells[random]], freeCells[random], true);
            }
            // Clearing the flag lets Update schedule the AI again the next time player1Turn turns
            // false.
            aiThinking = false;
        } else {
            // Reached when gaming is false, for example after gameWon. Clearing aiThinking lets
            // Update schedule another attempt while player1Turn stays false.
            Debug.Log(gaming);
            Debug.Log(player1Turn);
            Debug.Log(aiPlayer);
            aiThinking = false;
        }
    }


    //Called on game start.
    IEnumerator loadGrid() {
        // Exactly nine cells are created, which matches cellStates and the index math in the check
        // methods.
        for (int i = 0; i < 9; i++) {
            var newCell = Instantiate(cell);
            newCell.transform.SetParent(transform, false);
            // The name doubles as the cell index: the click listener parses it back, and
            // markSprites finds cells with GameObject.Find by this name.
            newCell.name = "" + i;
            // newCell is declared inside the loop, so each listener captures its own cell and no
            // call passes isAi.
            newCell.GetComponent<Button>().onClick.AddListener(() => { cellAction(newCell, int.Parse(newCell.name)); });
            var image = newCell.transform.GetChild(0).gameObject;
            // The mark image stays hidden until cellAction shows it for the cell that was played.
            image.SetActive(false);
            cells.Add(newCell);
            //Wait for animation on cells instantiate.
            yield return new WaitForSeconds(effectTime / 9);
        }
    }

    public void cellAction(GameObject cell, int cellIndex, bool isAi = false) {
        // Rejects moves while a win check is running, after the game has ended and on cells that
        // are already taken.
        if (checkingCells || gameOver) {
            return;
        }
        if (cellStates[cellIndex] != 0) {
            return;
        }
        // When the AI is on, the human's clicks during the AI's turn are ignored. Only aiTurn
        // passes isAi = true.
        if (aiPlayer && !isAi && !player1Turn) {
            return;
        }

        // The first accepted move starts the timer and enables aiTurn.
        gaming = true;
        var image = cell.transform.GetChild(0).gameObject;
        var spr = image.GetComponent<Image>();
        spr.color = spriteColor;

        image.SetActive(true);
        // A non-AI call made on the AI's turn only gets here when aiPlayer is off, and then the
        // second player marks the cell.
        if (player1Turn) {
            cellStates[cellIndex] = 1;
            spr.sprite = player1;
            playerTurnLabel.GetComponent<Text>().text = "Pensando...";
        } else {
            cellStates[cellIndex] = 2;
            spr.sprite = player2;
            playerTurnLabel.GetComponent<Text>().text = "Tu turno";
        }

        // The turn flips before checkCells, so when the game ends player1Turn already names the
        // player who would move next.
        player1Turn = !player1Turn;
        //Start animation at playerTurn label.
        StartCoroutine(turnlabelEffect());
        //Function to win ckecking for 3 lines.
        checkCells();
    }


    //Throws the game win function if you have 3 lines.
    public void checkCells() {
        // Each pass of the loop tests column i and then row i. Both diagonals come after the loop,
        // and a draw is reported only when no line exists and no cell is 0. For example, with
        // cells 2, 4 and 6 all set to 2, gameWon(2) is called.
        checkingCells = true;
        for (int i = 0; i < 3; i++) {
            if (cellStates[i] != 0 && cellStates[i] == cellStates[i + 3] && cellStates[i] == cellStates[i + 6]) {
                StartCoroutine(markSprites(i, i + 3, i + 6));
                gameWon(cellStates[i]);
                checkingCells = false;
                return;
            }
            if (cellStates[i * 3] != 0 && cellStates[i * 3] == cellStates[i * 3 + 1] && cellStates[i * 3] == cellStates[i * 3 + 2]) {
                StartCoroutine(markSprites(i * 3, i * 3 + 1, i * 3 + 2));
                gameWon(cellStates[i * 3]);
                checkingCells = false;
                return;
            }
        }
        if (cellStates[0] != 0 && cellStates[0] == cellStates[4] && cellStates[0] == cellStates[8]) {
            StartCoroutine(markSprites(0, 4, 8));
            gameWon(cellStates[0]);
            checkingCells = false;
            return;
        }
        if (cellStates[2] != 0 && cellStates[2] == cellStates[4] && cellStates[2] == cellStates[6]) {
            StartCoroutine(markSprites(2, 4, 6));
            gameWon(cellStates[2]);
            checkingCells = false;
            return;
        }
        for (int i = 0; i < 9; i++) {
            if (cellStates[i] == 0) {
                checkingCells = false;
                return;
            }
        }
        gameWon(0);
        checkingCells = false;
    }

    void recalcLevel() {
        // Runs after gameWon has counted this game, so Plays is at least 1 here, and the check
        // happens on every tenth game.
        if (PlayerPrefs.GetInt("MLPTTT_Plays") % 10 == 0) {
            // The ratios cover all stored games, not only the last ten.
            float winRatio = (float)PlayerPrefs.GetInt("MLPTTT_Wins") / PlayerPrefs.GetInt("MLPTTT_Plays");
            Debug.Log("WinRatio: " + winRatio);
            if (winRatio < 0.45f) {
                Debug.Log("Lowering level!");
                lowerLevel();
            }

            float loseRatio = (float)PlayerPrefs.GetInt("MLPTTT_Loses") / PlayerPrefs.GetInt("MLPTTT_Plays");
            Debug.Log("LoseRatio: " + loseRatio);
            // Both tests can pass together and cancel out. For example, with 10 plays, 4 wins and
            // 4 losses, both ratios are 0.4, so the level drops one step and then rises one step.
            if (loseRatio < 0.45f) {
                Debug.Log("Raising level!");
                raiseLevel();
            }
        }
    }

    void lowerLevel() {
        // The guards here and in raiseLevel keep the stored level within 0 to 4. The new level
        // takes effect only when Start reads it again.
        if (PlayerPrefs.GetInt("MLPTTT_Level", 0) > 0) {
            PlayerPrefs.SetInt("MLPTTT_Level", PlayerPrefs.GetInt("MLPTTT_Level") - 1);
            PlayerPrefs.Save();
        }
    }

    void raiseLevel() {
        if (PlayerPrefs.GetInt("MLPTTT_Level", 0) < 4) {
            PlayerPrefs.SetInt("MLPTTT_Level", PlayerPrefs.GetInt("MLPTTT_Level") + 1);
            PlayerPrefs.Save();
        }
    }

    //Game end logic. Shows the winner on text, stores the results and starts the end game corroutine
    public void gameWon(int player) {
        gaming = false;
        gameOver = true;
        // 1 is the human's win, 2 the AI's win and 0 a draw.
        if (player != 0) {
            if (player == 1) {
                winLabel.text = "¡HAS GANADO!";
                PlayerPrefs.SetInt("MLPTTT_Wins", PlayerPrefs.GetInt("MLPTTT_Wins", 0) + 1);
            } else {
                winLabel.text = "¡HAS PERDIDO!";
                PlayerPrefs.SetInt("MLPTTT_Loses", PlayerPrefs.GetInt("MLPTTT_Loses", 0) + 1);
            }
        } else {
            winLabel.text = "EMPATE";
        }
        // Draws count as plays too, so they lower both ratios in recalcLevel.
        PlayerPrefs.SetInt("MLPTTT_Plays", PlayerPrefs.GetInt("MLPTTT_Plays", 0) + 1);
        PlayerPrefs.Save();
        recalcLevel();

        // For example, time = 125.7 gives minutes 2, seconds 5 and the text "2:05".
        int minutes = Mathf.FloorToInt(time / 60f);
        int seconds = Mathf.FloorToInt(time - minutes * 60);
        string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
        timeLabel.text = "Tiempo: " + niceTime;


        // The end screen waits in endGame so the winning line can finish lighting up.
        StartCoroutine(endGame());
    }


    //Load the same scene.
    public void restart() {
        // Reloading the scene rebuilds the board and runs Start again, which reads any level that
        // recalcLevel changed.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    //Mark the cell on win with the mark effect.
    IEnumerator markSprites(int sprite1, int sprite2, int sprite3) {
        Image[] sprites = new Image[3];
        // The lookup relies on the digit names that loadGrid gave the cells.
        sprites[0] = GameObject.Find("" + sprite1).transform.GetChild(0).GetComponent<Image>();
        sprites[1] = GameObject.Find("" + sprite2).transform.GetChild(0).GetComponent<Image>();
        sprites[2] = GameObject.Find("" + sprite3).transform.GetChild(0).GetComponent<Image>();
        foreach (var sprite in sprites) {
            // Each cell waits a third of markEffectTime before it changes colour, so the whole
            // line takes markEffectTime.
            yield return new WaitForSeconds(markEffectTime / 3);
            sprite.color = markColor;
        }
    }

    IEnumerator turnlabelEffect() {
        turn = true;
        // During this half second Update spins the label, and then the rotation is reset to
        // straight.
        yield return new WaitForSeconds(.5f);
        turn = false;
        playerTurnLabel.transform.rotation = Quaternion.identity;
    }

    //Loads "game over" screen after markeffect.
    IEnumerator endGame() {
        //Wait for mark effect to finish.
        yield return new WaitForSeconds(markEffectTime + 0.5f);
        // The animator is on the parent object, and the game-over state is driven through its
        // "game over" bool.
        var animator = transform.parent.GetComponent<Animator>();
        animator.SetBool("game over", true);
    }
}
