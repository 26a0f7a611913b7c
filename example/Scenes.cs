/*
 * Constructs each scene's objects and components directly in code, with Build choosing the builder
 * by scene name. NameCells and NameBalls rename grid cells and balls so the command loop can find
 * them by name. Small helpers create an object under an optional parent, add a single component,
 * deactivate an object to keep it as a prefab, and make blank 100 by 100 sprites. Another helper
 * sets up a camera and a canvas scaled to match it. Each scene builder then fills the public
 * fields of the game's components with the objects these helpers return.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BubbleShooter;

namespace Example
{
    /// <summary>
    /// The host's part: builds each scene in code as its scene file would, with blank placeholder
    /// sprites and clips. Prefabs are inactive objects.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Names match those Program passes to Host.LoadScene, such as Map and GameBbl; an unknown
        /// name only logs an error and builds nothing.
        /// </summary>
        public static void Build(string scene)
        {
            switch (scene)
            {
                case "LevelBuilder": LevelBuilder(); break;
                case "GameBbl": GameBbl(); break;
                case "Map": Map(); break;
                case "BrickBreaker": BrickBreakerScene(); break;
                case "BrickBuilder": BrickBuilder(); break;
                default: Debug.LogError("no scene " + scene); break;
            }
        }

        /// <summary>Names the editor's grid cells by index once a scene's grid is built, so commands can reach them.</summary>
        public static void NameCells()
        {
            if (Host.CurrentScene == "LevelBuilder")
            {
                // AllCells may hold null slots, which are skipped; each real cell is named by its
                // own indices, e.g. Cell_3_7 for IndexX 3 and IndexY 7.
                foreach (LevelBuilderGridCell cell in LevelBuilderGrid.instance.AllCells)
                {
                    if (cell != null)
                    {
                        cell.gameObject.name = "Cell_" + cell.IndexX + "_" + cell.IndexY;
                    }
                }
            }
            if (Host.CurrentScene == "BrickBuilder")
            {
                foreach (BrickBreaker.LevelBuilderBrickCell cell in BrickBreaker.LevelBuilderGridBrick.instance.AllCells)
                {
                    // Brick editor cells get the same pattern with a BrickCell_ prefix, e.g.
                    // BrickCell_0_2.
                    cell.gameObject.name = "BrickCell_" + cell.IndexX + "_" + cell.IndexY;
                }
            }
        }

        /// <summary>Names the game grid's balls Ball_X_Y by their cell; the grid is built in GameHandler's Start, so the host calls this before each command.</summary>
        public static void NameBalls()
        {
            // Other scenes have no game grid, so the method returns before touching
            // GameGrid.instance.
            if (Host.CurrentScene != "GameBbl")
            {
                return;
            }
            // The loop indices give the name, so a ball in AllCells[2][5] is Ball_2_5, and the
            // same 2_5 typed for a GridBallCell argument reaches its cell. Empty slots and cells
            // without a ball are skipped.
            for (int x = 0; x < GameGrid.instance.AllCells.Count; x++)
            {
                for (int y = 0; y < GameGrid.instance.AllCells[x].Count; y++)
                {
                    GridBallCell cell = GameGrid.instance.AllCells[x][y];
                    if (cell != null && cell.ContainedBall != null)
                    {
                        cell.ContainedBall.gameObject.name = "Ball_" + x + "_" + y;
                    }
                }
            }
        }

        static GameObject Obj(string name, Transform parent = null, bool ui = false)
        {
            GameObject go = new GameObject(name, ui);
            if (parent != null)
            {
                // SetParent with worldPositionStays false keeps the object's local position,
                // rotation and scale, so later localPosition values are measured in the parent's
                // space.
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        static T Add<T>(string name, Transform parent = null, bool ui = false) where T : Component, new()
        {
            // Each call makes a fresh object that holds only the requested component and can later
            // be found by the given name.
            return Obj(name, parent, ui).AddComponent<T>();
        }

        static T Hidden<T>(T c) where T : Component
        {
            // Deactivating the owning object keeps it out of list and GameObject.Find. Returning
            // the same component lets the call wrap an Add and still be assigned to a field.
            c.gameObject.SetActive(false);
            return c;
        }

        static Sprite Blank(string name)
        {
            // The rect covers the whole 100 by 100 texture with a centred pivot; naming the
            // texture lets show tell sprites apart.
            return Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(.5f, .5f));
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent, true);
            t.text = text;
            return t;
        }

        /// <summary>Camera of the given half height on a 1000 x 1600 screen, and a canvas that fills it.</summary>
        static Transform CameraAndCanvas(float size)
        {
            Camera cam = Add<Camera>("Main Camera");
            cam.orthographicSize = size;
            // The camera stands at z -10, in front of objects placed at z 0.
            cam.transform.localPosition = new Vector3(0, 0, -10);
            RectTransform canvas = (RectTransform)Obj("Canvas", null, true).transform;
            canvas.sizeDelta = new Vector2(1000, 1600);
            // Scaling by size * 2 / 1600 makes the canvas's 1600 units of height span the camera's
            // full height: with size 8 the scale is 0.01, and 1600 units become 16 world units,
            // twice the half height.
            canvas.localScale = Vector3.one * (size * 2 / 1600);
            return canvas;
        }

        static ReferanceHandler References()
        {
            ReferanceHandler r = Add<ReferanceHandler>("ReferanceHandler");
            // Eight ball sprites, Ball0 to Ball7, are kept at indices 0 to 7; GameBbl uses entries
            // 0 to 3 for the aim dots, the prefab, the shooting ball and the waiting ball.
            r.Balls = new Sprite[8];
            for (int i = 0; i < r.Balls.Length; i++)
            {
                r.Balls[i] = Blank("Ball" + i);
            }
            r.EditorEmpty = Blank("EditorEmpty");
            r.BallBlock = Blank("BallBlock");
            r.BallIce = Blank("BallIce");
            r.BallCream = Blank("BallCream");
            r.BallQuestion = Blank("BallQuestion");
            r.BallSpike = Blank("BallSpike");
            r.BallFireball = Blank("BallFireball");
            r.BallBomb = Blank("BallBomb");
            // Star holds two entries: index 0 named Star and index 1 named StarEmpty.
            r.Star = new Sprite[] { Blank("Star"), Blank("StarEmpty") };
            r.TextColor = new Color[] { Color.white, new Color(1, .8f, 0), new Color(.3f, .8f, 1) };
            return r;
        }

        static void Sounds(params string[] clips)
        {
            Audio audio = Add<Audio>("Audio");
            // Audio gets its AudioSource on the same object. Each clip is named from the
            // arguments, since Audio.playSound finds clips by name and a name not passed here
            // plays nothing.
            audio.Source = audio.gameObject.AddComponent<AudioSource>();
            audio.Clips = new AudioClip[clips.Length];
            for (int i = 0; i < clips.Length; i++)
            {
                audio.Clips[i] = new AudioClip { name = clips[i] };
            }
        }

        /// <summary>A text inside a panel that starts hidden, as the message and wait popups.</summary>
        static Text Popup(string panel, string text, Transform canvas)
        {
            GameObject p = Obj(panel, canvas, true);
            // The label is made while the panel is still active, and the panel is hidden
            // afterwards. The returned text sits inside the hidden panel, so it is seen only once
            // the panel is activated.
            Text t = Label(text, p.transform);
            p.SetActive(false);
            return t;
        }

        static void LevelBuilder()
        {
            // Size 8 gives a view 16 units tall and a canvas scaled by 0.01.
            Transform canvas = CameraAndCanvas(8);
            References();

            LevelBuilderGrid grid = Add<LevelBuilderGrid>("LevelBuilderGrid");
            grid.GridSlider = Add<Slider>("GridSlider", canvas, true);
            grid.BallsParent = (RectTransform)Obj("BallsParent", canvas, true).transform;
            // BallsParent has the canvas's size of 1000 by 1600 and is raised 700 units above the
            // canvas centre.
            grid.BallsParent.sizeDelta = new Vector2(1000, 1600);
            grid.BallsParent.localPosition = new Vector3(0, 700, 0);
            // One cell is built with its main image on its own object and hidden front and
            // selection children; the whole cell is then hidden and handed to the grid as its
            // prefab.
            LevelBuilderGridCell cell = Add<LevelBuilderGridCell>("Cell", canvas, true);
            cell.main = cell.gameObject.AddComponent<Image>();
            cell.front = Hidden(Add<Image>("Front", cell.transform, true));
            cell.SelectedIndicator = Hidden(Add<Image>("Selected", cell.transform, true)).gameObject;
            grid.prefab = Hidden(cell).gameObject;

            LevelBuilderMouseInput input = Add<LevelBuilderMouseInput>("LevelBuilderMouseInput");
            input.canvas = (RectTransform)canvas;
            // Four line images are created hidden under the canvas, one for each slot of the lines
            // array.
            input.lines = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                input.lines[i] = Hidden(Add<Image>("Line" + i, canvas, true));
            }

            LevelBuilderHandler handler = Add<LevelBuilderHandler>("LevelBuilderHandler");
            handler.UserInputField = Add<InputField>("UserInput", canvas, true);
            handler.LevelInputField = Add<InputField>("LevelInput", canvas, true);
            handler.WebLevelInputField = Add<InputField>("WebLevelInput", canvas, true);
            handler.SaveBlocker = Hidden(Obj("SaveBlocker", canvas, true).transform).gameObject;

            // Each service gets its own popup text, created inside a hidden panel by Popup.
            Add<SaveAndReadFromFile>("SaveAndReadFromFile").MessegeDisplayText = Popup("MessagePanel", "MessageText", canvas);
            Add<WebLevelsRequest>("WebLevelsRequest").WebWaitText = Popup("WebWaitPanel", "WebWaitText", canvas);
        }

        static GameObject BallObject(string name, Transform parent, Sprite sprite)
        {
            GameObject go = Obj(name, parent);
            // The SpriteRenderer is added before Ball so that BallSprite can point at it; GameGrid
            // later sizes clones by this renderer's bounds.
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            Ball ball = go.AddComponent<Ball>();
            ball.BallSprite = renderer;
            ball.FrontSprite = Hidden(Add<SpriteRenderer>("Front", go.transform));
            // A kinematic Rigidbody2D and a CircleCollider2D give the ball a collider that physics
            // does not move.
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<CircleCollider2D>();
            return go;
        }

        static BoostGui Boost(string name, BoostGui.BoostType type, Transform canvas, float x)
        {
            BoostGui boost = Add<BoostGui>(name, canvas, true);
            // Boosts sit 700 units below the canvas centre at the given x; the fill starts empty
            // at 0, and the effect and finger start hidden.
            boost.transform.localPosition = new Vector3(x, -700, 0);
            boost.boostType = type;
            boost.Fill = Add<Image>(name + "Fill", boost.transform, true);
            boost.Fill.fillAmount = 0;
            boost.Effect = Hidden(Add<Image>(name + "Effect", boost.transform, true));
            boost.Plus = Obj(name + "Plus", boost.transform, true);
            boost.Finger = Hidden(Add<FingerScript>(name + "Finger", boost.transform, true)).gameObject;
            return boost;
        }

        static void GameBbl()
        {
            Transform canvas = CameraAndCanvas(8);
            ReferanceHandler r = References();
            // The ball prefab is hidden, so GameGrid.Create clones it and activates each clone
            // only after placing it.
            r.BallPrefab = Hidden(BallObject("Ball", null, r.Balls[1]).transform).gameObject;
            r.BubbleExplode = Hidden(Obj("BubbleExplode").transform).gameObject;
            r.BombExplode = Hidden(Obj("BombExplode").transform).gameObject;
            // The bubble and bomb explosions and the score popup are also kept hidden, as prefabs
            // referenced by ReferanceHandler.
            r.ScoreText = Hidden(Add<TextMesh>("ScorePopup")).gameObject;
            // These are the clip names Audio.playSound can find in this scene.
            Sounds("Pop", "Click", "BoostClicked", "BoostReady");
            Add<PanelController>("PanelController");

            Add<GameHandler>("GameHandler");
            GameGrid grid = Add<GameGrid>("GameGrid");
            grid.BallsParent = Obj("BallsParent").transform;
            // GameGrid.Create lays cells out under this parent, which stands at y 7.5; with
            // BallRadius 0.9, row y lies 0.765 × y below it.
            grid.BallsParent.localPosition = new Vector3(0, 7.5f, 0);
            grid.BallRadius = .9f;
            Add<GameEvents>("GameEvents");
            Add<BallsAnimations>("BallsAnimations");
            Add<InputHandler>("InputHandler");

            PlayerHandler player = Add<PlayerHandler>("PlayerHandler");
            player.ShootingBallPos = Obj("ShootingBallPos").transform;
            // The shooting ball rests at (0, -6) and the waiting ball at (-2, -6.5); each ball
            // object is moved onto its position right after it is created.
            player.ShootingBallPos.localPosition = new Vector3(0, -6, 0);
            player.WaitingBallPos = Obj("WaitingBallPos").transform;
            player.WaitingBallPos.localPosition = new Vector3(-2, -6.5f, 0);
            player.ShootingBall = BallObject("ShootingBall", null, r.Balls[2]).GetComponent<Ball>();
            player.ShootingBall.transform.localPosition = player.ShootingBallPos.localPosition;
            player.WaitingBall = BallObject("WaitingBall", null, r.Balls[3]).GetComponent<Ball>();
            player.WaitingBall.transform.localPosition = player.WaitingBallPos.localPosition;

            // Five aim dots stand one unit apart from y -5 to -1 at a fifth of full scale, and
            // each is told its index with SetIndex.
            for (int i = 0; i < 5; i++)
            {
                BallPathScript dot = Add<BallPathScript>("AimDot" + i);
                dot.gameObject.AddComponent<SpriteRenderer>().sprite = r.Balls[0];
                dot.transform.localPosition = new Vector3(0, -5 + i, 0);
                dot.transform.localScale = Vector3.one * .2f;
                dot.SetIndex(i);
            }

            GameGui gui = Add<GameGui>("GameGui", canvas, true);
            gui.MovesText = Label("MovesText", canvas);
            gui.ScoreText = Label("ScoreText", canvas);
            // The bomb boost at x -300 and the super ball boost at x 300 fill GameGui's Boosts
            // array in that order.
            gui.Boosts = new BoostGui[] { Boost("BombBoost", BoostGui.BoostType.Bomb, canvas, -300), Boost("FireballBoost", BoostGui.BoostType.SuperBall, canvas, 300) };
        }

        static LevelButton LevelButtonObject(string name, Transform map)
        {
            LevelButton button = Add<LevelButton>(name, map, true);
            button.LevelNumber = Label(name + "Number", button.transform);
            button.ButtonImage = button.gameObject.AddComponent<Button>();
            // The Button's image is the Image on the button's own object.
            button.ButtonImage.image = button.gameObject.AddComponent<Image>();
            button.Stars = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                button.Stars[i] = Add<Image>(name + "Star" + i, button.transform, true);
            }
            // Unused stars are a dark grey, 0.3 on each channel with full alpha.
            button.UnusedStar = new Color(.3f, .3f, .3f, 1);
            button.coin = Obj(name + "Coin", button.transform, true).transform;
            button.ImageIndication = Add<Image>(name + "Next", button.transform, true);
            return button;
        }

        static void Map()
        {
            // The services come first, so they are awake when the canvas's popup asks for them.
            References();
            Sounds("Click");
            Add<PanelController>("PanelController");
            Add<ProjectSelector>("ProjectSelector").ProductName = "Bubble Shooter";
            Add<NotificationHandler>("NotificationHandler");
            Add<IAPController>("IAPController");
            Add<IAPMobile>("IAPMobile");
            CrossPromotion promotion = Add<CrossPromotion>("CrossPromotion");
            promotion.RecivedTexture = new Texture2D(512, 512) { name = "promotion" };
            promotion.RecivedPackageId = "com.example.othergame";
            // Here the camera and canvas follow the services, while the other scenes create their
            // camera first.
            Transform canvas = CameraAndCanvas(8);
            CrossPromotionAd ad = Add<CrossPromotionAd>("CrossPromotionAd", canvas, true);
            ad.img = Add<Image>("CrossPromotionImage", ad.transform, true);

            Transform map = Obj("Map", canvas, true).transform;
            MapDrag drag = Add<MapDrag>("MapDrag");
            drag.MapParent = map;
            drag.MoreComingSoon = Hidden(Obj("ComingSoon", map, true).transform).gameObject;
            MapPositioner positioner = Add<MapPositioner>("MapPositioner");
            positioner.MapParent = map;
            // MapPositioner gets the canvas size as mapSize, 300 units between levels, and the six
            // buttons built below as its Buttons array.
            positioner.mapSize = new Vector2(1000, 1600);
            positioner.LevelDistance = 300;
            List<LevelButton> buttons = new List<LevelButton>();
            for (int i = 0; i < 6; i++)
            {
                buttons.Add(LevelButtonObject("LevelButton" + i, map));
            }
            positioner.Buttons = buttons.ToArray();

            StartGamePanel start = Add<StartGamePanel>("StartGamePanel", canvas, true);
            start.LevelText = Label("LevelText", start.transform);
            start.TopScoreText = Label("TopScoreText", start.transform);
            start.Stars = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                start.Stars[i] = Obj("PanelStar" + i, start.transform, true).transform;
            }
            // The start panel stays active while the exit panel starts hidden.
            Hidden(Add<ExitGamePanel>("ExitGamePanel", canvas, true));
        }

        static BoxCollider2D Solid(string name, string tag, Vector3 position, Vector2 size, Vector2 offset)
        {
            BoxCollider2D box = Add<BoxCollider2D>(name);
            box.transform.localPosition = position;
            box.size = size;
            box.offset = offset;
            box.gameObject.tag = tag;
            // Every solid goes on layer 9 with the given tag, and layer 9 is the one the ball's
            // mask in BrickBreakerScene selects.
            box.gameObject.layer = 9;
            return box;
        }

        static void BrickBreakerScene()
        {
            Camera cam = Add<Camera>("Main Camera");
            cam.orthographicSize = 9;
            // Each edge's offset pushes its collider outward by half its thickness, so its inner
            // face lies on the given position: LeftEdge at x -5.5 with offset -0.5 spans -6.5 to
            // -5.5. The play area thus runs from x -5.5 to 5.5 and from y -8 to 7.
            Solid("LeftEdge", "Edge", new Vector3(-5.5f, 0, 0), new Vector2(1, 20), new Vector2(-.5f, 0));
            Solid("RightEdge", "Edge", new Vector3(5.5f, 0, 0), new Vector2(1, 20), new Vector2(.5f, 0));
            Solid("TopEdge", "Edge", new Vector3(0, 7, 0), new Vector2(13, 1), new Vector2(0, .5f));
            Solid("BottomEdge", "Edge", new Vector3(0, -8, 0), new Vector2(13, 1), new Vector2(0, -.5f));
            // The paddle is a solid 2 by 0.3 box at y -6 with its own sprite.
            Solid("Paddle", "Paddle", new Vector3(0, -6, 0), new Vector2(2, .3f), new Vector2(0, 0)).gameObject.AddComponent<SpriteRenderer>().sprite = Blank("Paddle");

            BrickBreaker.BricksHandler handler = Add<BrickBreaker.BricksHandler>("BricksHandler");
            BoxCollider2D brick = Solid("Brick", "Brick", Vector3.zero, new Vector2(1, 1), new Vector2(0, 0));
            brick.gameObject.AddComponent<SpriteRenderer>().sprite = Blank("Brick");
            brick.gameObject.AddComponent<BrickBreaker.Brick>();
            // The brick is hidden once its components are added, and it becomes BricksHandler's
            // BrickPrefab.
            handler.BrickPrefab = Hidden(brick).gameObject;

            BrickBreaker.Ball ball = Add<BrickBreaker.Ball>("Ball");
            ball.gameObject.AddComponent<SpriteRenderer>().sprite = Blank("Ball");
            ball.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            ball.gameObject.AddComponent<CircleCollider2D>();
            // The ball sits on layer 8, outside its own mask.
            ball.gameObject.layer = 8;
            ball.transform.localPosition = new Vector3(0, -5, 0);
            // Setting transform.up points the ball's up axis along (0.4, 1, 0), tilted toward +x.
            ball.transform.up = new Vector3(.4f, 1, 0);
            ball.Speed = 8;
            // 1 << 9 is 512, the bit for layer 9, so the mask covers the edges, the paddle and the
            // bricks made by Solid.
            ball.mask = 1 << 9;
        }

        static void BrickBuilder()
        {
            Transform canvas = CameraAndCanvas(8);
            References();
            BrickBreaker.LevelBuilderGridBrick grid = Add<BrickBreaker.LevelBuilderGridBrick>("LevelBuilderGridBrick");
            grid.BallsParent = (RectTransform)Obj("BallsParent", canvas, true).transform;
            // The layout matches LevelBuilder's grid, but the parent is 1100 units wide.
            grid.BallsParent.sizeDelta = new Vector2(1100, 1600);
            grid.BallsParent.localPosition = new Vector3(0, 700, 0);
            // The brick cell prefab is built as in LevelBuilder, with a main image and hidden
            // front and selection images, and then hidden as a whole.
            BrickBreaker.LevelBuilderBrickCell cell = Add<BrickBreaker.LevelBuilderBrickCell>("BrickCell", canvas, true);
            cell.main = cell.gameObject.AddComponent<Image>();
            cell.front = Hidden(Add<Image>("Front", cell.transform, true));
            cell.SelectedIndicator = Hidden(Add<Image>("Selected", cell.transform, true)).gameObject;
            grid.prefab = Hidden(cell).gameObject;
        }
    }
}
