/*
 * Runs the brick-breaker scenes through Game and checks the results: the brick wall's layout and
 * sizes, a ball that keeps its speed while breaking bricks, the paddle sending the ball off by
 * where it is hit, and the BrickBuilder editor grid with its type and overlay buttons. Each test
 * starts its own Game, drives it with typed commands and reads scene objects directly.
 */
using System.Linq;
using BrickBreaker;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The brick-breaker prototype (scenes BrickBreaker and BrickBuilder).</summary>
    public class BrickTests
    {
        /// <summary>
        /// Picks bricks by name from Host.Objects and skips inactive ones, so bricks already broken
        /// drop out of the count; the indexes used below follow the order of Host.Objects.
        /// </summary>
        static GameObject[] Bricks()
        {
            return Host.Objects.Where(go => go.name == "Brick" && go.activeInHierarchy).ToArray();
        }

        [Fact]
        public void BrickWallFillsTheSpaceBetweenTheEdges()
        {
            using (Game game = new Game("BrickBreaker"))
            {
                Assert.Equal(11 * 15, Bricks().Length);
                // BricksHandler.instnace is used as spelled.
                Assert.Equal(new Vector2(1, .5f), BricksHandler.instnace.BrickSize);
                Assert.Equal(new Vector3(-5, 6.75f, 0), Bricks()[0].transform.position);
                // 11 columns run from x -5 to 5, one unit apart, and 15 rows of half-unit bricks
                // hang from y 7, so the last brick's centre is 7 - .25 - 14 * .5 = -0.25.
                Assert.Equal(new Vector3(5, 7 - .25f - 14 * .5f, 0), Bricks()[164].transform.position);
                Assert.Equal(.5f, Bricks()[0].GetComponent<SpriteRenderer>().bounds.size.y, 4);
            }
        }

        [Fact]
        public void BallBouncesAtConstantSpeedAndClearsBricks()
        {
            using (Game game = new Game("BrickBreaker"))
            {
                BrickBreaker.Ball ball = GameObject.Find("Ball").GetComponent<BrickBreaker.Ball>();
                Assert.Equal(.5f, ball.GetComponent<SpriteRenderer>().bounds.size.x, 4);
                // Twenty seconds of play are enough for the ball to break some of the 165 bricks.
                game.Run("wait 20");
                Assert.True(Bricks().Length < 165);
                // The speed must still be 8 after all the bounces, and the ball must still be
                // inside the play area.
                Assert.Equal(8, ((Vector3)ball.GetComponent<Rigidbody2D>().velocity).magnitude, 3);
                Assert.InRange(ball.transform.position.x, -5.5f, 5.5f);
                Assert.InRange(ball.transform.position.y, -8f, 7f);
            }
        }

        [Fact]
        public void PaddleSteersByWhereItIsHit()
        {
            using (Game game = new Game("BrickBreaker"))
            {
                BrickBreaker.Ball ball = GameObject.Find("Ball").GetComponent<BrickBreaker.Ball>();
                // The ball starts just above the paddle, right of its centre, heading straight
                // down; one 0.02-second step later it must leave at 45 degrees up and to the
                // right.
                ball.transform.position = new Vector3(.5f, -5.4f, 0);
                ball.transform.up = new Vector3(0, -1, 0);
                game.Run("wait 0.02");
                Assert.Equal(new Vector3(1, 1, 0).normalized, ball.transform.up);

                // Near the left edge, heading up-left, the ball must come back heading up-right at
                // the same angle.
                ball.transform.position = new Vector3(-5.2f, -3, 0);
                ball.transform.up = new Vector3(-1, 1, 0);
                game.Run("wait 0.02");
                Assert.Equal(new Vector3(1, 1, 0).normalized, ball.transform.up);
            }
        }

        [Fact]
        public void BrickEditorGridShowsTypesAndOverlays()
        {
            using (Game game = new Game("BrickBuilder"))
            {
                Assert.Equal(11 * 15, LevelBuilderGridBrick.instance.AllCells.Count);
                // Cell 3,4 sits at index 3 * 15 + 4; its local x is 3 * 100 - 550 = -250 and its y
                // is -4 * 50 = -200, with 100 by 50 cells.
                LevelBuilderBrickCell cell = LevelBuilderGridBrick.instance.AllCells[3 * 15 + 4];
                Assert.Equal(new Vector3(300 - 550, -200, 0), cell.transform.localPosition);
                Assert.Equal(new Vector2(100, 50), cell.GetComponent<RectTransform>().sizeDelta);
                // A sub type on a cell with main type 0 is refused and stays 0.
                game.Run("click BrickCell_3_4 SetSubType 2");
                Assert.Equal(0, cell.SubType);
                // Main type 8 shows the ice ball, and sub type 2 then shows the cream overlay in
                // front.
                game.Run("click BrickCell_3_4 SetMainType 8", "click BrickCell_3_4 SetSubType 2");
                Assert.Equal(ReferanceHandler.instance.BallIce, cell.main.sprite);
                Assert.Equal(ReferanceHandler.instance.BallCream, cell.front.sprite);
                Assert.True(cell.front.gameObject.activeSelf);
                // Type 0 gives a gray cell.
                game.Run("click BrickCell_3_4 SetMainType 0", "click BrickCell_3_4 SetSubType 0");
                Assert.Equal(Color.gray, cell.main.color);
                // A plain color takes Balls[3] and hides the overlay left over from before.
                game.Run("click BrickCell_3_4 SetMainType 3");
                Assert.Equal(ReferanceHandler.instance.Balls[3], cell.main.sprite);
                Assert.False(cell.front.gameObject.activeSelf);
            }
        }
    }
}
