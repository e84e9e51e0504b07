/*
 * Builds the whole game scene in code before any of its components runs. Build clears the host,
 * sets which physics layers ignore each other, creates an inactive root, hands it to SceneContent
 * and then activates it. SceneContent's constructor creates the core components, the cameras, the
 * menu backdrop and every UI screen. Each Build method adds one screen and stores its main
 * component in a field, and later steps read those fields, so the order of the calls matters. The
 * constructor ends by copying all of the built references into Game.
 */
using System.Collections.Generic;
using UnityEngine;
using static Nodes;

// Builds the scene Unity would load: everything under one inactive root, then activated at once.
public static class SceneBuilder
{
    /// <summary>
    /// Set before SceneContent runs, so the root can be reached through here while the scene is
    /// still being filled; each call to Build replaces it.
    /// </summary>
    public static GameObject Root { get; private set; }

    /// <summary>
    /// Returns the same object that Root holds. Calling Build again creates a second full scene
    /// rather than reusing the first.
    /// </summary>
    public static GameObject Build()
    {
        // Host.Reset runs before any object of the new scene is created and before any layer rule
        // is set.
        Host.Reset();
        // Each of layers 9 to 12 stops colliding only with itself, not with the others. The demo
        // fighters use layers 9 and 10, so those two still collide with each other, while two
        // objects on the same layer pass through each other.
        for (int layer = 9; layer <= 12; layer++)
        {
            Physics.IgnoreLayerCollision(layer, layer);
        }
        // The UI layer ignores all 32 layers, itself included, so nothing placed on it takes part
        // in physics contacts.
        for (int layer = 0; layer < 32; layer++)
        {
            Physics.IgnoreLayerCollision(UiLayer, layer);
        }
        GameObject root = new GameObject("Scene");
        // Deactivating the root before adding children means, under Unity's rules, that Awake and
        // OnEnable of the components added below wait until the SetActive(true) call, when every
        // reference field has been filled in.
        root.SetActive(false);
        Root = root;
        // The constructor does all the work, and the instance itself is not kept.
        new SceneContent(root.transform);
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// Holds the components that one build step creates and a later step, or the constructor's
    /// final block, wires together.
    /// </summary>
    sealed class SceneContent
    {
        /// <summary>
        /// The readonly fields are all assigned in the constructor before the first Build method
        /// runs, so every Build method can rely on them.
        /// </summary>
        readonly Transform root;
        readonly Prefabs prefabs;
        readonly Game game;
        readonly Storage storage;
        readonly GameLanguguage language;
        readonly DailyMissionController dailyMission;
        readonly GameObject services;
        readonly MenuVisualEffectController menuVisual;
        readonly Transform ui;

        /// <summary>
        /// These fields are filled by the Build methods and read by later ones. A field read before
        /// its Build method has run is still null, which is why the call order in the constructor
        /// matters.
        /// </summary>
        ShopCoinUI shopCoin;
        ShopItemUI shop;
        OptionsUI options;
        DailyMissionUI missions;
        MenuUI menu;
        AdventureUI adventure;
        IngameUI ingame;
        Controller controller;
        BackpackUI backpack;
        GameObject inPlay;

        public SceneContent(Transform root)
        {
            this.root = root;
            // The core components each sit on their own object directly under the scene root.
            game = Node("Game", root).AddComponent<Game>();
            storage = Node("Storage", root).AddComponent<Storage>();
            language = Node("Language", root).AddComponent<GameLanguguage>();
            dailyMission = Node("DailyMissionController", root).AddComponent<DailyMissionController>();
            services = Node("Services", root);
            // The prefab templates get a holder made with Hidden rather than Node. FillStorage,
            // the menu backdrop, the shop, the backpack and Game all read from this instance, so
            // it has to exist before any of them.
            prefabs = new Prefabs(Hidden("Prefabs", root).transform);
            // BuildCameras returns the main camera. Its CameraShakeController receives menuVisual
            // a few steps later, once menuVisual exists.
            GameObject camera = BuildCameras();
            // Parent of the three weapon spawn points that are created near the end of the
            // constructor.
            Transform spawns = Node("WeaponSpawns", root).transform;
            menuVisual = Node("MenuVisual", root).AddComponent<MenuVisualEffectController>();
            // The UI sits 1000 units along x, well away from the play plane at x=0 that the
            // cameras view from x=-20. Every UI child is put on the UI layer, which ignores all
            // physics.
            GameObject uiRoot = Node("UI", root, new Vector3(1000, 0, 0));
            SetLayer(uiRoot, UiLayer);
            ui = uiRoot.transform;

            // The three service components share the Services holder.
            Node("GOAD", services.transform).AddComponent<GOAD>();
            Node("GOFA", services.transform).AddComponent<GOFA>();
            Node("GOIAP", services.transform).AddComponent<GOIAP>();
            // Two pack names, matched in the same order by the two display names that BuildOptions
            // puts in allLanguages.
            language.packNames = new[] { "English", "Chinese" };
            FillStorage();
            BuildMenuBackground();
            // This needs both the camera from BuildCameras and menuVisual, so it must come after
            // both.
            camera.GetComponent<CameraShakeController>().menuVisualEffect = menuVisual;

            // Created before the other screens and handed to Game as mapBackground at the end.
            UI2DSprite background = Node("Background", ui).AddComponent<UI2DSprite>();
            // Order constraints: BuildCoins comes before BuildShop and BuildMenu, which use
            // shopCoin. BuildIngame comes before BuildBackpack, whose group hangs under inPlay.
            // BuildAdventure, BuildShop, BuildOptions and BuildMissions come before BuildMenu,
            // which wires buttons and fields to them.
            BuildCoins();
            BuildAdventure();
            BuildIngame();
            BuildBackpack();
            BuildShop();
            BuildOptions();
            BuildMissions();
            BuildMenu();
            BuildDailyReward();
            // BuildContinue returns its component instead of storing it in a field, and the
            // component reaches Game further down.
            WatchVideoContinue watch = BuildContinue();
            ShowDamage damage = Node("DamageDisplay", ui).AddComponent<ShowDamage>();
            damage.labelPrefab = prefabs.DamageLabel;
            // These links are set only after BuildMenu, because menu is null until then.
            menu.shopItem = shop;
            menu.options = options;
            menu.achievements = missions;

            // From here on the constructor only copies references into Game. Every Build method
            // has already run, so the UI fields it reads are set.
            game.playerPrefab = prefabs.Fighter;
            // ToArray gives Game a new array, so later changes to Prefabs.Maps do not reach it.
            game.mapPrefabs = prefabs.Maps.ToArray();
            // weaponPool is set by field name through Fields.Set, in the same way FillStorage sets
            // Storage's weapons.
            Fields.Set(game, "weaponPool", prefabs.Weapons);
            game.playerController = controller;
            game.AllowComputer = true;
            game.menuUI = menu;
            game.ingameUI = ingame;
            game.backpackUI = backpack;
            // Three spawn points at height 9 on the play plane. Because screen right is -z, Spawn0
            // at z=-6 is on the right, Spawn1 is in the middle and Spawn2 at z=6 is on the left.
            game.weaponSpawns = new[]
            {
                Node("Spawn0", spawns, new Vector3(0, 9, -6)).transform,
                Node("Spawn1", spawns, new Vector3(0, 9, 0)).transform,
                Node("Spawn2", spawns, new Vector3(0, 9, 6)).transform,
            };
            // Four colours, the same count as the four health bars and name labels built in
            // BuildInPlay.
            game.playerColors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
            // Each call to Blank creates a new Sprite, so the four entries are separate objects.
            game.bgSprites = new[] { Blank(), Blank(), Blank(), Blank() };
            game.mapBackground = background;
            game.shopcoin = shopCoin;
            game.visualEffect = menuVisual;
            game.dailyMission = dailyMission;
            game.language = language;
            game.explodingBox = prefabs.ExplodingBox;
            game.damageDisplay = damage;
            game.watchToContinue = watch;
            game.adventureUI = adventure;
        }

        static Sprite Blank()
        {
            return new Sprite();
        }

        /// <summary>
        /// Creates the main camera and a second camera at the same position and rotation that
        /// carries the UIViewport. Returns the main camera.
        /// </summary>
        GameObject BuildCameras()
        {
            // Looks along +x at the play plane, so screen right is -z.
            GameObject main = Node("Main Camera", root, new Vector3(-20, 4, 0));
            main.transform.localRotation = Quaternion.Euler(0, 90, 0);
            main.tag = "MainCamera";
            Camera camera = main.AddComponent<Camera>();
            camera.orthographicSize = 10;
            // The body has no gravity and is not kinematic, so forces can move the camera. Drag
            // and angular drag of 10 damp any such motion quickly.
            Rigidbody body = main.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = false;
            body.drag = 10;
            body.angularDrag = 10;
            main.AddComponent<CameraShakeController>();

            // Because screen right is -z, TopLeft at y=9, z=8 and BottomRight at y=1, z=-8 mark a
            // box 16 units wide and 8 tall, centred at y=5 on the play plane.
            GameObject frame = Node("ViewportFrame", root);
            Transform topLeft = Node("TopLeft", frame.transform, new Vector3(0, 9, 8)).transform;
            Transform bottomRight = Node("BottomRight", frame.transform, new Vector3(0, 1, -8)).transform;
            // Same position and rotation as the main camera; port.sourceCamera points back to that
            // camera.
            GameObject viewport = Node("ViewportCamera", root, new Vector3(-20, 4, 0));
            viewport.transform.localRotation = Quaternion.Euler(0, 90, 0);
            viewport.AddComponent<Camera>();
            UIViewport port = viewport.AddComponent<UIViewport>();
            port.sourceCamera = camera;
            port.topLeft = topLeft;
            port.bottomRight = bottomRight;
            port.fullSize = 1;
            return main;
        }

        /// <summary>
        /// Fills Storage with three adventures and three power-ups, and gives it the weapon list by
        /// field name.
        /// </summary>
        void FillStorage()
        {
            // Each adventure lists four connectedPrefabID values, one for each of the four
            // LevelItems that BuildAdventure creates per adventure. requiredStars rises 0, 4, 9,
            // so the first adventure needs no stars.
            storage.adventures = new List<AdventureData>
            {
                new AdventureData { connectedPrefabID = new[] { 0, 1, 2, 0 }, requiredStars = 0 },
                new AdventureData { connectedPrefabID = new[] { 1, 2, 0, 1 }, requiredStars = 4 },
                new AdventureData { connectedPrefabID = new[] { 2, 0, 1, 2 }, requiredStars = 9 },
            };
            Fields.Set(storage, "weapons", prefabs.Weapons);
            // Power-up ids 0 to 2 follow the same order as the names, use methods and count labels
            // in BuildInPlay: Heal, Immortal, Freeze.
            storage.powerUps = new List<PowerUp>
            {
                new PowerUp { id = 0, itemName = "Heal", sprName = "powerup0", desc = "Heals you to full health.", price = 100 },
                new PowerUp { id = 1, itemName = "Immortal", sprName = "powerup1", desc = "Takes no damage for 5 seconds.", price = 150 },
                new PowerUp { id = 2, itemName = "Freeze", sprName = "powerup2", desc = "Freezes every rival for 3 seconds.", price = 200 },
            };
        }

        // The menu's backdrop: a floor, kill zones and two demo fighters that fight behind the menu.
        void BuildMenuBackground()
        {
            // The backdrop objects are parented under menuVisual, and their holder is handed over
            // as visualObject at the end.
            GameObject visual = Node("Background", menuVisual.transform);
            Solid(visual.transform, "Floor", new Vector3(0, -0.5f, 0), new Vector3(4, 1, 24));
            Prefabs.KillZones(visual.transform);
            CharacterInformation[] fighters = new CharacterInformation[2];
            for (int i = 0; i < 2; i++)
            {
                // Each demo fighter is a copy of the same Fighter prefab that Game is given as
                // playerPrefab. It is flagged as a demo and linked to menuVisual.
                CharacterInformation fighter = Object.Instantiate(prefabs.Fighter.gameObject, visual.transform).GetComponent<CharacterInformation>();
                fighter.name = "DemoFighter" + (i + 1);
                // With i=0, DemoFighter1 stands at z=3 on layer 9; with i=1, DemoFighter2 stands
                // at z=-3 on layer 10. Because the layers differ, the two can still hit each
                // other.
                fighter.transform.localPosition = new Vector3(0, 0.3f, i == 0 ? 3 : -3);
                fighter.isDemo = true;
                fighter.menuVisual = menuVisual;
                SetLayer(fighter.gameObject, 9 + i);
                fighters[i] = fighter;
            }
            menuVisual.visualObject = visual;
            menuVisual.fighters = fighters;
        }

        /// <summary>
        /// Builds the coin counter shown in the top right and the coin pack data. The pack panel
        /// itself is built later, inside the shop.
        /// </summary>
        void BuildCoins()
        {
            GameObject holder = Node("Coins", ui);
            shopCoin = holder.AddComponent<ShopCoinUI>();
            GameObject topRight = Node("CoinTopRight", holder.transform, new Vector3(400, 300, 0));
            shopCoin.coinTopRight = topRight;
            shopCoin.lbCoin = Label(topRight.transform, "Coin", "0");
            // Game keeps this tween, which Slide sets up with an offset of 200 units upward.
            game.coinTween = Slide(topRight, new Vector3(0, 200, 0));
            // Three packs, matching the three ShopCoinPrefab slots that BuildShop creates.
            shopCoin.data = new[]
            {
                new InappCoinData { coin = 1000, price = 0.99f, sku = "coinpack1" },
                new InappCoinData { coin = 5000, price = 3.99f, sku = "coinpack2" },
                new InappCoinData { coin = 12000, price = 7.99f, sku = "coinpack3" },
            };
        }

        /// <summary>
        /// Builds the main menu: four mode buttons slide in from 600 units to the left, Settings
        /// and Exit slide up from below in the bottom corners, and there is an exit confirmation.
        /// </summary>
        void BuildMenu()
        {
            GameObject holder = Node("Menu", ui);
            menu = holder.AddComponent<MenuUI>();
            menu.game = game;
            menu.shopCoin = shopCoin;
            GameObject panel = Node("Panel", holder.transform);
            menu.ShowPanel = panel;
            Vector3 fromLeft = new Vector3(-600, 0, 0);
            // The main buttons are spaced 80 apart at y 120, 40, -40 and -120. Each button names a
            // target and a method; Adventure targets adventure and Daily missions targets
            // missions, so those screens must already exist.
            game.buttonAdventure = Slide(Button(panel.transform, "ButtonAdventure", "Adventure", 0, 120, adventure, "ShowAdventurePanel").gameObject, fromLeft);
            game.buttonEndless = Slide(Button(panel.transform, "ButtonEndless", "Endless", 0, 40, menu, "LoadEndless").gameObject, fromLeft);
            game.buttonShop = Slide(Button(panel.transform, "ButtonShop", "Shop", 0, -40, menu, "OpenShop").gameObject, fromLeft);
            game.buttonDailyMisson = Slide(Button(panel.transform, "ButtonMissions", "Daily missions", 0, -120, missions, "ShowPanel").gameObject, fromLeft);
            // The Settings button passes three method names on options, and Game keeps its slide
            // tween as settingButton.
            game.settingButton = Slide(Button(panel.transform, "ButtonSettings", "Settings", -400, -300, options, "ClickShow", "checkShowSound", "checkShowMusic").gameObject, new Vector3(0, -200, 0));
            game.exitTween = Slide(Button(panel.transform, "ButtonExit", "Exit", 400, -300, menu, "ShowConfirmExit").gameObject, new Vector3(0, -200, 0));
            // The confirmation uses Hidden, and its window is popped by menu.exitTweener. Yes
            // calls menu.Exit and No calls HideConfirmExit.
            GameObject confirm = Hidden("ConfirmExit", panel.transform);
            menu.confirmExit = confirm;
            GameObject window = Node("Window", confirm.transform);
            menu.exitTweener = Pop(window);
            Label(window.transform, "Question", "Exit the game?");
            Button(window.transform, "ButtonYes", "Yes", -80, -60, menu, "Exit");
            Button(window.transform, "ButtonNo", "No", 80, -60, menu, "HideConfirmExit");
        }

        /// <summary>
        /// Builds three adventure columns at x -300, 0 and 300. Each column holds name, star and
        /// requirement labels plus four level rows at y 60, 0, -60 and -120.
        /// </summary>
        void BuildAdventure()
        {
            GameObject holder = Node("Adventure", ui);
            adventure = holder.AddComponent<AdventureUI>();
            GameObject panel = Hidden("Panel", holder.transform);
            adventure.ShowPanel = panel;
            Button(panel.transform, "ButtonBack", "Back", -400, 300, adventure, "HideAdventurePanel");
            AdventureItem[] items = new AdventureItem[3];
            for (int a = 0; a < 3; a++)
            {
                GameObject itemObject = Node("Adventure" + (a + 1), panel.transform, new Vector3(-300 + a * 300, 0, 0));
                AdventureItem item = itemObject.AddComponent<AdventureItem>();
                // id is the column index, the same index as the adventure's position in
                // Storage.adventures. Each level also records both adventureID and levelID.
                item.id = a;
                item.lbName = Label(itemObject.transform, "Name", "", 0, 150);
                item.lbStarCount = Label(itemObject.transform, "Stars", "", 0, 120);
                item.lbRequire = Label(itemObject.transform, "Require", "", 0, -150);
                item.items = new LevelItem[4];
                for (int l = 0; l < 4; l++)
                {
                    GameObject levelObject = Node("Level" + (a + 1) + "-" + (l + 1), itemObject.transform, new Vector3(0, 60 - l * 60, 0));
                    LevelItem level = levelObject.AddComponent<LevelItem>();
                    level.adventureID = a;
                    level.levelID = l;
                    // Each level gets its own BoxCollider, 100 by 50. That is less than the
                    // 60-unit row spacing, so the boxes of neighbouring levels do not overlap.
                    level.boxClick = levelObject.AddComponent<BoxCollider>();
                    OnClick(level, level, "ClickItem");
                    level.boxClick.size = new Vector3(100, 50, 1);
                    // The locker label and the opener group are both children of the level. The
                    // three star labels sit under the opener at x -20, 0 and 20.
                    level.locker = Label(levelObject.transform, "Locked", "locked").gameObject;
                    GameObject opener = Node("Open", levelObject.transform);
                    level.opener = opener;
                    level.lbName = Label(opener.transform, "Number", "");
                    level.star1 = Label(opener.transform, "Star1", "*", -20, -20).gameObject;
                    level.star2 = Label(opener.transform, "Star2", "*", 0, -20).gameObject;
                    level.star3 = Label(opener.transform, "Star3", "*", 20, -20).gameObject;
                    item.items[l] = level;
                }
                items[a] = item;
            }
            adventure.items = items;
        }

        /// <summary>
        /// Builds the in-game screen: map and wave names, the pre-game panels, then the play, pause
        /// and post-game parts.
        /// </summary>
        void BuildIngame()
        {
            GameObject holder = Node("Ingame", ui);
            ingame = holder.AddComponent<IngameUI>();
            ingame.game = game;
            GameObject panel = Hidden("Panel", holder.transform);
            ingame.ShowPanel = panel;

            ingame.lbMapName = Label(panel.transform, "MapName", "", 0, 300);
            ingame.lbWaveName = Label(panel.transform, "WaveName", "", 0, 260);

            // Before the fight: how to play, then the weapon to start with.
            GameObject pregame = Node("PreGame", panel.transform);
            ingame.panelPregame = pregame;
            GameObject howTo = Node("HowToPlay", pregame.transform);
            ingame.panelHowToPlay = howTo;
            ingame.howtoplayTweener = Pop(howTo);
            GameObject guide = Node("Guide", howTo.transform);
            UICenterOnChild center = guide.AddComponent<UICenterOnChild>();
            // The pages are laid out 600 apart along x (0, 600, 1200) under the UICenterOnChild
            // guide.
            string[] pages =
            {
                "Move with the joystick; push it up to jump, down to sit.",
                "Hold attack to punch, or to shoot once you hold a weapon.",
                "Weapons drop from the sky: touch one to pick it up. Last one standing wins.",
            };
            Transform[] guideObjects = new Transform[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                guideObjects[i] = Label(guide.transform, "Page" + (i + 1), pages[i], i * 600, 0).transform;
            }
            ingame.center = center;
            ingame.guideObjects = guideObjects;
            // centeredObject is set by field name to the first page, so the guide starts centred
            // on page 1.
            Fields.Set(center, "centeredObject", guideObjects[0].gameObject);
            Button(howTo.transform, "ButtonPrevGuide", "<", -300, 0, ingame, "PrevGuide");
            Button(howTo.transform, "ButtonNextGuide", ">", 300, 0, ingame, "NextGuide");
            Button(howTo.transform, "ButtonContinue", "Continue", 0, -250, ingame, "ShowSelectWeapon");

            // The weapon picker shows one weapon per row in cells 300 by 60. Rows are built from
            // selectWeaponPrefab.
            GameObject select = Hidden("SelectWeapon", pregame.transform);
            ingame.panelSelectWeapon = select;
            ingame.selectWeaponTweener = Pop(select);
            Label(select.transform, "Title", "Choose your weapon", 0, 200);
            GameObject scroll = Node("ScrollView", select.transform);
            ingame.scrView = scroll.AddComponent<UIScrollView>();
            UIGrid grid = Node("Grid", scroll.transform).AddComponent<UIGrid>();
            grid.cellWidth = 300;
            grid.cellHeight = 60;
            grid.maxPerLine = 1;
            ingame.grid = grid;
            ingame.selectWeaponPrefab = prefabs.SelectWeapon;
            Button(select.transform, "ButtonStart", "Start", 0, -250, ingame, "StartPlayGame");

            // BuildInPlay runs first and sets inPlay and controller, which BuildBackpack and the
            // constructor's wiring of Game depend on.
            BuildInPlay(panel.transform);
            BuildPause(panel.transform);
            BuildPostGame(panel.transform);
        }

        /// <summary>
        /// Builds the live HUD: health bars, timer, pause button, movement and attack controls, and
        /// power-up buttons.
        /// </summary>
        void BuildInPlay(Transform panel)
        {
            inPlay = Node("InPlay", panel);
            ingame.panelInplay = inPlay;
            Transform bars = Node("HealthBars", inPlay.transform, new Vector3(0, 300, 0)).transform;
            // Four slots at x -450, -150, 150 and 450, with each name label 30 units above its
            // bar.
            ingame.sprHealthBar = new UISprite[4];
            ingame.lbName = new UILabel[4];
            for (int i = 0; i < 4; i++)
            {
                ingame.sprHealthBar[i] = Sprite(bars, "HealthBar" + (i + 1), -450 + i * 300, 0);
                ingame.lbName[i] = Label(bars, "Name" + (i + 1), "", -450 + i * 300, 30);
            }


            UILabel time = Label(inPlay.transform, "Time", "", 0, 100);
            // The scale tween runs from double size to normal in 0.3 seconds. It is added disabled
            // so that it does not play when the scene activates. Fade is given 1 to 0 over 0.5
            // seconds.
            TweenScale timeScale = time.gameObject.AddComponent<TweenScale>();
            timeScale.from = Vector3.one * 2;
            timeScale.to = Vector3.one;
            timeScale.duration = 0.3f;
            timeScale.enabled = false;
            Fade(time.gameObject, 1, 0, 0.5f);
            ingame.lbTime = time;

            Button(inPlay.transform, "ButtonPause", "Pause", 450, 300, game, "PauseGame");

            // The player's controls; Game.PauseGame hides this whole object.
            GameObject controls = Node("Controller", inPlay.transform);
            controller = controls.AddComponent<Controller>();
            GameObject joystick = Node("Joystick", controls.transform, new Vector3(-400, -250, 0));
            joystick.AddComponent<UISprite>();
            controller.moveJoystick = joystick.AddComponent<GameJoystick>();
            game.joystickObject = joystick;
            // A click calls SimpleCallAttack, and press and release go to the hold handlers, so
            // both a tap and a held press reach the controller.
            UISprite attack = OnClick(Sprite(controls.transform, "ButtonAttack", 400, -250), controller, "SimpleCallAttack");
            UIEventTrigger hold = attack.gameObject.AddComponent<UIEventTrigger>();
            hold.onPress.Add(new EventDelegate(controller, "OnHoldButtonAttack"));
            hold.onRelease.Add(new EventDelegate(controller, "OnReleaseButtonAttack"));
            // Both the Punch and the Shoot label are created under the attack button, and the
            // controller gets a reference to each.
            controller.punchIcon = Label(attack.transform, "Punch", "Punch").gameObject;
            controller.shootIcon = Label(attack.transform, "Shoot", "Shoot").gameObject;
            Button(controls.transform, "ButtonJump", "Jump", 250, -250, controller, "Jump");

            // A single column at x=450 with rows 80 tall.
            GameObject powerUps = Node("PowerUps", inPlay.transform, new Vector3(450, 0, 0));
            ingame.gridPowerUps = powerUps.AddComponent<UIGrid>();
            ingame.gridPowerUps.cellHeight = 80;
            ingame.gridPowerUps.maxPerLine = 1;
            // The two arrays share an index: i=0 gives Heal and UseHealthPowerUp, i=1 Immortal and
            // UseImmoPowerUp, i=2 Freeze and UseFreezePowerUp. This matches the PowerUp ids in
            // FillStorage.
            string[] names = { "Heal", "Immortal", "Freeze" };
            string[] uses = { "UseHealthPowerUp", "UseImmoPowerUp", "UseFreezePowerUp" };
            ingame.lbPowerUpCount = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                // Every slot is created at 0,0, and the position is left to the grid.
                UISprite slot = Button(powerUps.transform, "PowerUp" + names[i], names[i], 0, 0, controller, uses[i]);
                ingame.lbPowerUpCount[i] = Label(slot.transform, "Count", "", 30, -20);
            }
        }

        /// <summary>
        /// Builds the pause window, which Game pops through pauseTweener. It has sound and music
        /// rows and resume, replay and menu buttons.
        /// </summary>
        void BuildPause(Transform panel)
        {
            GameObject pause = Hidden("Pause", panel);
            ingame.pausePanel = pause;
            GameObject window = Node("Window", pause.transform);
            game.pauseTweener = Pop(window);
            Label(window.transform, "Title", "Paused", 0, 150);
            (ingame.sprSound, ingame.lbSound) = PauseRow(window.transform, "Sound", 60);
            (ingame.sprMusic, ingame.lbMusic) = PauseRow(window.transform, "Music", 0);
            // Resume goes to Game, while Replay and Menu go to IngameUI.
            Button(window.transform, "ButtonResume", "Resume", 0, -80, game, "ResumeGame");
            Button(window.transform, "ButtonReplay", "Replay", -150, -150, ingame, "Replay");
            Button(window.transform, "ButtonMenu", "Menu", 150, -150, ingame, "ToMenu");
        }

        // IngameUI.ShowPausePanel finds the row's "name" label two levels above the state label.
        static (UISprite, UILabel) PauseRow(Transform parent, string name, float y)
        {
            // The row holds the "name" label at x=-100 and the button at x=100. The state label is
            // a child of the button, which gives the depth the lookup above relies on.
            GameObject row = Node(name, parent, new Vector3(0, y, 0));
            Label(row.transform, "name", name, -100, 0);
            UISprite button = Sprite(row.transform, "Button", 100, 0);
            // Returns the button sprite and its state label. BuildPause unpacks them into the
            // matching IngameUI fields.
            return (button, Label(button.transform, "State", ""));
        }

        /// <summary>
        /// Builds two result panels, one for adventure and one for endless, under one PostGame
        /// object, plus a rate button shared by both.
        /// </summary>
        void BuildPostGame(Transform panel)
        {
            GameObject post = Node("PostGame", panel);
            ingame.panelPostGame = post;
            Button(post.transform, "ButtonRate", "Rate us", 400, -300, ingame, "RateNow");

            GameObject adv = Node("Adventure", post.transform);
            ingame.panelAdventure = adv;
            ingame.lbWinOrLoose = Label(adv.transform, "Result", "", 0, 200);
            ingame.lbKillA = Label(adv.transform, "Kills", "", 0, 120);
            ingame.lbTimeA = Label(adv.transform, "Time", "", 0, 80);
            ingame.lbCoinA = Label(adv.transform, "Coins", "", 0, 40);
            // Each panel has its own x2 coin button, with the amount label as a child of the
            // button.
            GameObject x2A = Button(adv.transform, "ButtonX2", "Watch a video: x2 coins", 0, -40, ingame, "x2Coin").gameObject;
            ingame.x2CoinButtonA = x2A;
            ingame.lbx2CoinA = Label(x2A.transform, "Amount", "", 0, -20);
            ingame.buttonNextLevelA = Button(adv.transform, "ButtonNextLevel", "Next level", 0, -120, ingame, "NextLevel").gameObject;
            Button(adv.transform, "ButtonReplay", "Replay", -150, -200, ingame, "Replay");
            Button(adv.transform, "ButtonMenu", "Menu", 150, -200, ingame, "ToMenu");

            GameObject endless = Node("Endless", post.transform);
            ingame.panelEndless = endless;
            Label(endless.transform, "Title", "Game over", 0, 200);
            ingame.lbKill = Label(endless.transform, "Kills", "", 0, 140);
            ingame.lbHeadShot = Label(endless.transform, "Headshots", "", 0, 100);
            ingame.lbWaves = Label(endless.transform, "Waves", "", 0, 60);
            ingame.lbTotalScore = Label(endless.transform, "Score", "", 0, 20);
            ingame.lbCoin = Label(endless.transform, "Coins", "", 0, -20);
            GameObject x2 = Button(endless.transform, "ButtonX2", "Watch a video: x2 coins", 0, -80, ingame, "x2Coin").gameObject;
            ingame.x2CoinButton = x2;
            ingame.lbx2Coin = Label(x2.transform, "Amount", "", 0, -20);
            Button(endless.transform, "ButtonReplay", "Replay", -150, -200, ingame, "Replay");
            Button(endless.transform, "ButtonMenu", "Menu", 150, -200, ingame, "ToMenu");

            // The order is fixed: tweenItems[0] pops the adventure panel and tweenItems[1] pops
            // the endless panel.
            ingame.tweenItems = new UITweener[] { Pop(adv), Pop(endless) };
        }

        /// <summary>
        /// Builds the in-play backpack: a toggle button plus a column of one item per weapon, with
        /// its tween, grid and guide.
        /// </summary>
        void BuildBackpack()
        {
            GameObject holder = Node("Backpack", ui);
            backpack = holder.AddComponent<BackpackUI>();
            backpack.game = game;
            // The group hangs under inPlay, which is why BuildIngame has to run first.
            GameObject group = Node("BackpackGroup", inPlay.transform, new Vector3(-450, 0, 0));
            backpack.backPackGroup = group;
            Button(group.transform, "ButtonBackpack", "Backpack", 0, 0, backpack, "ClickBackPack");
            GameObject items = Node("Items", group.transform, new Vector3(0, 80, 0));
            items.AddComponent<UISprite>();
            // Fades the item column between 0 and 1.
            backpack.backpackTweener = Fade(items, 0, 1);
            backpack.backpackGrid = items.AddComponent<UIGrid>();
            backpack.backpackGrid.cellHeight = 60;
            backpack.backpackGrid.maxPerLine = 1;
            // The array is sized to the weapon count. Slot i shows weapon i's name, but item.id
            // takes the weapon's own id, which need not equal i.
            backpack.listItems = new BackPackItemPrefab[prefabs.Weapons.Count];
            for (int i = 0; i < prefabs.Weapons.Count; i++)
            {
                BackPackItemPrefab item = Button(items.transform, "BackpackItem" + i, prefabs.Weapons[i].itemName).gameObject.AddComponent<BackPackItemPrefab>();
                item.id = prefabs.Weapons[i].id;
                item.backpack = backpack;
                OnClick(item, item, "ClickThisItem");
                backpack.listItems[i] = item;
            }
            backpack.lbGuide = Label(group.transform, "Guide", "Tap a weapon to hold it", 0, -40);
            // The guide label starts hidden.
            backpack.lbGuide.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds the shop: tabs, a product grid, a details pane with weapon, power-up and bundle
        /// groups, buy and use buttons, and the coin packs.
        /// </summary>
        void BuildShop()
        {
            GameObject holder = Node("Shop", ui);
            shop = holder.AddComponent<ShopItemUI>();
            GameObject panel = Hidden("Panel", holder.transform);
            shop.ShowPanel = panel;
            Button(panel.transform, "ButtonBack", "Back", -450, 300, shop, "HideShop");
            Button(panel.transform, "ButtonVideo", "Watch a video: +250 coins", 0, 300, shop, "WatchVideoGet250Coins");

            GameObject tabs = Node("Tabs", panel.transform, new Vector3(-300, 220, 0));
            // The three tabs sit at x -200, 0 and 200 inside the Tabs holder at (-300, 220).
            shop.sprButtonPlayer = Button(tabs.transform, "TabPlayer", "Player", -200, 0, shop, "ShowPlayerData");
            shop.sprButtonWeapons = Button(tabs.transform, "TabWeapons", "Weapons", 0, 0, shop, "ShowWeapons");
            shop.sprButtonPowerUps = Button(tabs.transform, "TabPowerUps", "Power-ups", 200, 0, shop, "ShowPowerUps");

            GameObject list = Node("List", panel.transform, new Vector3(-300, 0, 0));
            GameObject scroll = Node("ScrollView", list.transform);
            shop.scrollView = scroll.AddComponent<UIScrollView>();
            // Three products per row in cells 120 by 120, built from shopItemPrefab.
            shop.grid = Node("Grid", scroll.transform).AddComponent<UIGrid>();
            shop.grid.cellWidth = 120;
            shop.grid.cellHeight = 120;
            shop.grid.maxPerLine = 3;
            shop.shopItemPrefab = prefabs.ShopItem;

            GameObject details = Node("Details", panel.transform, new Vector3(250, 0, 0));
            shop.spriteIcon = Sprite(details.transform, "Icon", 0, 150);
            shop.lbName = Label(details.transform, "Name", "", 0, 200);
            shop.lbHowToUse = Label(details.transform, "HowToUse", "", 0, 100);

            GameObject weapon = Node("Weapon", details.transform);
            shop.groupWeapon = weapon;
            shop.sprDamage = Sprite(weapon.transform, "Damage", 0, 60);
            shop.sprROF = Sprite(weapon.transform, "RateOfFire", 0, 30);
            shop.sprRecoil = Sprite(weapon.transform, "Recoil", 0, 0);
            shop.lbAmmoCount = Label(weapon.transform, "Ammo", "", 0, -30);
            shop.lbLevel = Label(weapon.transform, "Level", "", 0, -60);
            shop.lbUpgradeDesc = Label(weapon.transform, "UpgradeDesc", "", 0, -90);
            GameObject upgrade = Node("Upgrade", weapon.transform, new Vector3(0, -130, 0));
            shop.groupUpgrade = upgrade;
            UISprite upgradeButton = OnClick(Sprite(upgrade.transform, "ButtonUpgrade"), shop, "UpgradeWeapon");
            shop.buttonUpgrade = upgradeButton.gameObject;
            shop.lbAddUpgrade = Label(upgradeButton.transform, "Label", "", 0, 10);
            shop.lbUpgradePrice = Label(upgradeButton.transform, "Price", "", 0, -15);

            GameObject powerUp = Node("PowerUp", details.transform);
            shop.groupPowerUp = powerUp;
            shop.lbAmount = Label(powerUp.transform, "Amount", "", 0, 30);
            shop.lbDesc = Label(powerUp.transform, "Desc", "", 0, 0);

            GameObject special = Hidden("SpecialBundle", details.transform);
            shop.groupSpecialBundle = special;
            shop.lbLongDesc = Label(special.transform, "LongDesc");

            // The Buy group and the hidden Use group share the same spot at y=-200 inside Details.
            GameObject buy = Node("Buy", details.transform, new Vector3(0, -200, 0));
            shop.groupBuy = buy;
            shop.gridBuy = buy.AddComponent<UIGrid>();
            shop.gridBuy.cellWidth = 160;
            UISprite coinButton = OnClick(Sprite(buy.transform, "ButtonCoin"), shop, "BuyWithCoin");
            shop.buttonCoin = coinButton.gameObject;
            shop.lbCoin = Label(coinButton.transform, "Price");
            UISprite inappButton = OnClick(Sprite(buy.transform, "ButtonInapp"), shop, "BuyWithInapp");
            shop.buttonInapp = inappButton.gameObject;
            shop.lbInapp = Label(inappButton.transform, "Price");

            GameObject use = Hidden("Use", details.transform, new Vector3(0, -200, 0));
            shop.groupUse = use;
            shop.buttonUse = Button(use.transform, "ButtonUse", "Equip / unequip", 0, 0, shop, "EquipWeapon").gameObject;

            // The order is fixed: tweeners[0] pops the details pane and tweeners[1] slides the
            // list from 400 units to the left.
            shop.tweeners = new UITweener[] { Pop(details), Slide(list, new Vector3(-400, 0, 0)) };

            // The coin packs of ShopCoinUI sit in the shop.
            GameObject packs = Node("CoinPacks", panel.transform, new Vector3(0, -300, 0));
            // The coin pack panel belongs to shopCoin but lives inside the shop, so BuildCoins
            // must already have set shopCoin.
            shopCoin.ShowPanel = packs;
            shopCoin.tweener = Pop(packs);
            shopCoin.prefabs = new ShopCoinPrefab[3];
            for (int i = 0; i < 3; i++)
            {
                // The three packs sit at x -200, 0 and 200, one for each InappCoinData entry set
                // in BuildCoins.
                GameObject pack = Node("CoinPack" + (i + 1), packs.transform, new Vector3(-200 + i * 200, 0, 0));
                pack.AddComponent<UISprite>();
                ShopCoinPrefab item = pack.AddComponent<ShopCoinPrefab>();
                item.lbAmount = Label(pack.transform, "Amount", "", 0, 10);
                item.lbPrice = Label(pack.transform, "Price", "", 0, -15);
                OnClick(item, item, "ClickItem");
                shopCoin.prefabs[i] = item;
            }
        }

        /// <summary>
        /// Builds the settings window: sound and music toggles with state labels, language
        /// stepping, restore purchases and close.
        /// </summary>
        void BuildOptions()
        {
            GameObject holder = Node("Options", ui);
            options = holder.AddComponent<OptionsUI>();
            GameObject panel = Hidden("Panel", holder.transform);
            options.ShowPanel = panel;
            GameObject window = Node("Window", panel.transform);
            options.tweener = Pop(window);
            Label(window.transform, "Title", "Settings", 0, 200);
            options.sprSound = Button(window.transform, "ButtonSound", "Sound", 0, 100, options, "SoundButton");
            options.lbSound = Label(options.sprSound.transform, "State", "", 100, 0);
            options.sprMusic = Button(window.transform, "ButtonMusic", "Music", 0, 40, options, "MusicButton");
            options.lbMusic = Label(options.sprMusic.transform, "State", "", 100, 0);
            Button(window.transform, "ButtonPrevLanguage", "<", -150, -20, options, "PrevLanguageButton");
            options.lbLanguage = Label(window.transform, "Language", "", 0, -20);
            Button(window.transform, "ButtonNextLanguage", ">", 150, -20, options, "NextLanguageButton");
            Button(window.transform, "ButtonRestore", "Restore purchases", 0, -100, options, "RestorePurchaseButton");
            Button(window.transform, "ButtonClose", "Close", 0, -180, options, "ClickHide");
            // Two display names, in the same order as language.packNames.
            options.allLanguages = new[] { "English", "中文" };
        }

        /// <summary>
        /// Builds the daily missions window with three mission rows and a close button.
        /// </summary>
        void BuildMissions()
        {
            GameObject holder = Node("DailyMissions", ui);
            missions = holder.AddComponent<DailyMissionUI>();
            missions.controller = dailyMission;
            // The next line assigns ShowPanel through the GameUI type, so it reaches the member
            // GameUI declares even if DailyMissionUI declares its own ShowPanel.
            GameObject panel = Hidden("Panel", holder.transform);
            ((GameUI)missions).ShowPanel = panel;
            GameObject window = Node("Window", panel.transform);
            missions.tweener = Pop(window);
            Label(window.transform, "Title", "Daily missions", 0, 200);
            missions.items = new DailyMissionPrefab[3];
            for (int i = 0; i < 3; i++)
            {
                // The rows sit at y 100, 0 and -100.
                GameObject entry = Node("Mission" + (i + 1), window.transform, new Vector3(0, 100 - i * 100, 0));
                DailyMissionPrefab item = entry.AddComponent<DailyMissionPrefab>();
                item.sprMission = Sprite(entry.transform, "Icon", -300, 0);
                item.missionDesc = Label(entry.transform, "Desc", "", -100, 0);
                item.missionReward = Label(entry.transform, "Reward", "", 100, 0);
                item.sprButton = OnClick(Sprite(entry.transform, "ButtonPrize" + (i + 1), 250, 0), item, "CollectPrize");
                // The prize button gets its own BoxCollider, 120 by 50.
                item.sprButton.gameObject.AddComponent<BoxCollider>().size = new Vector3(120, 50, 1);
                item.missionProgress = Label(item.sprButton.transform, "Progress");
                missions.items[i] = item;
            }
            Button(window.transform, "ButtonClose", "Close", 0, -220, missions, "Hide");
        }

        /// <summary>
        /// Builds the daily reward window with one entry for each of seven days. Its component is
        /// kept only in the scene, not in a field.
        /// </summary>
        void BuildDailyReward()
        {
            GameObject holder = Node("DailyReward", ui);
            DailyRewardUI reward = holder.AddComponent<DailyRewardUI>();
            GameObject panel = Hidden("Panel", holder.transform);
            reward.ShowPanel = panel;
            GameObject window = Node("Window", panel.transform);
            reward.tweener = Pop(window);
            Label(window.transform, "Title", "Daily reward", 0, 200);
            // Seven amounts for seven entries. Day i sits at x = -450 + 150i, so Day1 is at -450
            // and Day7 at 450.
            reward.rewards = new[] { 50, 100, 150, 200, 300, 400, 1000 };
            reward.rewardItems = new DailyRewardPrefab[7];
            for (int i = 0; i < 7; i++)
            {
                GameObject day = Node("Day" + (i + 1), window.transform, new Vector3(-450 + i * 150, 0, 0));
                DailyRewardPrefab item = day.AddComponent<DailyRewardPrefab>();
                item.spriteBG = day.AddComponent<UISprite>();
                item.lbDay = Label(day.transform, "Day", "", 0, 30);
                item.lbAmount = Label(day.transform, "Amount", "", 0, -30);
                reward.rewardItems[i] = item;
            }
            Button(window.transform, "ButtonCollect", "Collect", 0, -200, reward, "Collect");
        }

        /// <summary>
        /// Builds the continue prompt and returns its component, which the constructor passes to
        /// Game as watchToContinue.
        /// </summary>
        WatchVideoContinue BuildContinue()
        {
            GameObject holder = Node("Continue", ui);
            WatchVideoContinue watch = holder.AddComponent<WatchVideoContinue>();
            GameObject panel = Hidden("Panel", holder.transform);
            watch.panel = panel;
            Label(panel.transform, "Question", "Continue? Watch a video to get back in the fight.", 0, 100);
            Button(panel.transform, "ButtonWatch", "Watch", -100, -50, watch, "ClickWatch");
            Button(panel.transform, "ButtonCancel", "No, thanks", 100, -50, watch, "ClickCancel");
            return watch;
        }
    }
}
