using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The points a shot passes: its start, then each wall or ball it hits.
    /// </summary>
    public class ShootBallData
    {
        public List<Vector3> HitPoints = new List<Vector3>();
    }
}
