/*
 * Tests the bubble game in GameBbl, playing level 1 through Game: the starting grid and counts,
 * hits, falls and scoring, the question ball's change of color each move, shot and hit animations,
 * score popups, end-of-level bonus shots, boost charging, use and buying, and the aim dots. Most
 * tests call game objects directly or through typed click commands, then step time with wait and
 * read the grid, the GUI texts and the captured output. ColorsCount, the count of balls of each
 * color, is checked after most changes.
 */
using System.Collections.Generic;
using BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The bubble game pieces (scene GameBbl, playing level 1).</summary>
    public class GameTests
    {
        // Level 1: row 1 of color 1, row 2 of color 2 with a color-3 question ball at 2,2, ice at 5,3.
        static Ball BallAt(int x, int y)
        {
            // Null where the cell holds no ball, as at 5,4.
            return GameGrid.instance.AllCells[x][y].ContainedBall;
        }

        static string Score()
        {
            return GameGui.instance.ScoreText.text;
        }

        [Fact]
        public void LevelStartsWithItsBallsMovesAndScore()
        {
            using (Game game = new Game("GameBbl"))
            {
                // The question ball counts as color 3, so its row holds 9 of color 2.
                Assert.Equal("30", GameGui.instance.MovesText.text);
                Assert.Equal("0", Score());
                Assert.Equal(new Dictionary<int, int> { { 1, 9 }, { 2, 9 }, { 3, 1 } }, GameGrid.instance.ColorsCount);
                Assert.Equal(Ball.BallType.Ice, BallAt(5, 3).type);
                Assert.Equal(Ball.BallSubType.Question, BallAt(2, 2).subType);
                Assert.Null(BallAt(5, 4));
                Assert.Equal(GameGrid.instance.AllCells[1][1].GetWorldPosition(), BallAt(1, 1).transform.position);
                Assert.Equal(.9f, BallAt(1, 1).GetComponent<SpriteRenderer>().bounds.size.x, 3);
                Assert.Equal(6, GameGrid.instance.AllCells[2][2].Neighbors.Count);
                // Neighbour 4 of 2,2 is 2,1, the first of the pair above, as in the editor's
                // order.
                Assert.Same(GameGrid.instance.AllCells[2][1], GameGrid.instance.AllCells[2][2].Neighbors[4]);
            }
        }

        [Fact]
        public void HitBallsPopScoreAndTurnIceToTheirColor()
        {
            using (Game game = new Game("GameBbl"))
            {
                // Hitting 5,2 with itself pops it for 10 points; the ice at 5,3 takes its color,
                // Green, so color 2 goes down one and up one and stays at 9.
                game.Run("click Ball_5_2 OnHit Ball_5_2");
                Assert.Contains("destroyed = True", game.Output);
                Assert.False(BallAt(5, 2).gameObject.activeSelf);
                Assert.Equal(Ball.BallType.Green, BallAt(5, 3).type);
                Assert.Equal(9, GameGrid.instance.ColorsCount[2]);
                Assert.Equal("10", Score());
                Assert.Contains("[Sound] Pop", game.Output);
                Assert.True(GameObject.Find("BubbleExplode").activeSelf);

                // A boosted hitter leaves ice as it is; a forced destroy also scores.
                BallAt(9, 1).type = Ball.BallType.Ice;
                PlayerHandler.instance.ShootingBall.boostType = BoostGui.BoostType.Bomb;
                game.Run("click Ball_9_2 OnHit ShootingBall");
                Assert.Equal(Ball.BallType.Ice, BallAt(9, 1).type);
                BallAt(1, 1).ForceDestroy();
                Assert.Equal("30", Score());
                // Color 1 must end at 8 once 1,1 is destroyed.
                Assert.Equal(8, GameGrid.instance.ColorsCount[1]);
            }
        }

        [Fact]
        public void QuestionBallTakesTheNextLiveColorEachMove()
        {
            using (Game game = new Game("GameBbl"))
            {
                Ball question = BallAt(2, 2);
                // Live colors in the order they first appeared: 2, 1, 3; the last wraps to the first.
                game.Run("click GameHandler OnMoveMade");
                Assert.Equal(Ball.BallType.Green, question.type);
                Assert.Equal(10, GameGrid.instance.ColorsCount[2]);
                Assert.Equal(0, GameGrid.instance.ColorsCount[3]);
                // Color 3 is no longer live, so the next color is 1, Blue.
                game.Run("click GameHandler OnMoveMade");
                Assert.Equal(Ball.BallType.Blue, question.type);
                // Once the question ball is gone nobody listens, and the event does nothing.
                game.Run("click Ball_2_2 OnHit Ball_2_2", "click GameHandler OnMoveMade");
                Assert.DoesNotContain("[Exception]", game.Output);
                Assert.Equal(Ball.BallType.Blue, question.type);
                Assert.Equal(9, GameGrid.instance.ColorsCount[1]);
            }
        }

        [Fact]
        public void FallenBallsDropScoreAndHide()
        {
            using (Game game = new Game("GameBbl"))
            {
                Ball ball = BallAt(4, 2);
                // A fall scores 20, turns off the collider and takes color 2 from 9 to 8.
                ball.OnFall();
                Assert.Equal("20", Score());
                Assert.False(ball.GetComponent<CircleCollider2D>().enabled);
                Assert.Equal(8, GameGrid.instance.ColorsCount[2]);
                float y = ball.transform.position.y;
                // The ball must drop more than one unit in the first second and be hidden after
                // 2.1 seconds.
                game.Run("wait 1");
                Assert.True(ball.transform.position.y < y - 1);
                Assert.True(ball.gameObject.activeSelf);
                game.Run("wait 1.1");
                Assert.False(ball.gameObject.activeSelf);
            }
            // Bot mode must be set before the scene starts, so this Game starts with no scene.
            using (Game bot = new Game(null))
            {
                GameHandler.BotTest = true;
                Example.Program.Start("GameBbl");
                // In bot mode a fall hides the ball at once, with no sound and no popup; 20 for
                // the fall plus 10 for the destroy gives 30.
                BallAt(4, 2).OnFall();
                BallAt(3, 2).ForceDestroy();
                Assert.False(BallAt(4, 2).gameObject.activeSelf);
                Assert.Equal("30", Score());
                Assert.DoesNotContain("[Sound]", bot.Output);
                Assert.Null(GameObject.Find("ScorePopup"));
            }
        }

        [Fact]
        public void ShotsAndHitsAnimate()
        {
            using (Game game = new Game("GameBbl"))
            {
                PlayerHandler player = PlayerHandler.instance;
                player.ShootingBall.transform.position = player.WaitingBallPos.position;
                // The new ball must slide from the waiting spot to the shooting spot within 0.3
                // seconds, and the switching flag must be cleared by then.
                BallsAnimations.instance.AnimateShootinBallCreation();
                Assert.True(player.IsSwitchingBall);
                game.Run("wait 0.1");
                Assert.True(player.ShootingBall.transform.position.x > player.WaitingBallPos.position.x);
                game.Run("wait 0.2");
                Assert.False(player.IsSwitchingBall);
                Assert.Equal(player.ShootingBallPos.position, player.ShootingBall.transform.position);

                Ball shot = player.ShootingBall;
                // The flag is set before the command, and the animation must clear it after more
                // than 0.3 seconds and before 0.8.
                BallsAnimations.instance.BallShootAnimating = true;
                // The arguments are the ball, the path points 0,-6 and 4,0 separated by
                // semicolons, and the target cell 6_3.
                game.Run("click BallsAnimations AnimateBallShoot ShootingBall 0,-6;4,0 6_3");
                game.Run("wait 0.3");
                Assert.True(BallsAnimations.instance.BallShootAnimating);
                game.Run("wait 0.5");
                Assert.False(BallsAnimations.instance.BallShootAnimating);
                // The shot ends at cell 6,3.
                Assert.Equal(GameGrid.instance.AllCells[6][3].GetWorldPosition(), shot.transform.localPosition);

                // The fireball ends where its path does, then flies on three path lengths and is hit.
                shot.boostType = BoostGui.BoostType.SuperBall;
                game.Run("click BallsAnimations AnimateBallShoot ShootingBall 0,0;0,2 6_3");
                game.Run("wait 0.2");
                Assert.True(shot.transform.localPosition.y > 2.5f && shot.transform.localPosition.x == 0);
                Assert.True(shot.gameObject.activeSelf);
                game.Run("wait 0.4");
                // The path from 0,0 to 0,2 is 2 long, so three more lengths end at y 2 + 3 * 2 =
                // 8.
                Assert.Equal(8, shot.transform.localPosition.y, 3);
                Assert.False(shot.gameObject.activeSelf);

                Ball pushed = BallAt(3, 1);
                Vector3 start = pushed.transform.localPosition;
                // Cell 3_1 is at (-1.8, -0.765) in BallsParent; the point is one ball to its right.
                game.Run("click BallsAnimations AnimateBallHit Ball_3_1,Ball_4_1 -0.9,-0.765");
                game.Run("wait 0.04");
                Assert.True(pushed.transform.localPosition.x < start.x - .05f);
                game.Run("wait 0.2");
                // After 0.24 seconds it must be back where it started.
                Assert.Equal(start, pushed.transform.localPosition);
                Assert.False(BallsAnimations.instance.BallsHittedAnimating);
            }
        }

        [Fact]
        public void ScorePopupsFadeAndAreReused()
        {
            using (Game game = new Game("GameBbl"))
            {
                GameEvents.instance.OnBallDestroyed(BallAt(1, 1));
                TextMesh popup = GameObject.Find("ScorePopup").GetComponent<TextMesh>();
                Assert.Equal("+10", popup.text);
                // The popup shows the points at the ball's cell, one unit forward in z.
                Assert.Equal(GameGrid.instance.AllCells[1][1].LocalPositionInParent + Vector3.forward, popup.transform.localPosition);
                // After 0.4 seconds it must be fading, and after 0.6 hidden.
                game.Run("wait 0.4");
                Assert.True(popup.color.a < 1);
                game.Run("wait 0.2");
                Assert.False(popup.gameObject.activeSelf);
                // A hidden popup is used again, now showing the 20 for a fall.
                GameEvents.instance.OnBallFallDown(BallAt(2, 1));
                Assert.Same(popup, GameObject.Find("ScorePopup").GetComponent<TextMesh>());
                Assert.Equal("+20", popup.text);
                // While that one is still shown, the next popup must be another object.
                GameEvents.instance.OnBallFallDown(BallAt(3, 1));
                Assert.NotSame(popup, ReferanceHandler.Get(ReferanceHandler.instance.ScoreText).GetComponent<TextMesh>());
            }
        }

        [Fact]
        public void EachMoveLeftIsShotAtTheEndForBonusPoints()
        {
            using (Game game = new Game("GameBbl"))
            {
                // Two end shots count the moves text down from 2 to 1, and each must call back
                // "done" once.
                game.Run("click BallsAnimations ShootBallOnEnd 2 done 4", "click BallsAnimations ShootBallOnEnd 1 done 4");
                game.Run("wait 0.12");
                Assert.Equal("2", GameGui.instance.MovesText.text);
                game.Run("wait 0.06");
                Assert.Equal("1", GameGui.instance.MovesText.text);
                game.Run("wait 0.6");
                // 200 for each shot; the thrown ball is not on the grid and scores nothing.
                Assert.Equal("400", Score());
                Assert.Equal(2, game.Output.Split("[Callback] done").Length - 1);
                Assert.Equal(9, GameGrid.instance.ColorsCount[1]);
            }
        }

        [Fact]
        public void BoostsChargeAreUsedAndBought()
        {
            using (Game game = new Game("GameBbl"))
            {
                BoostGui bomb = Game.Find<BoostGui>("BombBoost");
                BoostGui fireball = Game.Find<BoostGui>("FireballBoost");
                // The fill animates over about a second: 21 balls give .6, and 14 more fill it,
                // play the ready sound and show the effect and the hint finger.
                game.Run("click GameHandler OnMatchedBalls 21", "wait 1.1");
                Assert.Equal(.6f, bomb.Fill.fillAmount, 3);
                game.Run("click GameHandler OnMatchedBalls 14");
                Assert.Contains("[Sound] BoostReady", game.Output);
                Assert.True(bomb.Effect.gameObject.activeSelf);
                Assert.True(bomb.Finger.activeSelf);
                Assert.False(bomb.Plus.activeSelf);
                Vector3 fingerRest = bomb.Finger.transform.localPosition;
                game.Run("wait 1.1");
                Assert.Equal(1, bomb.Fill.fillAmount);
                // The hint finger bobs up along its own up axis.
                Assert.True(bomb.Finger.transform.localPosition.y > fingerRest.y + 10);

                for (int i = 0; i < 6; i++)
                {
                    game.Run("click GameHandler OnMatchMade True");
                }
                // The False undoes the six matches before it, so the single True after it leaves
                // the fireball at 1/7.
                game.Run("click GameHandler OnMatchMade False", "click GameHandler OnMatchMade True", "wait 1.1");
                Assert.Equal(1 / 7f, fireball.Fill.fillAmount, 3);

                // Using the bomb turns the shooting ball into a bomb, hides the finger and sets
                // the prsbost pref to 1; the effect is off 0.3 seconds later.
                game.Run("click BombBoost BoostOnClick");
                Assert.Contains("[Sound] BoostClicked", game.Output);
                Assert.Equal(BoostGui.BoostType.Bomb, PlayerHandler.instance.ShootingBall.boostType);
                Assert.Equal(ReferanceHandler.instance.BallBomb, PlayerHandler.instance.ShootingBall.BallSprite.sprite);
                Assert.True(PlayerHandler.instance.IsBoostActive);
                Assert.False(bomb.Finger.activeSelf);
                Assert.Equal(1, PlayerPrefs.GetInt("prsbost"));
                game.Run("wait 0.3");
                Assert.False(bomb.Effect.gameObject.activeSelf);
                // No charge while a boost is in use.
                game.Run("click GameHandler OnMatchedBalls 40", "wait 1.1");
                Assert.Equal(0, bomb.Fill.fillAmount);
            }
        }

        [Fact]
        public void BoostsAreBoughtWithEnoughCoinsAndNotWhileAPanelIsOpen()
        {
            using (Game game = new Game("GameBbl"))
            {
                BoostGui fireball = Game.Find<BoostGui>("FireballBoost");
                // With 7 coins and a panel open, a click buys nothing.
                PlayerPrefs.SetInt("cur", 7);
                PanelController.instance.CurrentlyIn = Object.Instantiate(GameObject.Find("GameGui")).AddComponent<MenuPanel>();
                game.Run("click FireballBoost BoostOnClick");
                Assert.Equal(7, PlayerPrefs.GetInt("cur"));
                PanelController.instance.CurrentlyIn = null;
                // With no panel open the fireball costs 5, leaving 2, which is too few for the
                // bomb.
                game.Run("click FireballBoost BoostOnClick");
                Assert.Equal(2, PlayerPrefs.GetInt("cur"));
                Assert.True(fireball.Effect.gameObject.activeSelf);
                Assert.True(fireball.Finger.activeSelf);
                game.Run("click BombBoost BoostOnClick");
                Assert.Equal(2, PlayerPrefs.GetInt("cur"));
                Assert.False(Game.Find<BoostGui>("BombBoost").Effect.gameObject.activeSelf);
                // A second click on the bought fireball puts it on the shooting ball.
                game.Run("click FireballBoost BoostOnClick");
                Assert.Equal(ReferanceHandler.instance.BallFireball, PlayerHandler.instance.ShootingBall.BallSprite.sprite);
            }
        }

        [Fact]
        public void AimDotsPulseInTurn()
        {
            using (Game game = new Game("GameBbl"))
            {
                game.Run("wait 0.02");
                for (int i = 0; i < 5; i++)
                {
                    // Each dot's phase is offset by .1 per dot; grow rises from 0 to 1 and back
                    // over each second, so at t = .25 grow is .5 and the scale .2 * 1.25 = .25.
                    float t = (Time.time + .1f * i) % 1;
                    float grow = t < .5f ? t * 2 : 2 - t * 2;
                    Assert.Equal(.2f * (1 + .5f * grow), GameObject.Find("AimDot" + i).transform.localScale.x, 3);
                }
            }
        }
    }
}
