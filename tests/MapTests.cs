/*
 * Exercises the bubble-shooter map scene end to end through a scripted Game harness. Each fact
 * builds a Game, mostly through MapWithTwoLevelsDone, which seeds saved stars and scores in
 * PlayerPrefs before Map starts. It then drives the game with text commands (clicks, mouse moves,
 * waits, scene loads) and checks component state, scene changes and the lines gathered in
 * game.Output. Singletons such as MapPositioner.instance and StartGamePanel.instance are read
 * right after each command, so the assertions depend on the order in which commands run.
 */
using System;
using BubbleShooter;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The level map (scene Map) with its panels, promotion, purchases and reminder.</summary>
    public class MapTests
    {
        /// <summary>Level 1 done with 3 stars and 500 points, level 2 with 1 star; the promotion closed.</summary>
        static Game MapWithTwoLevelsDone()
        {
            // Passing null, unlike new Game("Map") in other facts, leaves loading the scene to
            // Example.Program.Start below, so the saved progress can be written first.
            Game game = new Game(null);
            // lsta<n> holds the stars of level n and lsco<n> its top score; level 2 has no lsco
            // key, which the start panel later shows as Top Score : 0.
            PlayerPrefs.SetInt("lsta1", 3);
            PlayerPrefs.SetInt("lsco1", 500);
            PlayerPrefs.SetInt("lsta2", 1);
            Example.Program.Start("Map");
            // While the promotion is open a drag leaves the map at 0, as the cross-promotion fact
            // shows, so it must be closed for the drag tests to move the map.
            game.Run("click CrossPromotionAd OnClickExit");
            return game;
        }

        /// <summary>
        /// Buttons is indexed from 0, so Button(0) shows level 1 while the map is at the top; after
        /// scrolling, the same button can show another level, as the LevelId checks show.
        /// </summary>
        static LevelButton Button(int i)
        {
            return MapPositioner.instance.Buttons[i];
        }

        [Fact]
        public void LevelButtonsShowLockStarsColorCoinAndNextLevel()
        {
            using (Game game = MapWithTwoLevelsDone())
            {
                // MaxLevel is 2, the highest level with saved stars, so level 3 (Button(2)) is the
                // next one: interactable, marked by ImageIndication and showing a coin, while
                // Button(3) and later stay locked.
                Assert.Equal(2, MapPositioner.instance.MaxLevel);
                Assert.Equal("1", Button(0).LevelNumber.text);
                Assert.Equal(ReferanceHandler.instance.Balls[1], Button(0).ButtonImage.image.sprite);
                Assert.Equal(3, Button(0).StarsCount);
                Assert.Equal(ReferanceHandler.instance.Star[0], Button(0).Stars[2].sprite);
                // Level 2 earned one star, so its second slot uses the other star sprite and the
                // UnusedStar colour.
                Assert.Equal(ReferanceHandler.instance.Star[1], Button(1).Stars[1].sprite);
                Assert.Equal(Button(1).UnusedStar, Button(1).Stars[1].color);
                Assert.True(Button(2).ButtonImage.interactable);
                Assert.True(Button(2).ImageIndication.gameObject.activeSelf);
                Assert.False(Button(1).ImageIndication.gameObject.activeSelf);
                Assert.True(Button(2).coin.gameObject.activeSelf);
                Assert.False(Button(3).ButtonImage.interactable);
                // Clicking a locked level opens no panel.
                game.Run("click LevelButton3 OnLevelClick");
                Assert.Null(PanelController.instance.CurrentlyIn);
                Assert.False(Button(3).Stars[0].gameObject.activeSelf);
                Assert.False(Button(4).coin.gameObject.activeSelf);

                // SetLevel relabels a button: level 35 picks Balls[4] instead of Balls[1], and
                // 151, past level 150 where the map ends, hides the button.
                Button(0).SetLevel(35);
                Assert.Equal(ReferanceHandler.instance.Balls[4], Button(0).ButtonImage.image.sprite);
                Assert.True(Button(0).gameObject.activeSelf);
                Button(0).SetLevel(151);
                Assert.False(Button(0).gameObject.activeSelf);
            }
        }

        [Fact]
        public void MapDragsGlidesAndStopsAtItsLimits()
        {
            using (Game game = MapWithTwoLevelsDone())
            {
                Transform map = MapDrag.instance.MapParent;
                Assert.True(MapDrag.instance.MoreComingSoon.activeSelf);
                // The "more coming soon" marker sits above level 150: its y is the negated
                // position of level 150 plus 1600 × 0.26 = 416.
                Assert.Equal(-MapPositioner.instance.GetLevelPosition(150) + 1600 * (.27f - .01f), MapDrag.instance.MoreComingSoon.transform.localPosition.y, 1);

                // Dragging from y 800 to 500 moves the map down by the same 300; the buttons are
                // reassigned as it scrolls, so Button(0) now shows level 2.
                game.Run("mouse 500 800 down", "wait 0.04", "mouse 500 700", "wait 0.04", "mouse 500 500", "wait 0.04");
                Assert.True(MapDrag.instance.IsDragging);
                Assert.Equal(-300, map.localPosition.y, 1);
                Assert.Equal(2, Button(0).LevelId);
                game.Run("mouse 500 500 up", "wait 0.04");
                float released = map.localPosition.y;
                // The glide's first step is in the release frame: twice the last drag, a tenth of it, then 0.9 of that.
                Assert.Equal(-300 - 40 - 36, released, 1);
                Assert.False(MapDrag.instance.IsDragging);
                // Two seconds later the map is more than 100 below its release position, so the
                // glide keeps going after the first step.
                game.Run("wait 2");
                Assert.True(map.localPosition.y < released - 100);

                // Dragging 1000 upward clamps the map at the top limit of 0, and Button(0) is back
                // on level 1.
                game.Run("mouse 500 500 down", "wait 0.04", "mouse 500 1500", "wait 0.04", "mouse 500 1500 up", "wait 2");
                Assert.Equal(0, map.localPosition.y);
                Assert.Equal(1, Button(0).LevelId);

                // Starting at level 149, a long drag down stops 16 past level 150's position;
                // Button(1) shows level 150 and Button(2), which would be level 151, is hidden.
                map.localPosition = new Vector3(0, MapPositioner.instance.GetLevelPosition(149), 0);
                game.Run("mouse 500 1500 down", "wait 0.04", "mouse 500 100", "wait 0.04", "mouse 500 100 up", "wait 0.1");
                Assert.Equal(MapPositioner.instance.GetLevelPosition(150) + 16, map.localPosition.y, 1);
                Assert.Equal(150, Button(1).LevelId);
                Assert.False(Button(2).gameObject.activeSelf);
            }
        }

        [Fact]
        public void StartPanelShowsTheLevelAndPlaysIt()
        {
            using (Game game = MapWithTwoLevelsDone())
            {
                StartGamePanel panel = StartGamePanel.instance;
                Assert.False(panel.gameObject.activeSelf);
                // The first click opens the start panel with level 1's number and saved score and
                // logs the click sound.
                game.Run("click LevelButton0 OnLevelClick");
                Assert.Same(panel, PanelController.instance.CurrentlyIn);
                Assert.Equal("Level 1", panel.LevelText.text);
                Assert.Equal("Top Score : 500", panel.TopScoreText.text);
                Assert.Contains("[Sound] Click", game.Output);
                // With the panel already open, clicking another level and then Play changes
                // neither the text nor the scene.
                game.Run("click LevelButton1 OnLevelClick", "click StartGamePanel PlayOnClick");
                Assert.Equal("Level 1", panel.LevelText.text);
                Assert.Equal("Map", Host.CurrentScene);
                // After the 1.5 s star animation a Play click loads GameBbl for level 1 with 30
                // moves.
                game.Run("wait 1.5");
                Assert.Equal(Vector3.one, panel.Stars[2].localScale);
                game.Run("click StartGamePanel PlayOnClick", "wait 0.02");
                Assert.Equal("GameBbl", Host.CurrentScene);
                Assert.Equal(1, GameHandler.CurrentLevel);
                Assert.Equal("30", GameGui.instance.MovesText.text);
            }
        }

        [Fact]
        public void StarsGrowOnlyForEarnedOnes()
        {
            using (Game game = MapWithTwoLevelsDone())
            {
                // Level 2 has one star, so after the animation only the first star is at full
                // scale and the second stays at zero.
                game.Run("click LevelButton1 OnLevelClick", "wait 1.5");
                Assert.Equal(Vector3.one, StartGamePanel.instance.Stars[0].localScale);
                Assert.Equal(Vector3.zero, StartGamePanel.instance.Stars[1].localScale);
                Assert.Equal("Top Score : 0", StartGamePanel.instance.TopScoreText.text);
                // Playing level 2 logs that no level data exists for it.
                game.Run("click StartGamePanel PlayOnClick", "wait 0.02");
                Assert.Contains("[Error] level 2 was not found", game.Output);
            }
        }

        [Fact]
        public void ExitPanelShowsAnAdOrQuits()
        {
            using (Game game = MapWithTwoLevelsDone())
            {
                // MoreGames, clicked after a 0.4 s wait, shows an interstitial and does not quit;
                // only the later ExitGame click logs the quit.
                game.Run("click ExitGamePanel Show", "wait 0.4", "click ExitGamePanel MoreGames");
                Assert.Contains("[Ad] interstitial shown", game.Output);
                Assert.DoesNotContain("[Quit]", game.Output);
                game.Run("click ExitGamePanel ExitGame");
                Assert.Contains("[Quit]", game.Output);
            }
        }

        [Fact]
        public void CrossPromotionShowsOpensItsLinkAndCloses()
        {
            // Built directly on Map without the helper, so the promotion is still open at launch.
            using (Game game = new Game("Map"))
            {
                CrossPromotionAd ad = CrossPromotionAd.instance;
                Assert.True(ad.gameObject.activeSelf);
                // Sprite width in pixels divided by 100 is 5.12, so the image is 512 pixels wide.
                Assert.Equal(5.12f, ad.img.sprite.rect.width / 100);
                game.Run("mouse 500 800 down", "wait 0.04", "mouse 500 500", "wait 0.04");
                Assert.Equal(0, MapDrag.instance.MapParent.localPosition.y);
                // Clicking the ad logs an analytics event and opens the store page of the promoted
                // package; OnClickExit then hides the ad and its image.
                game.Run("click CrossPromotionAd OnClick");
                Assert.Contains("[Analytics] cross-promotion clicked: com.example.othergame", game.Output);
                Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.example.othergame", game.Output);
                game.Run("click CrossPromotionAd OnClickExit");
                Assert.False(ad.gameObject.activeSelf);
                Assert.False(ad.img.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void PurchasesRunOnlyWhenTheStoreReportsThem()
        {
            using (Game game = MapWithTwoLevelsDone())
            {
                // With no saved value the key cur starts at 20; a saved 4 survives reloading Map.
                Assert.Equal(20, PlayerPrefs.GetInt("cur"));
                PlayerPrefs.SetInt("cur", 4);
                game.Run("scene Map");
                Assert.Equal(4, PlayerPrefs.GetInt("cur"));

                int paid = 0;
                // BuyIAP only starts a purchase; the callback runs when OnItemPurchased reports
                // the same item id, runs once, and a repeated event for coins does not run it
                // again.
                IAPController.instance.BuyIAP("coins", () => paid++);
                Assert.Contains("[Store] purchase of coins not paid", game.Output);
                Assert.Equal(0, paid);
                StoreEvents.OnItemPurchased(new PurchasableVirtualItem { ItemId = "other" }, "");
                Assert.Equal(0, paid);
                StoreEvents.OnItemPurchased(new PurchasableVirtualItem { ItemId = "coins" }, "");
                Assert.Equal(1, paid);
                Assert.Contains("[Store] took 1 of coins", game.Output);
                StoreEvents.OnItemPurchased(new PurchasableVirtualItem { ItemId = "coins" }, "");
                Assert.Equal(1, paid);
                // Restore reports success in the log.
                game.Run("click IAPMobile restore");
                Assert.Contains("success True", game.Output);
            }
        }

        [Fact]
        public void DailyReminderIsScheduledAtLaunch()
        {
            using (Game game = new Game("Map"))
            {
                // 86400 seconds is one day.
                Assert.Contains("[Notification] in 86400s: Bubble Shooter - Can you pop all bubbles?", game.Output);
            }
        }

        [Fact]
        public void PoolReusesInactiveCopiesAndGrows()
        {
            using (Game game = new Game("GameBbl"))
            {
                // Get hands out an inactive copy of the prefab, so repeated calls return the same
                // object until it is activated; then a different object is returned, and
                // deactivating the first makes it available again. The prefab itself stays
                // inactive.
                GameObject prefab = ReferanceHandler.instance.BubbleExplode;
                GameObject first = ReferanceHandler.Get(prefab);
                Assert.Same(first, ReferanceHandler.Get(prefab));
                first.SetActive(true);
                GameObject second = ReferanceHandler.Get(prefab);
                Assert.NotSame(first, second);
                second.SetActive(true);
                first.SetActive(false);
                Assert.Same(first, ReferanceHandler.Get(prefab));
                Assert.False(prefab.activeSelf);
            }
        }
    }
}
