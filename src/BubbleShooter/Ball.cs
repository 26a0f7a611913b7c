/*
 * Each ball on the grid has a colour or special kind, an optional overlay subtype, and a way to
 * leave play. SetTypes picks its sprites and keeps GameGrid's per-colour tallies in step, and
 * other code reads those tallies to choose colours. Each exit path (ForceDestroy, OnHit, OnFall)
 * takes the ball out of ColorsCount at most once, guarded by didAddToColorCount. Each exit path
 * also removes the Question handler from GameHandler.OnMoveMade. OnHit tells the ball's grid
 * neighbours about the hit, so an Ice ball can take a neighbour's colour, and OnExplode spawns the
 * pop effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// This is the grid slot that holds the ball. OnHit walks its Neighbors, and OnExplode
        /// places the effect at its position. When it is null, neighbours are skipped and the
        /// ball's own local position is used instead.
        /// </summary>
        public GridBallCell GridCell;

        public BoostGui.BoostType boostType;
        public BallType type;
        public BallSubType subType;
        public bool IsCreatedOnStart;

        /// <summary>
        /// Set while this ball is counted in GameGrid.ColorsCount. Every path that recolours or
        /// removes the ball checks it, so the tally drops once for each time it was raised.
        /// </summary>
        bool didAddToColorCount;
        public SpriteRenderer BallSprite;
        public SpriteRenderer FrontSprite;

        /// <summary>
        /// The numeric values matter. Values 0 to 6 are treated as colour slots and index
        /// ReferanceHandler.Balls, while 7, 8 and 9 select the Block, Ice and Spike sprites.
        /// </summary>
        public enum BallType { Non, Blue, Green, Yellow, Purple, Red, Pink, Block, Ice, Spike }
        public enum BallSubType { Non, Question, Cream }

        /// <summary>
        /// The sprite renderer is looked up only if it is missing, because SetMainType writes to
        /// it. Passing createdToShoot as true keeps the ball out of the grid colour tallies.
        /// </summary>
        public void SetTypes(int mainType, int subType, bool createdToShoot)
        {
            if (BallSprite == null)
            {
                BallSprite = GetComponent<SpriteRenderer>();
            }
            SetMainType(mainType, createdToShoot);
            SetSubType(subType, createdToShoot);
        }

        void SetMainType(int mainType, bool createdToShoot)
        {
            // The old colour is removed from the live tally before switching, so recolouring a
            // ball (Question cycling or Ice conversion) does not count it twice.
            if (didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type] = GameGrid.instance.ColorsCount[(int)type] - 1;
                didAddToColorCount = false;
            }
            type = (BallType)mainType;
            // Only balls not created to shoot are counted, and this test also lets through Non
            // (0). Missing keys are added first, so the increment always finds an entry.
            if ((int)type <= 6 && !createdToShoot)//Color Ball
            {
                if (!GameGrid.instance.ColorsCount.ContainsKey((int)type))
                {
                    GameGrid.instance.ColorsCount.Add((int)type, 0);
                }
                GameGrid.instance.ColorsCount[(int)type] = GameGrid.instance.ColorsCount[(int)type] + 1;

                // This class only ever increments the permanent tally, so it keeps every colour
                // that has appeared on the grid. ShootBallOnEndC draws colours from it.
                if (!GameGrid.instance.ColorsCountPermenent.ContainsKey((int)type))
                {
                    GameGrid.instance.ColorsCountPermenent.Add((int)type, 0);
                }
                GameGrid.instance.ColorsCountPermenent[(int)type] = GameGrid.instance.ColorsCountPermenent[(int)type] + 1;
                didAddToColorCount = true;
            }
            if (mainType <= 6)
            {
                BallSprite.sprite = ReferanceHandler.instance.Balls[mainType];
            }
            if (mainType == 7)
            {
                BallSprite.sprite = ReferanceHandler.instance.BallBlock;
            }
            if (mainType == 8)
            {
                BallSprite.sprite = ReferanceHandler.instance.BallIce;
            }
            if (mainType == 9)
            {
                BallSprite.sprite = ReferanceHandler.instance.BallSpike;
            }
        }

        void SetSubType(int subType, bool createdToShoot)
        {
            this.subType = (BallSubType)subType;
            FrontSprite.gameObject.SetActive(subType != 0);
            if (subType == 1)
            {
                FrontSprite.sprite = ReferanceHandler.instance.BallQuestion;
                // A Question ball changes colour after every move. ForceDestroy, OnHit and OnFall
                // each remove this handler.
                GameHandler.instance.OnMoveMade += OnMoveMadeChangeMain;
            }
            if (subType == 2)
            {
                FrontSprite.sprite = ReferanceHandler.instance.BallCream;
            }
        }

        /// <summary>
        /// The ball moves to the next colour still live on the grid and wraps at the end. For
        /// example, with live colours [1, 3, 5] in key order, a type 3 ball at index 1 becomes 5,
        /// and a type 5 ball is last and becomes 1.
        /// </summary>
        void OnMoveMadeChangeMain()
        {
            List<int> colors = new List<int>();
            foreach (var item in GameGrid.instance.ColorsCount.Keys)
            {
                if (GameGrid.instance.ColorsCount[item] > 0)
                {
                    colors.Add(item);
                }
            }
            int myInd = colors.IndexOf((int)type);
            if (myInd == colors.Count - 1)
            {
                SetMainType(colors[0], false);
            }
            else
            {
                SetMainType(colors[myInd + 1], false);
            }
        }

        /// <summary>
        /// Returns whether the GameObject is active. ForceDestroy and OnHit deactivate it at once,
        /// but OnFall deactivates it only after its delay or when visuals are off.
        /// </summary>
        public bool IsUseable()//Ball Moved or hitted
        {
            return gameObject.activeSelf;
        }

        /// <summary>
        /// Force distyroying ball
        /// </summary>
        public void ForceDestroy()
        {
            gameObject.SetActive(false);
            GameEvents.instance.OnBallDestroyed(this);
            if (didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type] = GameGrid.instance.ColorsCount[(int)type] - 1;
                didAddToColorCount = false;
            }
            if (subType == BallSubType.Question)
            {
                GameHandler.instance.OnMoveMade -= OnMoveMadeChangeMain;
            }
            OnExplode();
        }

        /// <summary>
        /// My Neighbor Was Hitted
        /// </summary>
        public void OnNeighborHit(Ball neighbor, Ball hitedNeighbor)
        {
            // An Ice ball converts only when the hitting ball carries no boost. It then takes the
            // colour of the neighbour that was hit, and that colour enters the live tally.
            if (hitedNeighbor.boostType != BoostGui.BoostType.Non)
            {
                return;
            }
            if (type != BallType.Ice)
            {
                return;
            }
            SetMainType((int)neighbor.type, false);
        }

        /// <summary>
        /// Ball was hitted with another ball, returns true if it should be distyroyed
        /// </summary>
        public void OnHit(Ball hitter, out bool destroyed)
        {
            // The out flag is always true. The ball is deactivated and the destroyed event raised
            // before any neighbour is told about the hit.
            destroyed = true;
            gameObject.SetActive(false);
            GameEvents.instance.OnBallDestroyed(this);
            if (didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type] = GameGrid.instance.ColorsCount[(int)type] - 1;
                didAddToColorCount = false;
            }
            if (GridCell != null)
            {
                for (int i = 0; i < GridCell.Neighbors.Count; i++)
                {
                    if (GridCell.Neighbors[i] == null)
                    {
                        continue;
                    }
                    if (GridCell.Neighbors[i].ContainedBall == null)
                    {
                        continue;
                    }
                    // Each occupied neighbour receives this ball as the hit neighbour, plus the
                    // original hitter, whose boost OnNeighborHit checks.
                    GridCell.Neighbors[i].ContainedBall.OnNeighborHit(this, hitter);
                }
            }
            if (subType == BallSubType.Question)
            {
                GameHandler.instance.OnMoveMade -= OnMoveMadeChangeMain;
            }
            OnExplode();
        }

        public void OnExplode()
        {
            // With visuals off, no effect is spawned and no sound is played.
            if (!GameHandler.ShowVisual())
            {
                return;
            }
            GameObject explode = ReferanceHandler.Get(ReferanceHandler.instance.BubbleExplode);
            if (boostType == BoostGui.BoostType.Bomb)
            {
                explode = ReferanceHandler.Get(ReferanceHandler.instance.BombExplode);
            }
            explode.transform.SetParent(GameGrid.instance.BallsParent);
            if (GridCell != null)
            {
                explode.transform.localPosition = GridCell.LocalPositionInParent;
            }
            else
            {
                explode.transform.localPosition = transform.localPosition;
            }
            explode.SetActive(true);
            Audio.instance.playSound("Pop");
        }

        /// <summary>
        /// Ball was not hitted, disable it because it is not attached to the bottom of the grid
        /// </summary>
        public void OnFall()
        {
            // The body becomes dynamic so physics drops it, with a slight upward nudge. The
            // collider is disabled so the falling ball touches nothing else.
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().AddForce(Vector3.up * .4f);
            GetComponent<CircleCollider2D>().enabled = false;
            GameEvents.instance.OnBallFallDown(this);
            // After two seconds the ball is deactivated. When visuals are off it is deactivated
            // immediately below, and that also ends this coroutine.
            StartCoroutine(DisableBall(2));
            if (didAddToColorCount)
            {
                GameGrid.instance.ColorsCount[(int)type] = GameGrid.instance.ColorsCount[(int)type] - 1;
                didAddToColorCount = false;
            }
            if (!GameHandler.ShowVisual())
            {
                gameObject.SetActive(false);
            }

            if (subType == BallSubType.Question)
            {
                GameHandler.instance.OnMoveMade -= OnMoveMadeChangeMain;
            }
        }

        IEnumerator DisableBall(float time)
        {
            yield return new WaitForSeconds(time);
            gameObject.SetActive(false);
        }
    }
}
