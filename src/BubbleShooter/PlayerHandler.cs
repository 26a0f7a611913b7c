/*
 * Scene singleton, set in Awake, that other scripts read for the shooter's ball anchors and its
 * current and waiting balls; OnBoostUseClicked raises the boost flag and turns the current ball
 * into a bomb or fireball.
 */
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The shooter's current and next ball.
    /// </summary>
    public class PlayerHandler : MonoBehaviour
    {
        public static PlayerHandler instance;

        public Ball ShootingBall;
        public Ball WaitingBall;
        public Transform ShootingBallPos;
        public Transform WaitingBallPos;

        public bool IsSwitchingBall;
        public bool IsBoostActive;

        void Awake()
        {
            instance = this;
        }

        public void OnBoostUseClicked(BoostGui.BoostType boostType)
        {
            IsBoostActive = true;
            ShootingBall.boostType = boostType;
            // Only Bomb gets the bomb sprite; every other boost type shows the fireball.
            ShootingBall.BallSprite.sprite = boostType == BoostGui.BoostType.Bomb ? ReferanceHandler.instance.BallBomb : ReferanceHandler.instance.BallFireball;
        }
    }
}
