using UnityEngine;

namespace BubbleShooter
{
    public class InputHandler : MonoBehaviour
    {
        public static InputHandler instance;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The lowest world y a shot may aim at: one ball above the shooter.
        /// </summary>
        public float GetLowestShootY()
        {
            return PlayerHandler.instance.ShootingBallPos.position.y + GameGrid.instance.BallRadius;
        }
    }
}
