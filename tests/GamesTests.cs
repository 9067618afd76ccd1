/*
 * Drives the catch game, the falling props, tic-tac-toe and the word search through the EngineTest
 * helpers. The builders Catch, Board and Words create a game's objects, wire its fields and run
 * frames before the test acts. Tests then step time with chosen frame lengths, press objects by
 * OnMouseDown or button clicks, and read back texts, private fields, PlayerPrefs keys and the
 * active scene. Objects are found later by name, so the names given at build time matter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GamesTests : EngineTest
{
    GameObject gameOver;
    Text record;

    /// <summary>
    /// Builds the catch scene, with the camera's Screenshot and the KeepDataBetweenScenes object,
    /// and wires the manager by field name; the prefab arrays passed in decide which kinds can
    /// fall.
    /// </summary>
    CatchFrenzyManager Catch(GameObject[] positives, GameObject[] negatives)
    {
        MainCamera().AddComponent<Screenshot>();
        Add<KeepDataBetweenScenes>("Data");
        GameObject go = Node("Catch");
        go.AddComponent<AudioSource>();
        Node("Background", go.transform);
        var manager = go.AddComponent<CatchFrenzyManager>();
        gameOver = Node("GameOver", null, false);
        record = Add<Text>("Record");
        Set(manager, "_back", Add<Button>("Back"), "_game1", Add<Button>("Game1"), "_camara", Add<Button>("Camara"),
            "_selfie", Add<Button>("Selfie"), "positiveObjects", positives, "negativeObjects", negatives,
            "_scoreText", Add<Text>("Score"), "_recordText", record, "_timerLabel", Add<Text>("Timer"),
            "_scoreLabel", Add<Text>("ScoreLabel"), "_gameOverPanel", gameOver, "_preGamePanel", Node("PreGame"));
        // The manager was added to an active object, so only work done from the first frame on
        // sees the fields set above.
        Frames(1);
        return manager;
    }

    /// <summary>
    /// Skips children without FrenzyObject, such as the Background node.
    /// </summary>
    static FrenzyObject[] Falling(CatchFrenzyManager manager)
    {
        return Enumerable.Range(0, manager.transform.childCount).Select(i => manager.transform.GetChild(i).GetComponent<FrenzyObject>()).Where(f => f != null).ToArray();
    }

    [Fact]
    public void CatchGameSpawnsThreeFallingObjectsScoresAPressAndEndsAtTimeUp()
    {
        CatchFrenzyManager manager = Catch(new[] { Host.Prefab("Good") }, new GameObject[0]);
        manager.gameTime = 4;
        manager.objectsToUpSpeed = 1;
        manager.StartGame();
        // Three 0.5 s frames are 1.5 s of the 4 s round: three objects are expected, each falling
        // at 3.
        Frames(3, 0.5f);
        FrenzyObject[] spawned = Falling(manager);
        Assert.Equal(3, spawned.Length);
        Assert.All(spawned, f => Assert.Equal(3f, f.speed));
        float y = spawned[0].transform.position.y;
        Frames(1, 0.5f);
        // 3 per second over 0.5 s is a drop of 1.5.
        Assert.Equal(y - 1.5f, spawned[0].transform.position.y, 3);

        spawned[0].gameObject.SendMessage("OnMouseDown");
        Frames(3, 0.5f);
        Assert.Equal("100", GameObject.Find("Score").GetComponent<Text>().text);
        // With objectsToUpSpeed at 1, one falling object is now expected at 3.01, a 0.01 step up.
        Assert.Contains(Falling(manager), f => f.speed == 3.01f);
        // Seven half-second frames since StartGame have used 3.5 s of the 4, so the panel should
        // show within ten more.
        Assert.True(Host.FramesUntil(() => gameOver.activeSelf, 10, 0.5f));
        Frames(1);
        Assert.Equal(1, manager.transform.childCount);
        Assert.Equal(100, PlayerPrefs.GetInt("RecordCatchFrenzy"));
    }

    [Fact]
    public void CatchGameKeepsTheRecordOnlyWhenBeatenAndANegativeNeverGoesBelowZero()
    {
        PlayerPrefs.SetInt("RecordCatchFrenzy", 200);
        CatchFrenzyManager manager = Catch(new GameObject[0], new[] { Host.Prefab("Bad") });
        manager.StartGame();
        Frames(2, 1f);
        manager.AddPoints();
        foreach (FrenzyObject bad in Falling(manager).Take(2)) bad.gameObject.SendMessage("OnMouseDown");
        manager.AddPoints();
        manager.EndGame();
        // AddPoints adds 100 (three make 300 below), so 100, two negative presses, then 100 more
        // ending at 100 means the presses stopped the score at zero.
        Assert.Equal("100", GameObject.Find("Score").GetComponent<Text>().text);
        // 100 does not beat the stored 200, so the record and its text stay at 200.
        Assert.Equal(200, PlayerPrefs.GetInt("RecordCatchFrenzy"));
        Assert.Equal("200", record.text);
        manager.StartGame();
        for (int i = 0; i < 3; i++) manager.AddPoints();
        manager.EndGame();
        Assert.Equal(300, PlayerPrefs.GetInt("RecordCatchFrenzy"));
        Assert.Equal("300", record.text);
    }

    [Fact]
    public void CatchGameCameraButtonKeepsTheScreenshotThenOpensMainInCaptureMode()
    {
        Catch(new[] { Host.Prefab("Good") }, new GameObject[0]);
        Click(GameObject.Find("Camara").transform);
        // The scene switch and the screenshot are checked only after a frame has run.
        Frames(1);
        Assert.Equal(Screen.width, KeepDataBetweenScenes.Instance.GetLastScreenshot().width);
        Assert.Equal("Captura", PlayerPrefs.GetString("MODE"));
        Assert.Equal("04 - Main", ActiveScene);
    }

    [Fact]
    public void CatchGameOtherButtonsSetTheModeAndLeave()
    {
        Catch(new[] { Host.Prefab("Good") }, new GameObject[0]);
        Click(GameObject.Find("Selfie").transform);
        Assert.Equal("Selfie", PlayerPrefs.GetString("MODE"));
        Click(GameObject.Find("Back").transform);
        Assert.Equal("Normal", PlayerPrefs.GetString("MODE"));
        Click(GameObject.Find("Game1").transform);
        // Selfie and Back only set the mode here; the scene change is checked for Game1 alone.
        Frames(1);
        Assert.Equal("Memory game", ActiveScene);
    }

    [Fact]
    public void FallingPropsSpawnOneAFrameOnTheUILayerAndGoBelowMinusTen()
    {
        var props = Add<FallingPrefabs>("Props");
        props.positiveObjects = new[] { Host.Prefab("Star") };
        // Each one-second frame is expected to spawn one prop: the first on layer 5, Unity's
        // built-in UI layer, tagged prop, at local z 4, falling at 3.
        Frames(1, 1f);
        Transform first = props.transform.GetChild(0);
        Assert.Equal(5, first.gameObject.layer);
        Assert.Equal("prop", first.tag);
        Assert.Equal(4f, first.localPosition.z);
        Assert.Equal(3f, first.GetComponent<FrenzyObject>().speed);
        // The first prop, falling 3 a second over these frames, is expected gone; with one spawn a
        // frame, four remain.
        Frames(4, 1f);
        Assert.False(first);
        Assert.Equal(4, props.transform.childCount);
        GameObject pressed = props.transform.GetChild(3).gameObject;
        pressed.SendMessage("OnMouseDown");
        Frames(1);
        Assert.False(pressed);
    }

    /// <summary>
    /// Compared by reference with Assert.Same to tell which player marked a cell.
    /// </summary>
    Sprite cross = new Sprite(), nought = new Sprite();

    /// <summary>
    /// Builds a 300 × 300 board under a parent with an Animator, the three named texts and a cell
    /// prefab whose first child holds the mark Image; ten frames let the board lay out.
    /// </summary>
    MLP_TicTacToe Board(bool ai)
    {
        GameObject parent = Node("Game");
        parent.AddComponent<Animator>();
        GameObject board = Node("Board", parent.transform);
        board.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
        board.AddComponent<GridLayoutGroup>().spacing = new Vector2(15, 15);
        var game = board.AddComponent<MLP_TicTacToe>();
        Add<Text>("player turn text");
        Add<Text>("win text");
        Add<Text>("game time label");
        GameObject cell = Host.Prefab("Cell");
        cell.AddComponent<Button>();
        Node("Mark", cell.transform).AddComponent<Image>();
        game.cell = cell;
        game.player1 = cross;
        game.player2 = nought;
        game.aiPlayer = ai;
        game.markEffectTime = 0.3f;
        game.markColor = Color.black;
        Frames(10);
        return game;
    }

    static Image Mark(MLP_TicTacToe game, int cell) { return game.transform.GetChild(cell).GetChild(0).GetComponent<Image>(); }
    static string Label(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void TicTacToeBuildsNineCellsMarksThePressAndTheAiAnswers()
    {
        MLP_TicTacToe game = Board(true);
        Assert.Equal(Enumerable.Range(0, 9).Select(i => "" + i), Enumerable.Range(0, 9).Select(i => game.transform.GetChild(i).name));
        // Three cells and two gaps of 15 across 300: (300 − 30) / 3 = 90.
        Assert.Equal(new Vector2(90, 90), game.GetComponent<GridLayoutGroup>().cellSize);
        Click(game.transform.GetChild(4));
        Assert.Same(cross, Mark(game, 4).sprite);
        Assert.Equal("Pensando...", Label("player turn text"));
        Frames(40);
        // As these checks read it, cellStates holds 0 for a free cell, 1 for the first player and
        // 2 for the second.
        int[] cells = Get<int[]>(game, "cellStates");
        Assert.Equal(1, cells[4]);
        int answer = System.Array.IndexOf(cells, 2);
        Assert.Same(nought, Mark(game, answer).sprite);
        Assert.Equal("Tu turno", Label("player turn text"));
    }

    [Theory]
    [InlineData(new[] { 2, 2, 0, 1, 1, 0, 0, 0, 0 }, 2, "¡HAS PERDIDO!")]
    [InlineData(new[] { 1, 0, 0, 1, 2, 0, 0, 0, 0 }, 6, "")]
    [InlineData(new[] { 2, 2, 1, 0, 1, 0, 0, 0, 1 }, 6, "")]
    public void TicTacToeOmniscientAiTakesTheWinningCellElseBlocks(int[] cells, int expected, string result)
    {
        PlayerPrefs.SetInt("MLPTTT_Level", 4);
        MLP_TicTacToe game = Board(true);
        Assert.Equal(MLP_TicTacToe.AiLevel.omniscient, game.level);
        // Set hands the game this same array with the AI to move, so its move is read back from
        // cells.
        Set(game, "cellStates", cells, "player1Turn", false, "gaming", true);
        Frames(40);
        // AI cells 0 and 1 are completed at 2 for a loss; the player pair 0 and 3 is blocked at 6;
        // with the player on 2, 4 and 8, both 5 and 6 are open threats and 6 is expected.
        Assert.Equal(2, cells[expected]);
        Assert.Equal(result, Label("win text"));
        // A press on a free cell after a loss counts no second loss.
        Click(game.transform.GetChild(8));
        Assert.Equal(result == "" ? 0 : 1, PlayerPrefs.GetInt("MLPTTT_Loses"));
    }

    [Fact]
    public void TicTacToeTwoPlayersWinMarksTheLineRaisesTheLevelAndRestarts()
    {
        PlayerPrefs.SetInt("MLPTTT_Plays", 9);
        PlayerPrefs.SetInt("MLPTTT_Wins", 9);
        PlayerPrefs.SetInt("MLPTTT_Level", 1);
        MLP_TicTacToe game = Board(false);
        // Clicks alternate cross and nought, so cross wins the top row on the fifth click while
        // nought holds 3 and 4.
        foreach (int cell in new[] { 0, 3, 1, 4, 2 }) Click(game.transform.GetChild(cell));
        int[] cells = Get<int[]>(game, "cellStates");
        Assert.Equal(2, cells[3]);
        Assert.Same(nought, Mark(game, 4).sprite);
        Assert.Equal("¡HAS GANADO!", Label("win text"));
        Assert.StartsWith("Tiempo: 0:", Label("game time label"));
        // The win takes stored wins from 9 to 10 and the level from 1 to 2.
        Assert.Equal(10, PlayerPrefs.GetInt("MLPTTT_Wins"));
        Assert.Equal(2, PlayerPrefs.GetInt("MLPTTT_Level"));
        Frames(60);
        Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal(Color.black, Mark(game, i).color));
        Assert.True(game.transform.parent.GetComponent<Animator>().GetBool("game over"));
        game.restart();
        Frames(1);
        Assert.False(game);
    }

    [Fact]
    public void TicTacToeFullBoardIsADrawAndAPoorWinRatioLowersTheLevel()
    {
        PlayerPrefs.SetInt("MLPTTT_Plays", 9);
        PlayerPrefs.SetInt("MLPTTT_Loses", 9);
        PlayerPrefs.SetInt("MLPTTT_Level", 3);
        MLP_TicTacToe game = Board(false);
        // Cross ends on 0, 2, 3, 7, 8 and nought on 1, 4, 5, 6, which completes no line, so the
        // ninth click is a draw.
        foreach (int cell in new[] { 0, 1, 2, 4, 3, 5, 7, 6, 8 }) Click(game.transform.GetChild(cell));
        Assert.Equal("EMPATE", Label("win text"));
        Assert.Equal(10, PlayerPrefs.GetInt("MLPTTT_Plays"));
        // Plays go from 9 to 10 with 9 losses stored, and the level drops from 3 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("MLPTTT_Level"));
    }

    /// <summary>
    /// Builds the word search with cell and word prefabs, one category whose word list is the given
    /// text, and a line drawer; one frame builds the grid.
    /// </summary>
    WordSearch Words(wordPuzzle puzzle, string list, out DrawLinesMouseInput draw)
    {
        GameObject cell = Host.Prefab("Cell");
        cell.AddComponent<Image>();
        Node("Letter", cell.transform).AddComponent<Text>();
        GameObject word = Host.Prefab("Word");
        word.AddComponent<Text>();
        Node("Check", word.transform);
        var search = Add<WordSearch>("WordSearch");
        search.currentCategory = new category { name = "Playa", words = new TextAsset(list), wordPuzzles = new List<wordPuzzle> { puzzle } };
        search.cellPrefab = cell;
        search.grid = Node("Grid").AddComponent<RectTransform>();
        search.wordPrefab = word;
        search.wordList = Node("Words").transform;
        draw = Add<DrawLinesMouseInput>("Lines");
        GameObject line = Host.Prefab("Line");
        line.AddComponent<Image>();
        draw.line = line;
        Frames(1);
        return search;
    }

    static void Drag(WordSearch search, int from, int to)
    {
        Drag(search, from, search.characters[to].label.transform.position);
    }

    /// <summary>
    /// Press on the from cell, move while held, release: one frame each, so the drawer sees press,
    /// drag and release in that order.
    /// </summary>
    static void Drag(WordSearch search, int from, Vector3 to)
    {
        Input.mousePosition = search.characters[from].label.transform.position;
        Input.mouseButtonHeld = true;
        Frames(1);
        Input.mousePosition = to;
        Frames(1);
        Input.mouseButtonHeld = false;
        Frames(1);
    }

    [Fact]
    public void WordSearchHidesTheWordsAndADragFromFirstToLastLetterFindsOneUntilUndo()
    {
        DrawLinesMouseInput draw;
        WordSearch search = Words(new wordPuzzle { size = 5, words = new List<string> { "sol", "mar" } }, "", out draw);
        Assert.Equal(Enumerable.Range(0, 25).Select(i => "" + i), Enumerable.Range(0, 25).Select(i => search.grid.GetChild(i).name));
        var words = Get<List<wordData>>(search, "words");
        Assert.Equal(new[] { "SOL", "MAR" }, words.Select(w => w.word));
        wordData sol = words[0];
        // Three letters lie two steps apart, so half the start-to-end gap is the step; a word
        // running down a 5-wide grid from 2 to 12 gives 5.
        int step = (sol.endPosition - sol.startPosition) / 2;
        Assert.Equal("SOL", string.Concat(Enumerable.Range(0, 3).Select(i => search.characters[sol.startPosition + i * step].character)));

        // Dragging from the last letter back to the first still counts.
        Drag(search, sol.endPosition, sol.startPosition);
        Assert.True(sol.found);
        Assert.True(sol.labelCheckmark.activeSelf);
        Assert.False(words[1].found);
        Assert.Equal(1, draw.transform.childCount);
        draw.undo();
        Frames(1);
        Assert.False(sol.found);
        Assert.False(sol.labelCheckmark.activeSelf);
        Assert.Equal(0, draw.transform.childCount);
    }

    [Fact]
    public void WordSearchDiscardsALineReleasedOnItsStartCellOrOffTheGrid()
    {
        DrawLinesMouseInput draw;
        WordSearch search = Words(new wordPuzzle { size = 4, words = new List<string> { "SOL" } }, "", out draw);
        wordData sol = Get<List<wordData>>(search, "words")[0];
        // Releasing on the start cell, then far off the grid, each keeps no line and finds
        // nothing.
        Drag(search, sol.startPosition, sol.startPosition);
        Assert.False(sol.found);
        Assert.Equal(0, draw.transform.childCount);
        Drag(search, sol.startPosition, new Vector3(1000, 1000, 0));
        Assert.False(sol.found);
        Assert.Equal(0, draw.transform.childCount);
    }

    [Fact]
    public void WordSearchTakesFittingWordsFromTheCategoryListWhenThePuzzleHasNone()
    {
        DrawLinesMouseInput draw;
        // PLAYAGRANDE has 11 letters and cannot fit a 5-wide grid, so only the two fitting words
        // are expected.
        WordSearch search = Words(new wordPuzzle { size = 5, words = new List<string>(), numberOfWords = 2 }, "SOL\nPLAYAGRANDE\nMAR", out draw);
        // Sorted first, so the check does not depend on the order the words are picked in.
        var words = Get<List<wordData>>(search, "words").Select(w => w.word).OrderBy(w => w);
        Assert.Equal(new[] { "MAR", "SOL" }, words);
        Assert.Equal(2, search.wordList.childCount);
    }
}
