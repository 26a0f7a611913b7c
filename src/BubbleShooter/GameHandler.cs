using System;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// Game scene start: builds the level passed in CurrentLevelData and holds the events that a shot raises.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        public static GameHandler instance;

        public static bool Editor;
        public static bool BotTest;
        public static int CurrentLevel;
        public static string CurrentLevelData;

        public Action OnMoveMade;
        public Action<bool> OnMatchMade;
        public Action<int> OnMatchedBalls;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            LevelData data = new LevelData();
            data.Level = CurrentLevel;
            data.LoadWithString(CurrentLevelData);
            GameGrid.instance.Create(data);
            GameGui.instance.OnMovesChange(data.MovesMax);
            GameGui.instance.OnScoreChange(0);
        }

        /// <summary>
        /// Bot runs play without visuals.
        /// </summary>
        public static bool ShowVisual()
        {
            return !BotTest;
        }
    }
}
