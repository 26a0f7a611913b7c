/*
 * Tests the bubble level editor through Game: the hex grid and its neighbours and scrolling,
 * selecting cells by click, shift-click and drag, painting types, and the check that all balls
 * hang from the top row before a save. Saves and loads are checked both against level files in the
 * test's own data folder and against the levels server that StartServer launches. Bot runs come
 * back into the editor through the static lists of BotHandler. All of these change the Json folder
 * or static state, which the next Game resets.
 */
using System.Collections.Generic;
using System.IO;
using BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The bubble level editor (scene LevelBuilder).</summary>
    public class EditorTests
    {
        /// <summary>
        /// Cells are found by column, then row; a slot with no cell holds null, as 0,1 does.
        /// </summary>
        static LevelBuilderGridCell Cell(int x, int y)
        {
            return LevelBuilderGrid.instance.AllCellsDic[x][y];
        }

        static string Message()
        {
            // The text of the editor's message panel, where save and load results appear.
            return SaveAndReadFromFile.instance.MessegeDisplayText.text;
        }

        /// <summary>Paints a connected level: row 1 in color 1, with a question ball of color 3 under it.</summary>
        static void PaintLevel(Game game)
        {
            // The drag across the top selects all of row 1 before it is painted, and each wait
            // gives the input a frame to see the press, the move and the release; the SelectCell
            // that follows replaces that selection with 2,2 alone.
            game.Run("mouse 20 1460 down", "wait 0.05", "mouse 990 1400", "wait 0.05", "mouse 990 1400 up", "wait 0.1",
                "click LevelBuilderHandler SetCellMainTypeOnClick 1",
                "click LevelBuilderMouseInput SelectCell Cell_2_2", "click LevelBuilderHandler SetCellMainTypeOnClick 3",
                "click LevelBuilderHandler SetCellSubTypeOnClick 1");
        }

        [Fact]
        public void GridHasHexCellsWithNeighboursAndScrolls()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                // AllCells keeps its null slots, 500 in all with 465 real cells, so code that
                // walks it must skip null, as SavedLevelLoadsIntoAFreshGrid does.
                Assert.Equal(500, LevelBuilderGrid.instance.AllCells.Count);
                Assert.Equal(500 - 10 - 25, LevelBuilderGrid.instance.AllCells.FindAll(c => c != null).Count);
                Assert.Null(Cell(0, 1));
                // Neighbours come six to a cell, in the order left, right, the two below, the two
                // above, with null where there is no cell; row 1 finds its lower pair at x - 1 and
                // x, while row 2 finds both pairs at x and x + 1.
                Assert.Equal(new[] { null, Cell(2, 1), Cell(0, 2), Cell(1, 2), null, null }, Cell(1, 1).Neighbors);
                Assert.Equal(new[] { Cell(1, 2), Cell(3, 2), Cell(2, 3), Cell(3, 3), Cell(2, 1), Cell(3, 1) }, Cell(2, 2).Neighbors);
                // Pushing the slider to its end must move the balls to y 700 + 100 * .85 * 34 =
                // 3590.
                game.Run("click GridSlider set_value 1");
                Assert.Equal(700 + 100 * .85f * 34, LevelBuilderGrid.instance.BallsParent.localPosition.y, 2);
            }
        }

        [Fact]
        public void CellsAreSelectedByButtonShiftAndDrag()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                // The list is read again after each command, so SelectedCells must stay the same
                // list object while its contents change.
                List<LevelBuilderGridCell> selected = LevelBuilderMouseInput.instance.SelectedCells;
                // A plain click replaces the selection, so only the second cell is left.
                game.Run("click LevelBuilderMouseInput SelectCell Cell_1_1", "click LevelBuilderMouseInput SelectCell Cell_2_1");
                Assert.Equal(new[] { Cell(2, 1) }, selected);
                // With shift held, 3,1 is added and a second click on 2,1 takes it out again and
                // hides its indicator.
                game.Run("key LeftShift down", "wait 0.05", "click LevelBuilderMouseInput SelectCell Cell_3_1", "click LevelBuilderMouseInput SelectCell Cell_2_1");
                Assert.Equal(new[] { Cell(3, 1) }, selected);
                Assert.False(Cell(2, 1).SelectedIndicator.activeSelf);
                // While the mouse is held, the drag box's lines are shown.
                game.Run("key LeftShift up", "wait 0.05", "mouse 50 1450 down", "wait 0.05", "mouse 350 1380", "wait 0.05");
                Assert.True(LevelBuilderMouseInput.instance.lines[0].gameObject.activeSelf);
                // On release the lines hide and the cells in the box, 1,1 to 3,1, become the
                // selection in grid order, replacing the earlier one.
                game.Run("mouse 350 1380 up", "wait 0.1");
                Assert.Equal(new[] { Cell(1, 1), Cell(2, 1), Cell(3, 1) }, selected);
                Assert.True(Cell(1, 1).SelectedIndicator.activeSelf);
                Assert.False(LevelBuilderMouseInput.instance.lines[0].gameObject.activeSelf);
            }
        }

        [Fact]
        public void PaintingSetsTypesAndConnectionDecidesSaving()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                PaintLevel(game);
                Assert.Equal(1, Cell(9, 1).MainType);
                Assert.Equal(1, Cell(2, 2).SubType);
                Assert.True(Cell(2, 2).front.gameObject.activeSelf);
                // The game's balls index Balls by the type too.
                Assert.Equal(ReferanceHandler.instance.Balls[3], Cell(2, 2).main.sprite);
                // The number typed in LevelInput names the file, so level 3 is saved as level3.txt
                // under the data folder's Resources/Json.
                game.Run("type LevelInput 3", "click LevelBuilderHandler OnClickSaveLocal");
                Assert.True(File.Exists(Path.Combine(game.Data, "Resources", "Json", "level3.txt")));

                // A ball painted at 5,6 touches nothing above it, so the save is refused with a
                // message and no level4.txt is written.
                game.Run("click LevelBuilderMouseInput SelectCell Cell_5_6", "click LevelBuilderHandler SetCellMainTypeOnClick 2",
                    "type LevelInput 4", "click LevelBuilderHandler OnClickSaveLocal");
                Assert.Equal("the balls are seperated and not all of them are connected to the top row", Message());
                Assert.False(File.Exists(Path.Combine(game.Data, "Resources", "Json", "level4.txt")));
            }
        }

        [Fact]
        public void SavedLevelLoadsIntoAFreshGrid()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                PaintLevel(game);
                // Reloading the scene empties the grid, so the checks after the load show what the
                // file brought back.
                game.Run("type LevelInput 2", "click LevelBuilderHandler OnClickSaveLocal", "scene LevelBuilder");
                Assert.Equal(0, Cell(9, 1).MainType);
                game.Run("type LevelInput 2", "click LevelBuilderHandler OnClickLoad");
                // Each cell of row 1 must come back as 1, and 2,2 as type 3 with sub type 1; every
                // other cell must be 0.
                Assert.Equal(2, LevelBuilderHandler.Data.Level);
                foreach (LevelBuilderGridCell cell in LevelBuilderGrid.instance.AllCells)
                {
                    if (cell != null)
                    {
                        bool painted = cell.IndexY == 1 || (cell.IndexX == 2 && cell.IndexY == 2);
                        Assert.Equal(painted ? (cell.IndexY == 1 ? 1 : 3) : 0, cell.MainType);
                        Assert.Equal(cell.IndexX == 2 && cell.IndexY == 2 ? 1 : 0, cell.SubType);
                    }
                }
                // A loaded level saves unchanged, with its moves and three-star score.
                game.Run("type LevelInput 1", "click LevelBuilderHandler OnClickLoad", "click LevelBuilderHandler OnClickSaveLocal");
                // A hidden message panel means the save raised no error.
                Assert.False(SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.activeSelf);
                // 30 and 380 are the moves and score of the level1.txt copied in by Game.
                Assert.Contains("\"MovesMax\":\"30\",\"ScoreThree\":\"380\"", File.ReadAllText(Path.Combine(game.Data, "Resources", "Json", "level1.txt")));
            }
        }

        [Fact]
        public void EmptyLevelFieldsAndMissingFilesAreLogged()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                PaintLevel(game);
                // With an empty level field each of the four buttons logs the error once and does
                // nothing else: no exception, and no level0 file.
                game.Run("click LevelBuilderHandler OnClickSaveLocal", "click LevelBuilderHandler OnClickSave",
                    "click LevelBuilderHandler OnClickLoad", "click LevelBuilderHandler OnClickLoadWeb");
                Assert.Equal(4, game.Output.Split("[Error] no level input").Length - 1);
                Assert.DoesNotContain("Exception", game.Output);
                Assert.Empty(Directory.GetFiles(Path.Combine(game.Data, "Resources", "Json"), "level0*"));

                // A missing level is logged and leaves the grid as level 1 filled it.
                game.Run("type LevelInput 1", "click LevelBuilderHandler OnClickLoad", "type LevelInput 9", "click LevelBuilderHandler OnClickLoad");
                Assert.Contains("[Error] level 9 was not found", game.Output);
                Assert.Equal(1, Cell(1, 1).MainType);
            }
        }

        [Fact]
        public void WebLevelsGoThroughTheLevelsServer()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                // Game's static constructor sends HTTP through this server's port.
                using (System.Diagnostics.Process server = Game.StartServer())
                {
                    // While the web request is waiting, its text and panel are shown.
                    game.Run("type UserInput 7", "type LevelInput 5", "type WebLevelInput 5", "click LevelBuilderHandler OnClickLoadWeb");
                    Assert.Equal("loading level 5 with user id of 7", WebLevelsRequest.instance.WebWaitText.text);
                    Assert.True(WebLevelsRequest.instance.WebWaitText.transform.parent.gameObject.activeSelf);
                    // Once the answer arrives the wait panel hides, and an unknown level shows
                    // "not found" and logs the null level.
                    game.Run("wait 0.05", "click LevelBuilderHandler PlayOnclick");
                    Assert.False(WebLevelsRequest.instance.WebWaitText.transform.parent.gameObject.activeSelf);
                    Assert.Equal("level 5 was not found", Message());
                    Assert.Contains("[Error] Level is null", game.Output);
                    PaintLevel(game);
                    // Saving to the web uses the typed user id and web level number, 7 and 5.
                    game.Run("click LevelBuilderHandler OnClickSave", "wait 0.05");
                    Assert.Equal("level 5 saved for user 7", Message());

                    // After the scene reloads, the same user and level bring back the painted
                    // cells from the server.
                    game.Run("scene LevelBuilder", "type UserInput 7", "type WebLevelInput 5", "click LevelBuilderHandler OnClickLoadWeb", "wait 0.05");
                    Assert.Equal(1, Cell(9, 1).MainType);
                    Assert.Equal(3, Cell(2, 2).MainType);
                    Assert.Equal(1, Cell(2, 2).SubType);
                    Assert.Equal(0, Cell(2, 3).MainType);
                    // Without a server the next web load must fail, showing a message that starts
                    // with "Error : ".
                    server.Kill();
                    server.WaitForExit();
                }
                game.Run("click LevelBuilderHandler OnClickLoadWeb", "wait 0.05");
                Assert.StartsWith("Error : ", Message());
                Assert.True(SaveAndReadFromFile.instance.MessegeDisplayText.transform.parent.gameObject.activeSelf);
            }
        }

        [Fact]
        public void PlayBuildsTheEditedLevel()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                PaintLevel(game);
                // Play saves and opens GameBbl with the edited level, 9 balls of color 1 and the
                // one color-3 question ball, not in bot mode.
                game.Run("type LevelInput 1", "type UserInput 3", "click LevelBuilderHandler OnClickSaveLocal", "click LevelBuilderHandler PlayOnclick", "wait 0.05");
                Assert.Equal("GameBbl", Host.CurrentScene);
                Assert.False(GameHandler.BotTest);
                Assert.Equal(9, GameGrid.instance.ColorsCount[1]);
                Assert.Equal(1, GameGrid.instance.ColorsCount[3]);
                // The user id is static, so it must survive the change of scene.
                Assert.Equal(3, LevelBuilderHandler.UserId);
            }
        }

        [Fact]
        public void BotRunsTuneTheLevelAndJumpToTheNext()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                PaintLevel(game);
                // The bot test starts GameBbl with visuals off and with empty result lists.
                game.Run("type LevelInput 2", "click LevelBuilderHandler OnClickSaveLocal", "type LevelInput 1", "type UserInput 3",
                    "click LevelBuilderHandler OnClickSaveLocal", "click LevelBuilderHandler BotTestOnclick", "wait 0.05");
                Assert.Equal("GameBbl", Host.CurrentScene);
                Assert.False(GameHandler.ShowVisual());
                Assert.Empty(BotHandler.BotMoves);

                // Three bot runs are faked here, and reloading LevelBuilder with JumpLevels set
                // lets one frame apply them, save the level and start level 2 in bot mode.
                BotHandler.BotMoves.AddRange(new[] { 31, 23, 40 });
                BotHandler.BotScores.AddRange(new[] { 1000, 2000, 1500 });
                Host.LoadScene("LevelBuilder");
                LevelBuilderHandler.instance.JumpLevels = true;
                Host.Frame();
                Assert.Equal("GameBbl", Host.CurrentScene);
                Assert.Equal(2, GameHandler.CurrentLevel);
                Assert.True(GameHandler.BotTest);
                // 23 moves round down to 20, plus 10; the best score less a fifth of the spread.
                string saved = File.ReadAllText(Path.Combine(game.Data, "Resources", "Json", "level1.txt"));
                Assert.Contains("\"MovesMax\":\"30\"", saved);
                // 2000 - (2000 - 1000) / 5 = 1800.
                Assert.Contains("\"ScoreThree\":\"1800\"", saved);
                // The painted question ball must still be in the saved file.
                Assert.Contains("\"IndexX\":\"2\",\"IndexY\":\"2\",\"MainType\":\"3\"", saved);
            }
        }

        [Fact]
        public void SaveRetriesUntilTheWriteSucceeds()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                PaintLevel(game);
                game.Run("type LevelInput 1", "type UserInput 3", "click LevelBuilderHandler OnClickSaveLocal");
                // One bot run of 12 moves gives 10 + 10 = 20 moves.
                BotHandler.BotMoves = new List<int> { 12 };
                BotHandler.BotScores = new List<int> { 500 };
                GameHandler.CurrentLevel = 1;
                string json = Path.Combine(game.Data, "Resources", "Json");
                // The Json folder is moved away and a file put in its place, so the first write
                // must fail and the blocker stays shown.
                Directory.Move(json, json + ".away");
                File.Copy(Path.Combine(json + ".away", "level1.txt"), json);
                game.Run("scene LevelBuilder");
                Assert.True(LevelBuilderHandler.instance.SaveBlocker.activeSelf);
                // Once the folder is back, a later retry within 0.6 seconds must write the file
                // and hide the blocker.
                File.Delete(json);
                Directory.Move(json + ".away", json);
                game.Run("wait 0.6");
                Assert.False(LevelBuilderHandler.instance.SaveBlocker.activeSelf);
                Assert.Contains("\"MovesMax\":\"20\"", File.ReadAllText(Path.Combine(json, "level1.txt")));
            }
        }

        [Fact]
        public void ConnectionCountsGroupsHangingFromTheTopRow()
        {
            using (Game game = new Game("LevelBuilder"))
            {
                // A lone ball with nothing in the top row counts 0.
                Cell(2, 4).SetMainType(2);
                Assert.Equal(0, LevelBuilderGrid.instance.SearchUnconnectedBalls());
                // 2,1 in the top row with 2,2 under it, plus the lone 2,4, count as 2.
                Cell(2, 1).SetMainType(1);
                Cell(2, 2).SetMainType(1);
                Assert.Equal(2, LevelBuilderGrid.instance.SearchUnconnectedBalls());
                // Found after both groups, 3,3 touches 2,2 and 2,4, so the groups are merged.
                Cell(3, 3).SetMainType(1);
                Assert.Equal(1, LevelBuilderGrid.instance.SearchUnconnectedBalls());
                // A sub type on an empty cell is refused and stays 0.
                Cell(0, 4).SetSubType(2);
                Assert.Equal(0, Cell(0, 4).SubType);
            }
        }
    }
}
