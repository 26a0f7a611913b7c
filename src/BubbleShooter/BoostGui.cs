/*
 * A boost button has a fill meter that charges from match events, and once the meter is full the
 * player can activate the boost. OnFinishPositioning must run first. It records the effect's
 * colour and scale, then subscribes a Bomb button to OnMatchedBalls or a SuperBall button to
 * OnMatchMade. Charging is ignored while any boost is active or while this boost is already ready.
 * OnReady starts a glow that keeps pulsing until a click clears IsReady.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class BoostGui : MonoBehaviour
    {
        public enum BoostType { Non, Bomb, SuperBall }

        public BoostType boostType;

        public const int BoostPrice = 5;

        /// <summary>
        /// These are the charge targets. A SuperBall button counts consecutive matching moves, and
        /// a Bomb button counts matched balls.
        /// </summary>
        const float fireBallMax = 7f;
        const float bombMax = 35f;
        float currentCount;

        public Image Fill;
        public Image Effect;
        public GameObject Plus;
        bool IsReady;

        Color effectColor;
        Vector3 scaleSource;

        /// <summary>
        /// Generation counter for ShowFill. Each RefreshFill call raises it, so any fill animation
        /// already running stops and the newest target wins.
        /// </summary>
        int fillCallsCount;

        public GameObject Finger;

        public void OnFinishPositioning()
        {
            effectColor = Effect.color;
            scaleSource = Effect.transform.localScale;

            if (boostType == BoostType.Bomb)
            {
                GameHandler.instance.OnMatchedBalls += OnBombRequired;
            }
            if (boostType == BoostType.SuperBall)
            {
                GameHandler.instance.OnMatchMade += OnFireballRequierd;
            }
            RefreshFill(0);
        }

        /// <summary>
        /// Clicking a ready boost consumes it and resets the meter. Clicking an uncharged boost
        /// opens the purchase flow, unless a panel is already open.
        /// </summary>
        public void BoostOnClick()
        {
            if (PlayerHandler.instance.IsBoostActive)
            {
                return;
            }
            if (IsReady)
            {
                Audio.instance.playSound("BoostClicked");
                IsReady = false;
                PlayerHandler.instance.OnBoostUseClicked(boostType);
                currentCount = 0;
                RefreshFill(0);
                Plus.SetActive(true);
                Finger.SetActive(false);
                // Once any boost has been used this stored flag is set, and OnReady stops showing
                // the finger hint.
                if (PlayerPrefs.GetInt("prsbost") == 0)
                {
                    PlayerPrefs.SetInt("prsbost", 1);
                }
            }
            else
            {
                if (PanelController.instance.CurrentlyIn)
                {
                    return;
                }
                GameGui.instance.OnBuyBoost(this);
            }
        }

        void OnBombRequired(int amount)
        {
            if (PlayerHandler.instance.IsBoostActive)
            {
                return;
            }

            if (IsReady)
            {
                return;
            }
            // For example, amounts of 12, 15 and 10 reach 37, which is at least 35, so the boost
            // becomes ready. The meter is then refreshed last with 37 / 35.
            currentCount += amount;

            if (currentCount >= bombMax)
            {
                OnReady();
            }

            RefreshFill(currentCount / bombMax);
        }

        void OnFireballRequierd(bool madeMatch)
        {
            if (PlayerHandler.instance.IsBoostActive)
            {
                return;
            }
            if (IsReady)
            {
                return;
            }

            // A move without a match resets the streak to zero.
            currentCount = madeMatch ? (currentCount + 1) : 0;
            if (currentCount >= fireBallMax)
            {
                OnReady();
            }

            RefreshFill(currentCount / fireBallMax);
        }

        void RefreshFill(float precent)
        {
            // Without visuals the meter is set at once, with no animation.
            if (GameHandler.ShowVisual())
            {
                StartCoroutine(ShowFill(precent, ++fillCallsCount));
            }
            else
            {
                Fill.fillAmount = precent;
            }
        }

        public void OnReady()
        {
            IsReady = true;
            Plus.SetActive(false);
            StartCoroutine(ShowEffect());
            RefreshFill(1);
            Audio.instance.playSound("BoostReady");
            if (PlayerPrefs.GetInt("prsbost") == 0)
            {
                Finger.SetActive(true);
            }
        }

        IEnumerator ShowFill(float precent, int currentFillCallsCount)
        {
            float startPrecent = Fill.fillAmount;
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1 && fillCallsCount == currentFillCallsCount)
            {
                // The meter moves linearly over one second from whatever value it shows now.
                normalizeTime = (Time.time - startTime) / 1;
                normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
                Fill.fillAmount = startPrecent + ((precent - startPrecent) * normalizeTime);
                yield return null;
            }
        }

        /// <summary>
        /// The glow fades in over 0.5 s, then pulses between 1 and 1.1 times its original scale,
        /// one second each way, for as long as IsReady holds. After a click clears IsReady, it
        /// fades out and shrinks back over 0.2 s from its current scale.
        /// </summary>
        IEnumerator ShowEffect()
        {
            Effect.gameObject.SetActive(true);

            Color alpha = effectColor;
            alpha.a = 0;

            Vector3 scaleTarget = scaleSource * 1.1f;

            float startTime = Time.time;
            float normalizeTime = 0;

            while (normalizeTime < 1 && IsReady)
            {
                normalizeTime = (Time.time - startTime) / .5f;
                normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

                Effect.color = Color.Lerp(alpha, effectColor, normalizeTime);

                yield return null;
            }

            while (IsReady)
            {
                startTime = Time.time;
                normalizeTime = 0;

                while (normalizeTime < 1 && IsReady)
                {
                    normalizeTime = (Time.time - startTime) / 1;
                    normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
                    Effect.transform.localScale = Vector3.Lerp(scaleSource, scaleTarget, normalizeTime);

                    yield return null;
                }

                startTime = Time.time;
                normalizeTime = 0;

                while (normalizeTime < 1 && IsReady)
                {
                    normalizeTime = (Time.time - startTime) / 1;
                    normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
                    Effect.transform.localScale = Vector3.Lerp(scaleTarget, scaleSource, normalizeTime);

                    yield return null;
                }
            }

            startTime = Time.time;
            normalizeTime = 0;
            scaleTarget = Effect.transform.localScale;

            while (normalizeTime < 1 && !IsReady)
            {
                normalizeTime = (Time.time - startTime) / .2f;
                normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

                Effect.color = Color.Lerp(effectColor, alpha, normalizeTime);
                Effect.transform.localScale = Vector3.Lerp(scaleTarget, scaleSource, normalizeTime);

                yield return null;
            }

            // If the boost became ready again during the fade-out, the glow stays visible.
            if (!IsReady)
            {
                Effect.gameObject.SetActive(false);
            }
        }
    }
}
