/*
 * Coroutine-driven animations cover ball swapping, shot travel, hit recoil, floating score text
 * and the end-of-level balls, all reached through the static instance that Awake sets. Each
 * animation is a loop that turns elapsed Time.time into a 0–1 fraction and lerps a position, scale
 * or colour with it. Several loops also stop as soon as GameHandler.ShowVisual() returns false.
 * BallShootAnimating and BallsHittedAnimating are public flags that other code can poll. The shot
 * coroutine clears the first flag, and AnimateBallHit raises the second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BubbleShooter
{
    public class BallsAnimations : MonoBehaviour
    {
        public static BallsAnimations instance;

        public bool BallShootAnimating;
        public bool BallsHittedAnimating;

        /// <summary>
        /// Index into ReferanceHandler.TextColor for the last score text. It is advanced before use
        /// and wraps to 0, so with three colours successive texts use 1, 2, 0, 1 and so on.
        /// </summary>
        private int mLastColorIndex = 0;

        void Awake()
        {
            instance = this;
        }

        #region Shoot Ball Animation
        public void AnimateShootinBallCreation()
        {
            StartCoroutine(AnimateShootingBallCreationC());
        }

        IEnumerator AnimateShootingBallCreationC()
        {
            // Held true for the whole swap, so other code can tell that a ball swap is running.
            PlayerHandler.instance.IsSwitchingBall = true;

            // Both final scales are captured first because the loop overwrites them every frame.
            Vector3 waitingScale = PlayerHandler.instance.WaitingBall.transform.localScale;
            Vector3 shootingScale = PlayerHandler.instance.ShootingBall.transform.localScale;

            float startTime = Time.time;
            float normalizeTime = 0;

            while (normalizeTime < 1 && GameHandler.ShowVisual())
            {
                // The swap takes 0.2 s. Vector3.Lerp clamps t, so a value past 1 on the last frame
                // lands exactly on the target.
                normalizeTime = (Time.time - startTime) / .2f;

                // The shooting ball travels from the waiting slot into the shooting slot and grows
                // from the waiting size to its own size. Meanwhile the waiting ball grows from
                // zero.
                Vector3 toShooting = Vector3.Lerp(PlayerHandler.instance.WaitingBallPos.position, PlayerHandler.instance.ShootingBallPos.position, normalizeTime);

                PlayerHandler.instance.ShootingBall.transform.position = toShooting;
                PlayerHandler.instance.ShootingBall.transform.localScale = Vector3.Lerp(waitingScale, shootingScale, normalizeTime);
                PlayerHandler.instance.WaitingBall.transform.localScale = Vector3.Lerp(Vector3.zero, waitingScale, normalizeTime);

                yield return null;
            }

            // Snapping to the exact end state also covers the case where visuals are off and the
            // loop never ran.
            PlayerHandler.instance.ShootingBall.transform.position = PlayerHandler.instance.ShootingBallPos.position;
            PlayerHandler.instance.WaitingBall.transform.position = PlayerHandler.instance.WaitingBallPos.position;

            PlayerHandler.instance.ShootingBall.transform.localScale = shootingScale;
            PlayerHandler.instance.WaitingBall.transform.localScale = waitingScale;

            PlayerHandler.instance.IsSwitchingBall = false;
        }
        #endregion

        #region Ball Shoot Animation
        public void AnimateBallShoot(Ball ball, ShootBallData data, GridBallCell closestCell)
        {
            StartCoroutine(AnimateBallShootC(ball, data, closestCell));
        }

        IEnumerator AnimateBallShootC(Ball ball, ShootBallData data, GridBallCell closestCell)
        {
            // Captured before the closest cell is appended, so for a fireball this indexes the
            // last recorded hit point.
            int lastIndex = data.HitPoints.Count - 1;
            bool isFireball = ball.boostType == BoostGui.BoostType.SuperBall;

            if (closestCell != null && !isFireball)
            {
                // A normal ball's path ends at the cell it will occupy. A fireball gets no such
                // end point.
                data.HitPoints.Add(closestCell.GetWorldPosition());
            }

            for (int i = 0; i < data.HitPoints.Count - 1; i++)
            {
                float startTime = Time.time;
                float normalizeTime = 0;
                Vector3 startPosition = data.HitPoints[i];
                Vector3 targetPosition = data.HitPoints[i + 1];
                float distance = Vector3.Distance(startPosition, targetPosition);

                while (normalizeTime < 1 && GameHandler.ShowVisual())
                {
                    // Each segment takes distance / 20 seconds, a speed of 20 units per second.
                    // For example, a 10-unit segment lasts 0.5 s.
                    normalizeTime = (Time.time - startTime) / (distance / 20);
                    normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
                    ball.transform.localPosition = Vector3.Lerp(startPosition, targetPosition, normalizeTime);
                    yield return null;
                }
            }

            BallShootAnimating = false;

            // A fireball keeps flying past its last hit point along the overall shot direction,
            // for three times the first-to-last distance, and is then destroyed. For example, a
            // first point at (0,0,0) and a last point at (0,5,0) give an end point of (0,20,0),
            // which is 15 units away and takes 0.75 s.
            if (isFireball)
            {
                float startTime = Time.time;
                float normalizeTime = 0;
                Vector3 startPosition = data.HitPoints[0];
                Vector3 targetPosition = data.HitPoints[lastIndex];
                Vector3 direction = targetPosition - startPosition;
                Vector3 endPosition = targetPosition + direction * 3f;
                float distance = Vector3.Distance(targetPosition, endPosition);

                while (normalizeTime < 1 && GameHandler.ShowVisual())
                {
                    normalizeTime = (Time.time - startTime) / (distance / 20);
                    normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
                    ball.transform.localPosition = Vector3.Lerp(targetPosition, endPosition, normalizeTime);
                    yield return null;
                }
                bool non;
                // OnHit is called with no hitter, and its out result is not used.
                ball.OnHit(null, out non);
            }
        }
        #endregion

        #region Balls Hit Animation
        public void AnimateBallHit(List<Ball> balls, Vector3 center)
        {
            if (!GameHandler.ShowVisual())
            {
                return;
            }
            BallsHittedAnimating = true;
            for (int i = 0; i < balls.Count; i++)
            {
                StartCoroutine(AnimateBallHitC(balls[i], center, () =>
                {
                    if (i == balls.Count)
                    {
                        BallsHittedAnimating = false;
                    }
                }));
            }
        }

        IEnumerator AnimateBallHitC(Ball ball, Vector3 center, Action onFinish)
        {
            float startTime = Time.time;
            float normalizeTime = 0;
            Vector3 startPosition = ball.transform.localPosition;

            // The push peaks at one ball radius and falls to zero at two radii, using moveForce =
            // (2r - d) * (d / 2r) * 0.3. For example, with r = 0.5 and d = 0.5 this gives 0.5 *
            // 0.5 * 0.3 = 0.075, and the ball moves that far away from the centre.
            float maxDistance = GameGrid.instance.BallRadius * 2;
            float distance = Vector3.Distance(startPosition, center);
            float moveForce = ((GameGrid.instance.BallRadius * 2) - distance) * ((distance / maxDistance) * .3f);
            Vector3 direction = (center - startPosition).normalized;
            Vector3 targetPosition = startPosition - direction * moveForce;

            while (normalizeTime < 1)
            {
                // The ball moves out in 0.05 s and back in 0.05 s. Squaring t eases each leg in
                // slowly.
                normalizeTime = (Time.time - startTime) / .05f;
                normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

                float normalizePow = normalizeTime * normalizeTime;

                ball.transform.localPosition = Vector3.Lerp(startPosition, targetPosition, normalizePow);

                yield return null;
            }

            startTime = Time.time;
            normalizeTime = 0;

            while (normalizeTime < 1 && GameHandler.ShowVisual())
            {
                normalizeTime = (Time.time - startTime) / .05f;
                normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
                float normalizePow = normalizeTime * normalizeTime;

                ball.transform.localPosition = Vector3.Lerp(targetPosition, startPosition, normalizePow);

                yield return null;
            }

            if (onFinish != null)
            {
                onFinish();
            }
        }
        #endregion

        #region Add Score Animation
        public void CreateAddScoreText(Vector3 position, int amount, bool world)
        {
            const float scale = .1f;
            GameObject newText = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText);
            newText.SetActive(true);
            // Reparenting with worldPositionStays false keeps the prefab's local values, so the
            // position and scale set next are relative to BallsParent.
            newText.transform.SetParent(GameGrid.instance.BallsParent, false);
            if (!world)
            {
                // Vector3.forward adds 1 to z, in local or world space depending on the world
                // flag.
                newText.transform.localPosition = position += Vector3.forward;
            }
            else
            {
                newText.transform.position = position += Vector3.forward;

            }
            newText.transform.localScale = Vector3.one * scale;
            TextMesh text = newText.GetComponent<TextMesh>();
            mLastColorIndex++;
            mLastColorIndex = mLastColorIndex == ReferanceHandler.instance.TextColor.Length ? 0 : mLastColorIndex;
            text.color = ReferanceHandler.instance.TextColor[mLastColorIndex];
            text.text = "+" + amount;

            StartCoroutine(CreateAddScoreTextC(text));
        }
        IEnumerator CreateAddScoreTextC(TextMesh text)
        {
            Vector3 startScale = text.transform.localScale;
            Vector3 targetScale = startScale * 2;
            float startTime = Time.time;
            float normalizeTime = 0;
            Color startColor = text.color;
            Color endColor = startColor;
            endColor.a = 0;
            while (normalizeTime < 1)
            {
                // Over 0.5 s the text doubles in size. It fades only in the second half, where (t
                // - 0.5) * 2 maps the range 0.5–1 to an alpha fade of 0–1.
                normalizeTime = (Time.time - startTime) / .5f;
                text.transform.localScale = Vector3.Lerp(startScale, targetScale, normalizeTime);
                if (normalizeTime > .5f)
                {
                    text.color = Color.Lerp(startColor, endColor, (normalizeTime - .5f) * 2);
                }
                yield return null;
            }
            text.gameObject.SetActive(false);
        }
        #endregion

        #region Shoot Ball On End
        public void ShootBallOnEnd(int movesLeft, Action onFinish, int maxMovesLeft)
        {
            // The start is staggered by the moves already used. For example, with maxMovesLeft 10
            // and movesLeft 7 the ball starts after (10 - 7) * 0.05 = 0.15 s, so calls for falling
            // counts launch one after another.
            StartCoroutine(ShootBallOnEndC((maxMovesLeft - movesLeft) * .05f, onFinish, movesLeft));
        }

        IEnumerator ShootBallOnEndC(float delay, Action onFinish, int movesLeft)
        {
            yield return new WaitForSeconds(delay);
            // The moves display shows this ball's count at the moment it launches.
            GameGui.instance.OnMovesChange(movesLeft);
            GameObject clone = Instantiate(ReferanceHandler.instance.BallPrefab);
            Ball ball = clone.GetComponent<Ball>();
            clone.transform.position = PlayerHandler.instance.ShootingBallPos.position;
            SpriteRenderer renderer = clone.GetComponent<SpriteRenderer>();
            float currentSpriteWidth = renderer.bounds.size.x;
            // The clone is rescaled so its rendered sprite width equals GameGrid.BallRadius.
            clone.transform.localScale = clone.transform.localScale * (GameGrid.instance.BallRadius / currentSpriteWidth);

            clone.SetActive(true);
            clone.GetComponent<CircleCollider2D>().enabled = false;
            // Colours come from the permanent tally, so a colour that is no longer on the grid can
            // still be picked. SetTypes with createdToShoot set to true leaves both tallies
            // untouched.
            List<int> UseableColors = new List<int>();
            foreach (var item in GameGrid.instance.ColorsCountPermenent.Keys)
            {
                if (GameGrid.instance.ColorsCountPermenent[item] > 0)
                {
                    UseableColors.Add(item);
                }
            }
            int color = UseableColors[UnityEngine.Random.Range(0, UseableColors.Count)];
            ball.SetTypes(color, 0, true);

            // The ball aims at a random x within ±0.3 at the lowest shooting height. It travels a
            // whole number of units from 3 to 7, because the integer Random.Range excludes its
            // maximum.
            float randomX = UnityEngine.Random.Range(-.3f, .3f);
            Vector3 startPos = ball.transform.position;
            Vector3 directionPos = new Vector3(randomX, InputHandler.instance.GetLowestShootY(), ball.transform.position.z);
            Vector3 direction = (directionPos - startPos).normalized;
            Vector3 targetPos = startPos + direction * UnityEngine.Random.Range(3, 8);
            float startTime = Time.time;
            float normalizeTime = 0;

            while (normalizeTime < 1)
            {
                normalizeTime = (Time.time - startTime) / .5f;
                ball.transform.localPosition = Vector3.Lerp(startPos, targetPos, normalizeTime);
                yield return null;
            }

            // Each ball adds a fixed 200 points and shows them as floating text at its end point.
            // ForceDestroy then removes the ball and plays its pop.
            GameEvents.instance.Score += 200;
            GameGui.instance.OnScoreChange(GameEvents.instance.Score);
            instance.CreateAddScoreText(targetPos, 200, true);

            ball.ForceDestroy();

            if (onFinish != null)
            {
                onFinish();
            }
        }
        #endregion
    }
}
