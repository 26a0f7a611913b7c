/*
 * Adds 10 points to Score for each popped ball and 20 for each fallen one, then passes the new
 * total to GameGui. When GameHandler allows visuals, it also shows the amount at the ball's grid
 * position.
 */
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// Scores popped and fallen balls that sit on the grid.
    /// </summary>
    public class GameEvents : MonoBehaviour
    {
        public static GameEvents instance;

        public const int DestroyedBallScore = 10;
        public const int FallenBallScore = 20;

        public int Score;

        void Awake()
        {
            instance = this;
        }

        public void OnBallDestroyed(Ball ball)
        {
            AddScore(ball, DestroyedBallScore);
        }

        public void OnBallFallDown(Ball ball)
        {
            AddScore(ball, FallenBallScore);
        }

        void AddScore(Ball ball, int amount)
        {
            // A ball without a grid cell adds no score and updates nothing.
            if (ball.GridCell == null)
            {
                return;
            }
            Score += amount;
            GameGui.instance.OnScoreChange(Score);
            if (GameHandler.ShowVisual())
            {
                BallsAnimations.instance.CreateAddScoreText(ball.GridCell.LocalPositionInParent, amount, false);
            }
        }
    }
}
