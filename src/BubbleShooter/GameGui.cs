using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// The game's moves and score texts and its boost buttons; boosts are bought with coins.
    /// </summary>
    public class GameGui : MonoBehaviour
    {
        public static GameGui instance;

        public Text MovesText;
        public Text ScoreText;
        public BoostGui[] Boosts;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            for (int i = 0; i < Boosts.Length; i++)
            {
                Boosts[i].OnFinishPositioning();
            }
        }

        public void OnMovesChange(int moves)
        {
            MovesText.text = moves.ToString();
        }

        public void OnScoreChange(int score)
        {
            ScoreText.text = score.ToString();
        }

        public void OnBuyBoost(BoostGui boost)
        {
            // Coins are kept under "cur"; with too few nothing changes.
            int coins = PlayerPrefs.GetInt("cur");
            if (coins < BoostGui.BoostPrice)
            {
                return;
            }
            PlayerPrefs.SetInt("cur", coins - BoostGui.BoostPrice);
            boost.OnReady();
        }
    }
}
