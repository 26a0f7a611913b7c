using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// A slot of the game grid; neighbour entries may be null where no slot exists.
    /// </summary>
    public class GridBallCell
    {
        public List<GridBallCell> Neighbors = new List<GridBallCell>();
        public Ball ContainedBall;
        public Vector3 LocalPositionInParent;

        public Vector3 GetWorldPosition()
        {
            return GameGrid.instance.BallsParent.TransformPoint(LocalPositionInParent);
        }
    }
}
