/*
 * Runs the whole match flow on top of one scene-wide instance: the menu, starting a match, the
 * countdown, weapon and box drops, death handling, and the move to the next wave or level.
 * LoadGameplay stores the mode and level and calls StartNewGame, which spawns four characters and
 * a map. TouchToStartGame then runs coroCount, whose AfterCount unfreezes everyone and opens
 * weapon drops. Each death goes through OnStickmanDie, which either ends the match through
 * ShowCallRespawn or EndGame, or in endless mode runs coroNextWave to rebuild the session and
 * count down again. Adventure progress lives in PersistenData stars, where any value above -1
 * means unlocked and unlocking writes 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

public class Game : MonoBehaviour
{
    public enum GameplayMode
    {
        ADVENTURE,
        ENDLESS
    }


    /// <summary>
    /// Assigned in Awake, so it stays null until this component has woken.
    /// </summary>
    public static Game instance;

    [Header("Prefabs")]
    public CharacterInformation playerPrefab;
    public Map[] mapPrefabs;
    /// <summary>
    /// SpawnWeapon matches entries by their id field rather than by list position, but random drops
    /// pass a number from 0 to Count-1 as the id. So only entries whose id is in that range can
    /// drop at random, and a number with no matching id spawns nothing.
    /// </summary>
    public List<Weapon> weaponPool;
    [Header("References")]
    [SerializeField]
    private GameSession gameSession;

    /// <summary>
    /// Always sized 4 in Awake. Index 0 is the human-controlled character and 1 to 3 are AI; many
    /// methods address these four slots directly.
    /// </summary>
    public CharacterInformation[] players;
    private Map playingMap;
    public Controller playerController;  // Only for player stickman (ofc)
    public bool AllowComputer;
    /// <summary>
    /// Counts the characters still alive; after an AI death a result of 1 or less means at most one
    /// fighter remains.
    /// </summary>
    private int AlivePlayers
    {
        get
        {
            int total = 0;
            foreach (CharacterInformation player in players)
            {
                if (player.isAlive)
                {
                    total++;
                }
            }
            return total;
        }
    }

    /// <summary>
    /// Handles are kept so a later start can stop the earlier run of the same coroutine before
    /// starting another.
    /// </summary>
    private Coroutine countCoro;
    private Coroutine endgameCoro;
    private Coroutine nextGameCoro;
    private Coroutine worldFreezeCoro;
    private Coroutine spawnWeaponCoro;
    private Coroutine SpawnExplodingBoxCoro;
    public MenuUI menuUI;
    public IngameUI ingameUI;
    public BackpackUI backpackUI;
    /// <summary>
    /// Every weapon made by SpawnWeapon is recorded here, so ClearOlds and coroNextWave can destroy
    /// them all.
    /// </summary>
    private List<Weapon> weaponCreated;
    /// <summary>
    /// Holds the last batch from the drop points only; at the next drop, the ones nobody picked up
    /// are destroyed.
    /// </summary>
    private List<Weapon> previousSpawn;
    public Transform[] weaponSpawns;
    public Color[] playerColors;
    public Sprite[] bgSprites;
    public UI2DSprite mapBackground;
    public ShopCoinUI shopcoin;
    public bool inGameplay;
    public MenuVisualEffectController visualEffect;
    public DailyMissionController dailyMission;
    public GameLanguguage language;
    public GameObject explodingBox;
    /// <summary>
    /// Exploding boxes spawned this match, destroyed on a new wave or by ClearOlds.
    /// </summary>
    private List<GameObject> createdBox;
    public ShowDamage damageDisplay;
    public WatchVideoContinue watchToContinue;

    public GameplayMode playingMode;
    /// <summary>
    /// Together with levelID, indexes Storage.instance.adventures and that adventure's
    /// connectedPrefabID array.
    /// </summary>
    private int adventureID;
    private int levelID;

    public bool isWinAdventureMode;
    public float timeStartAdventure;
    public float timeEndAdventure;
    public float timeStartEndless;
    public float timeEndEndless;

    // UI Component
    public AdventureUI adventureUI;
    public TweenPosition buttonAdventure;
    public TweenPosition buttonEndless;
    public TweenPosition buttonShop;
    public TweenPosition buttonDailyMisson;
    public TweenPosition settingButton;
    public TweenPosition coinTween;
    public TweenPosition exitTween;

    /// <summary>
    /// The lists must exist before Start, because LoadMenu calls ClearOlds, which iterates them. At
    /// that point players holds four nulls, which ClearOlds skips.
    /// </summary>
    private void Awake()
    {
        instance = this;
        gameSession = new GameSession();
        players = new CharacterInformation[4];
        weaponCreated = new List<Weapon>();
        previousSpawn = new List<Weapon>();
        createdBox = new List<GameObject>();
        shopcoin.ShowCoinTopRight(true);
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        LoadMenu(true);
    }

    /// <summary>
    /// With a match running, H deals 1000 damage to each of the three AI characters, credited to
    /// the player. O gives the player a random pool weapon at any time, with forcePick set.
    /// </summary>
    private void Update()
    {
        if (inGameplay && Input.GetKeyDown(KeyCode.H))
        {
            players[1].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info, false);
            players[2].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info, false);
            players[3].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info, false);
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            this.SpawnWeapon(UnityEngine.Random.Range(0, this.weaponPool.Count), playerController.info, Vector3.zero, true);
        }
    }

    /// <summary>
    /// Detaches the death handler that SpawnPlayers added to each character's health component.
    /// </summary>
    private void OnDestroy()
    {
        if(players == null)
        {
            return;
        }

        foreach (CharacterInformation info in players)
        {
            if (info != null)
            {
                info.GetComponent<CharacterHealth>().OnStickmanDie -= OnStickmanDie;
            }
        }
    }

    public int GetAdventureID()
    {
        return adventureID;
    }

    /// <summary>
    /// The ids are stored before StartNewGame, because it reads them to choose the map, the enemy
    /// health and the wave label.
    /// </summary>
    public void LoadGameplay(GameplayMode mode, int adventureID, int levelID)
    {
        adventureUI.Hide();
        this.adventureID = adventureID;
        this.levelID = levelID;

        playingMode = mode;
        visualEffect.Hide();
        menuUI.Hide();
        ingameUI.Show();

        StartNewGame();
    }

    /// <summary>
    /// StopAllCoroutines runs before ClearOlds so that no spawner adds objects while the lists are
    /// being emptied. On the first load the buttons wait 0.5 s; otherwise they appear at once.
    /// </summary>
    public void LoadMenu(bool start)
    {
        mapBackground.sprite2D = bgSprites[1];
        adventureUI.Hide();
        inGameplay = false;
        shopcoin.ShowCoinTopRight(true);
        StopAllCoroutines();
        ClearOlds();
        menuUI.Show();
        ingameUI.Hide();
        visualEffect.Show(start);
        // Calls CheckMissions by name after 0.1 s.
        dailyMission.Invoke("CheckMissions", 0.1f);
        if (start)
        {
            Invoke("ShowMenuButtons", 0.5f);
        }
        else
        {
            ShowMenuButtons();
        }
    }

    /// <summary>
    /// Each tween is reset first so it replays from its start position even if it already finished.
    /// </summary>
    public void ShowMenuButtons()
    {
        buttonAdventure.ResetToBeginning();
        buttonEndless.ResetToBeginning();
        buttonShop.ResetToBeginning();
        buttonDailyMisson.ResetToBeginning();
        settingButton.ResetToBeginning();
        coinTween.ResetToBeginning();
        exitTween.ResetToBeginning();
        buttonAdventure.PlayForward();
        buttonEndless.PlayForward();
        buttonShop.PlayForward();
        buttonDailyMisson.PlayForward();
        settingButton.PlayForward();
        coinTween.PlayForward();
        exitTween.PlayForward();
    }


    /// <summary>
    /// True if either a later adventure exists or the current adventure has a later level. For
    /// example, with 3 adventures, adventureID 2 and levelID 7 of 8 levels, both tests fail and it
    /// returns false.
    /// </summary>
    public bool CanHaveNextLevel()
    {
        bool hasNewLevel = (adventureID < Storage.instance.adventures.Count - 1);
        bool hasNextInThis = (levelID < Storage.instance.adventures[adventureID].connectedPrefabID.Length - 1);
        if(hasNewLevel || hasNextInThis)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Looks at the slot after the current one. Past the last level it moves to level 0 of the next
    /// adventure, or returns false if this is the last adventure. For example, levelID 7 of 8 in
    /// adventure 0 checks stars[0] of adventure 1. A star value above -1 counts as unlocked.
    /// </summary>
    public bool IsNextLevelUnlocked()
    {
        int t_levelID = levelID + 1;
        int t_adventureID = adventureID;
        if(t_levelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            if(t_adventureID >= Storage.instance.adventures.Count - 1)  // check if finished
            {
                return false;
            }
            else
            {
                t_levelID = 0;
                t_adventureID++;
                int[] stars = PersistenData.GetAdventureStars(t_adventureID);
                if (stars[t_levelID] > -1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        else 
        {
            int[] stars = PersistenData.GetAdventureStars(t_adventureID);
            if(stars[t_levelID] > -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Saves the result and then unlocks the next level. Inside one adventure the next level is
    /// always unlocked. The first level of the next adventure is unlocked only once the total stars
    /// reach that adventure's requiredStars.
    /// </summary>
    public void SetStarAndUnlockNext(int star)
    {
        // set the star
        PersistenData.SetLevelStar(adventureID, levelID, star);

        // Reports a running level number through an Android Java class. It assumes 8 levels per
        // adventure: adventureID 1 and levelID 2 give 1*8+2+1 = 11.
        new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("passLevel", new object[] { adventureID * 8 + levelID + 1 });
        // check if next level can be unlock
        int t_levelID = levelID + 1;
        int t_adventureID = adventureID;
        if(t_levelID < Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            // in the same adventure area
            PersistenData.SetLevelStar(t_adventureID, t_levelID, 0);
        }
        else
        {
            if(t_adventureID >= Storage.instance.adventures.Count - 1)
            {
                // finished
            }
            else
            {
                // check for adventure
                int totalStar = 0;
                // The total is read after this level's star was saved above, so the new result
                // counts toward the requirement.
                for (int i = 0; i < Storage.instance.adventures.Count; i++)  // count all star you got in all levels
                {
                    totalStar += PersistenData.GetAdventureStarCount(i);
                }

                t_levelID = 0;
                t_adventureID++;

                Debug.Log("all: " + totalStar);
                Debug.Log("req: " + Storage.instance.adventures[t_adventureID].requiredStars);
                
                if(totalStar >= Storage.instance.adventures[t_adventureID].requiredStars)
                {
                    Debug.Log("unlock!");
                    PersistenData.SetLevelStar(t_adventureID, t_levelID, 0); // unlock next! congrats!
                }
                else
                {
                    Debug.Log("notunlocknow!");
                }
            }
        }
    }

    /// <summary>
    /// Moves to the next level, or to level 0 of the next adventure when this one is exhausted. On
    /// the last level of the last adventure, levelID is left one past the last index.
    /// </summary>
    public void NextLevel()
    {
        // set to next level
        levelID++;
        if(levelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            if(adventureID >= Storage.instance.adventures.Count - 1)
            {
            }
            else
            {
                levelID = 0;
                adventureID++;
            }
        }
    }

    /// <summary>
    /// Counts down through the shared sinceSpawnBox field, which AfterCount sets to 5. The first
    /// box comes after that and then one every delayTime. The integer Random.Range gives z from -10
    /// to 9, at x 0 and height 6. The loop never ends by itself, so it must be stopped through
    /// SpawnExplodingBoxCoro.
    /// </summary>
    private IEnumerator coroSpawnExplodingBox(float delayTime)
    {
        while (true)
        {
            if(sinceSpawnBox <= 0)
            {
                sinceSpawnBox = delayTime;
                GameObject box = GameObject.Instantiate<GameObject>(this.explodingBox, new Vector3(0,6f,UnityEngine.Random.Range(-10, 10)), Quaternion.identity);
                this.createdBox.Add(box);
            }
            sinceSpawnBox -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Destroys the characters, weapons, boxes and map of the previous match. The players array
    /// keeps its references, and SpawnPlayers overwrites them later.
    /// </summary>
    private void ClearOlds()
    {
        // Clear the previous game
        foreach (CharacterInformation player in players)
        {
            if (player != null && player.gameObject != null)
            {
                Destroy(player.gameObject);
            }
        }
        foreach (Weapon weapon in weaponCreated)
        {
            if (weapon != null && weapon.gameObject != null)
            {
                Destroy(weapon.gameObject);
            }
        }

        weaponCreated.Clear();

        foreach (GameObject box in createdBox)
        {
            if(box != null)
            {
                Destroy(box);
            }
        }

        createdBox.Clear();
        if (playingMap != null && playingMap.gameObject != null)
        {
            Destroy(playingMap.gameObject);
        }
    }
    
    /// <summary>
    /// The order matters here. ClearOlds removes the old objects before SpawnPlayers creates new
    /// ones. ResetSessionData runs before the adventure level overrides currentMapID. CreateSession
    /// must build playingMap before the spawn positions below are read.
    /// </summary>
    public void StartNewGame()
    {
        inGameplay = true;
        isWinAdventureMode = false;

        // Collects the ids of the pool weapons that PersistenData says the player owns, for the
        // backpack.
        List<int> haveWeaponIDs = new List<int>();
        foreach (Weapon weapon in weaponPool)
        {
            if (PersistenData.checkHasItem(weapon.PrefKey))
            {
                haveWeaponIDs.Add(weapon.id);
            }
        }
        
        backpackUI.InitBackPack(haveWeaponIDs);

        playerController.gameObject.SetActive(true);
        shopcoin.ShowCoinTopRight(false);
        ClearOlds();
        // This also cancels a countdown or next-wave coroutine still running from the previous
        // match.
        StopAllCoroutines();
        ingameUI.ShowPreGame();
        SpawnPlayers();
        gameSession.ResetSessionData(mapPrefabs);
        if(playingMode == GameplayMode.ADVENTURE)
        {
            gameSession.currentMapID = Storage.instance.adventures[adventureID].connectedPrefabID[levelID];
        }

        CreateSession();

        players[0].tweener.transform.position = playingMap.spawnPosition[0].position;
        players[1].tweener.transform.position = playingMap.spawnPosition[1].position;
        players[2].tweener.transform.position = playingMap.spawnPosition[2].position;
        players[3].tweener.transform.position = playingMap.spawnPosition[3].position;
        ingameUI.ShowPowerUpCount();
        // The weapon loop starts now, but allowSpawn is false until AfterCount, so nothing drops
        // during the pre-game screen.
        spawnWeaponCoro = StartCoroutine(coroSpawnWeapon(reDropTime));
        allowSpawn = false;
        watchToContinue.HidePanel();
    }

    /// <summary>
    /// Read only when coroSpawnWeapon starts, so a change affects the next match, not the running
    /// loop.
    /// </summary>
    public float reDropTime = 18;
    private float sinceSpawnWeapon;
    private bool allowSpawn;
    private float sinceSpawnBox = 5f;

    /// <summary>
    /// When the timer runs out and drops are allowed, it removes the unowned weapons of the last
    /// batch and spawns one random weapon per spawn point. For example, 3 points and a delayTime of
    /// 18 give three weapons every 18 s of timer.
    /// </summary>
    private IEnumerator coroSpawnWeapon(float delayTime)
    {
        while (true)
        {
            if (sinceSpawnWeapon <= 0 && allowSpawn)
            {
                sinceSpawnWeapon = delayTime;
                foreach (Weapon weapon in this.previousSpawn)
                {
                    if (weapon != null && weapon.owner == null)
                    {
                        Destroy(weapon.gameObject);
                        this.weaponCreated.Remove(weapon);
                    }
                }
                previousSpawn.Clear();
                foreach (Transform spawn in this.weaponSpawns)
                {
                    Weapon weapon = SpawnWeapon(UnityEngine.Random.Range(0, this.weaponPool.Count), null, spawn.position, false);
                    this.weaponCreated.Add(weapon);
                    previousSpawn.Add(weapon);
                }
            }
            sinceSpawnWeapon -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Creates all four characters at the origin. It hooks each one's death event, links its health
    /// bar, names it from the language pack and colours it. AI slots get the "enemyhere" text plus
    /// i+1, so slot 2 is labelled with 3.
    /// </summary>
    private void SpawnPlayers()
    {
        // You always spawn first
        for (int i = 0; i < players.Length; i++)
        {
            players[i] = GameObject.Instantiate<CharacterInformation>(playerPrefab, Vector3.zero, Quaternion.identity);
            CharacterHealth health = players[i].GetComponent<CharacterHealth>();

            // Setup Events

            health.OnStickmanDie += OnStickmanDie;

            health.sprHealthBar = ingameUI.sprHealthBar[i];

            // Setup UI
            string stickmanName = string.Empty;
            // For player
            if (i == 0)
            {
                stickmanName = this.language.UsingPack["youhere"].Value;
            }
            else
            {
               
                stickmanName = language.UsingPack["enemyhere"].Value + " " + (i + 1);
            }
            
            players[i].name = stickmanName;


            ingameUI.lbName[i].text = stickmanName;
            players[i].SetColor(playerColors[i]);
            // The bar takes the player's colour with a fixed alpha of 0.627451, and the name label
            // uses the full colour.
            ingameUI.sprHealthBar[i].color = new Color(playerColors[i].r, playerColors[i].g, playerColors[i].b, 0.627451f);
            ingameUI.lbName[i].color = playerColors[i];
        }

        // Each character, with all its children, gets its own layer, 9 to 12 by slot.
        SetCharacterLayer(players[0].gameObject, 9);
        SetCharacterLayer(players[1].gameObject, 10);
        SetCharacterLayer(players[2].gameObject, 11);
        SetCharacterLayer(players[3].gameObject, 12);

        // Setup player controller
        this.playerController.SetControl(players[0], this);
        players[0].GetComponent<AIController>().enabled = false;
        players[1].GetComponent<AIController>().enabled = AllowComputer;
        players[1].GetComponent<AIController>().RegisterEnemies(players);
        players[2].GetComponent<AIController>().enabled = AllowComputer;
        players[2].GetComponent<AIController>().RegisterEnemies(players);
        players[3].GetComponent<AIController>().enabled = AllowComputer;
        players[3].GetComponent<AIController>().RegisterEnemies(players);
        // Set health
        players[0].GetComponent<CharacterHealth>().damageReduceMultiplier = 0.75f;

        if(playingMode == GameplayMode.ENDLESS)
        {
            // Player last stronger
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(240);
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(150);
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(150);
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(150);
        }
        else if(playingMode == GameplayMode.ADVENTURE)
        {
            // Player last stronger
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(175);
            // Enemy health grows by 7 per adventure: adventureID 4 gives 100 + 28 = 128.
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(100 + (adventureID * 7));
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(100 + (adventureID * 7));
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(100 + (adventureID * 7));
        }
    }

    /// <summary>
    /// Recurses through the whole child hierarchy so that every collider and renderer under the
    /// character shares its layer. The int layer numbers convert to LayerMask and back implicitly.
    /// </summary>
    public void SetCharacterLayer(GameObject targetObject, LayerMask layerMask)
    {
        targetObject.layer = layerMask;
        if (targetObject.transform.childCount > 0)
        {
            for (int i = 0; i < targetObject.transform.childCount; i++)
            {
                SetCharacterLayer(targetObject.transform.GetChild(i).gameObject, layerMask);
            }
        }
    }

    /// <summary>
    /// Uses the first pool entry with a matching id and spawns it turned 90° about y. With a
    /// holder, the weapon is handed to that character's CharacterFighting. Without one, a large
    /// impulse torque about x sets it spinning. Returns null and spawns nothing if no id matches.
    /// </summary>
    public Weapon SpawnWeapon(int weaponID, CharacterInformation holder, Vector3 position, bool forcePick)
    {
        foreach (Weapon weapon in weaponPool)
        {
            if (weapon.id == weaponID)
            {
                Weapon spawnedWeapon = GameObject.Instantiate<Weapon>(weapon, position, Quaternion.Euler(0, 90, 0));
                if (holder != null)
                {
                    holder.GetComponent<CharacterFighting>().PickupWeapon(spawnedWeapon, forcePick);
                }
                else
                {
                    spawnedWeapon.body.AddTorque(Vector3.right * 1000000, ForceMode.Impulse);
                }

                weaponCreated.Add(spawnedWeapon);
                return spawnedWeapon;
            }
        }
        return null;
    }

    /// <summary>
    /// Respawns all four characters for the current session. Adventure mode passes -1 for every
    /// slot. Endless mode adds 11 health per completed session to the AI, capped at 100: session 4
    /// gives 150 + 44 = 194, and session 10 gives 150 + 100.
    /// </summary>
    private void CreateSession()
    {
        if(playingMode == GameplayMode.ADVENTURE)   // all should be respawn firstime
        {
            
            players[0].GetComponent<CharacterHealth>().Respawn(-1);
            players[1].GetComponent<CharacterHealth>().Respawn(-1);
            players[2].GetComponent<CharacterHealth>().Respawn(-1);
            players[3].GetComponent<CharacterHealth>().Respawn(-1);
        }
        else if(playingMode == GameplayMode.ENDLESS)
        {
            int currentSession = gameSession.sessionCount;
            float extraHealth = Mathf.Clamp((float)currentSession * 11, 0, 100);
            players[0].GetComponent<CharacterHealth>().Respawn(-1);
            players[1].GetComponent<CharacterHealth>().Respawn(150 + extraHealth);
            players[2].GetComponent<CharacterHealth>().Respawn(150 + extraHealth);
            players[3].GetComponent<CharacterHealth>().Respawn(150 + extraHealth);
        }
        // Resets each AI's delay so enemies start each session fresh.
        players[1].GetComponent<AIController>().ResetDelay();
        players[2].GetComponent<AIController>().ResetDelay();
        players[3].GetComponent<AIController>().ResetDelay();

        if (playingMode == GameplayMode.ADVENTURE)
        {
            string advName = language.UsingPack["adventure" + adventureID].Value;
            string lvName = language.UsingPack["level"].Value + " " + (levelID + 1);
            ingameUI.lbWaveName.text = advName  + "-" + lvName;
        }
        else if(playingMode == GameplayMode.ENDLESS)
        {
            // sessionCount starts the label at wave 1 for session 0.
            ingameUI.lbWaveName.text = language.UsingPack["wavethis"].Value + " " + (gameSession.sessionCount + 1);
        }

        playerController.HideController(false);
        SpawnMap(gameSession.currentMapID);
        // Cleared so that each session can offer the rewarded revive once.
        alreadyShowRespawn = false;
    }

    /// <summary>
    /// Destroys the current map and creates the prefab whose id equals gameSession.currentMapID.
    /// The background sprite comes from that map's backgroundID.
    /// </summary>
    private void SpawnMap(int mapID)
    {
        if (playingMap != null)
        {
            Destroy(playingMap.gameObject);
        }

        foreach (Map map in mapPrefabs)
        {
            if (map.id == gameSession.currentMapID)
            {
                playingMap = GameObject.Instantiate<Map>(map, Vector3.zero, Quaternion.identity);
                mapBackground.sprite2D = bgSprites[playingMap.backgroundID];
            }
        }
    }

    /// <summary>
    /// Shows 3, 2 and 1, each waitTime apart, then the fight text for 0.5 s. With 0.75 that is 2.25
    /// + 0.5 = 2.75 s of scaled time before AfterCount.
    /// </summary>
    IEnumerator coroCount(float waitTime)
    {
        ingameUI.ShowTime("3", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("2", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("1", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime(this.language.UsingPack["fight"].Value, 0.5f);
        yield return new WaitForSeconds(0.5f);
        AfterCount();
        ingameUI.ShowTime(string.Empty, 0.5f);
    }
    
    /// <summary>
    /// Releases all characters and starts play.
    /// </summary>
    private void AfterCount()
    {
        players[0].DeFreeze();
        players[1].DeFreeze();
        players[2].DeFreeze();
        players[3].DeFreeze();

        // The equipped weapon is given only while the player's waves count is 0, that is, in the
        // first wave of a match.
        if (PersistenData.UsingWeapon != -1 && playerController.info.waves == 0)
        {
            SpawnWeapon(PersistenData.UsingWeapon, players[0], Vector3.zero, true);
        }

        playerController.ShowController();
        allowSpawn = true;
        
        // Setting the timer to 0 with allowSpawn true makes the weapon loop drop a batch on its
        // next step.
        sinceSpawnWeapon = 0;
        
        if (playingMode == GameplayMode.ADVENTURE)
        {
            timeStartAdventure = Time.time;
        }

        // A box spawner starts with 15% chance, giving the first box after 5 s and then one every
        // 1.5 s.
        if (UnityEngine.Random.Range(0f,100f) < 15f) // 15% to have box
        {
            sinceSpawnBox = 5f;
            SpawnExplodingBoxCoro = StartCoroutine(coroSpawnExplodingBox(1.5f));
        }
    }

    /// <summary>
    /// A kill counts toward the daily mission only when the player killed another character.
    /// </summary>
    private void OnStickmanDie(CharacterInformation caller, CharacterInformation attacker)
    {
        if (attacker != null && attacker != caller && attacker == playerController.info)
        {
            dailyMission.AddMissionProgress(MissionType.Kill, 1);
        }
        
        if(playingMode == GameplayMode.ADVENTURE)
        {
            // When the player dies, the revive offer is shown 0.5 s later in both modes.
            if (caller == playerController.info)
            {
                // Player dead
                isWinAdventureMode = false;
                Invoke("ShowCallRespawn", 0.5f);
            }
            else
            {
                // AI Dead

                if (AlivePlayers <= 1)
                {
                    if (playerController.info.isAlive)
                    {
                        // Win
                        isWinAdventureMode = true;
                        EndGame();
                    }
                }
            }
        }
        else if(playingMode == GameplayMode.ENDLESS)
        {
            if (caller == playerController.info)
            {
                // Player dead
                Invoke("ShowCallRespawn", 0.5f);
            }
            else
            {
                // AI Dead
                if (AlivePlayers <= 1)
                {
                    if (playerController.info.isAlive)
                    {
                        if (nextGameCoro != null)
                        {
                            StopCoroutine(nextGameCoro);
                        }

                        nextGameCoro = StartCoroutine(coroNextWave());
                    }
                }
            }
        }
    }

    private bool alreadyShowRespawn;
    /// <summary>
    /// Offers a revive only if the GOAD object reports a rewarded video ready and no offer has been
    /// made this session; otherwise the match ends at once. While the panel is open, every
    /// character is frozen.
    /// </summary>
    private void ShowCallRespawn()
    {
        // Show rewarded, if ready
        if (FindObjectOfType<GOAD>().IsRewardedReady() && !alreadyShowRespawn)
        {
            alreadyShowRespawn = true;
            foreach (CharacterInformation player in players)
            {
                player.Freeze(true);
            }

            playerController.HideController(false);

            // Callback
            UnityEvent watchCallback = new UnityEvent();
            // Watching revives the player, closes the panel and releases everyone.
            watchCallback.AddListener(() =>
            {
                // Watch
                playerController.Revive();
                watchToContinue.HidePanel();
                foreach (CharacterInformation player in players)
                {
                    player.DeFreeze();
                }
            });

            UnityEvent cancelCallback = new UnityEvent();
            // Declining ends the match.
            cancelCallback.AddListener(() =>
            {
                EndGame();
                watchToContinue.HidePanel();
            });

            watchToContinue.ShowPanel(watchCallback, cancelCallback);
        }
        else
        {
            EndGame();
        }
    }

    /// <summary>
    /// Unfreezes everyone, records the adventure end time, marks the player's health as ending, and
    /// restarts the end-of-game coroutine.
    /// </summary>
    private void EndGame()
    {
        foreach (CharacterInformation info in this.players)
        {
            info.DeFreeze();
        }

        if (playingMode == GameplayMode.ADVENTURE)
        {
            timeEndAdventure = Time.time;
            playerController.info.GetComponent<CharacterHealth>().EndingGame = true;
        }

        playerController.info.GetComponent<CharacterStep>().StopRunAnimation();
        if (endgameCoro != null)
        {
            StopCoroutine(endgameCoro);
        }
        endgameCoro = StartCoroutine(coroEndgame());
    }

    /// <summary>
    /// Stops the box and weapon spawners, removes all bullets and disables player input. The result
    /// text shows for 3 s. After 2.5 s it asks the Android Java class for an interstitial, then
    /// shows the post-game screen.
    /// </summary>
    private IEnumerator coroEndgame()
    {
        if(SpawnExplodingBoxCoro != null)
        {
            StopCoroutine(SpawnExplodingBoxCoro);
        }

        if (playingMode == GameplayMode.ADVENTURE)
        {
            if (isWinAdventureMode)
            {
                ingameUI.ShowTime(this.language.UsingPack["youwin"].Value, 3f);
            }
            else
            {
                ingameUI.ShowTime(this.language.UsingPack["youloose"].Value, 3f);
            }
        }
        else if(playingMode == GameplayMode.ENDLESS)
        {
            ingameUI.ShowTime(this.language.UsingPack["gameover"].Value, 3f);
        }
        
        if (spawnWeaponCoro != null)
        {
            StopCoroutine(spawnWeaponCoro);
        }
        Bullet[] bullets = FindObjectsOfType<Bullet>();
        foreach (Bullet bullet in bullets)
        {
            if(bullet != null && bullet.gameObject != null)
            {
                Destroy(bullet.gameObject);
            }
        }
        playerController.gameObject.SetActive(false);
        yield return new WaitForSeconds(2.5f);
        // Interstial call
        new AndroidJavaClass("com.crazy.craft.Ads").CallStatic("showInterstitial", new object[] { "interDead" });
        
        ingameUI.ShowTime(string.Empty, 0.5f);
        ingameUI.ShowPostGame();
        shopcoin.ShowCoinTopRight(true);
        // Clearing inGameplay also turns off the H shortcut in Update.
        inGameplay = false;
    }

    /// <summary>
    /// Clears boxes, counts the wave for the daily mission and shows one of six random texts, with
    /// keys ending in 0 to 5.
    /// </summary>
    private IEnumerator coroNextWave()
    {
        if (SpawnExplodingBoxCoro != null)
        {
            StopCoroutine(SpawnExplodingBoxCoro);
        }
        foreach(GameObject box in createdBox)
        {
            if(box != null)
            {
                Destroy(box);
            }
        }

        createdBox.Clear();

        dailyMission.AddMissionProgress(MissionType.ClearWave, 1);
        ingameUI.ShowTime(this.language.UsingPack["donewavecall" + UnityEngine.Random.Range(0, 6)].Value, 0.5f);

        // Half-speed slow motion. The physics step is scaled with it, 0.5 × 0.0166666675 ≈ 0.00833
        // s of game time, so physics still steps 60 times per real second.
        Time.timeScale = 0.5f;
        Time.fixedDeltaTime = Time.timeScale * 0.0166666675f;
        playerController.info.waves++;
        allowSpawn = false;
        // Real-time wait, so the slow motion lasts one real second.
        yield return new WaitForSecondsRealtime(1f);
        // A pause in the meantime holds the next wave until ResumeGame.
        while (Time.timeScale == 0)
        {
            yield return null;
        }
        // Normal speed is restored before the rebuild.
        Time.timeScale = 1;
        Time.fixedDeltaTime = Time.timeScale * 0.0166666675f;
        Bullet[] bullets = FindObjectsOfType<Bullet>();
        foreach (Bullet bullet in bullets)
        {
            if (bullet != null && bullet.gameObject != null)
            {
                Destroy(bullet.gameObject);
            }
        }

        // Characters drop their weapons, which are then destroyed with everything in weaponCreated
        // before the next session.
        foreach (CharacterInformation player in this.players)
        {
            player.GetComponent<CharacterFighting>().DropWeapon();
            player.Freeze(false);
        }
        
        foreach (Weapon weapon in this.weaponCreated)
        {
            if (weapon != null && weapon.gameObject != null)
            {
                Destroy(weapon.gameObject);
            }
        }

        weaponCreated.Clear();
        ingameUI.ShowTime(string.Empty, 0.5f);

        // Set level
        gameSession.NextSession();
        // Setup session
        this.CreateSession();

        // Retween Map
        playingMap.PrepareToTween();
        // The map slides in from z -100 to the origin.
        playingMap.tweener.transform.position = new Vector3(0, 0, -100);
        playingMap.tweener.from = playingMap.tweener.transform.localPosition;
        playingMap.tweener.to = Vector3.zero;
        playingMap.tweener.ResetToBeginning();
        playingMap.tweener.PlayForward();

        for (int i = 0; i < players.Length; i++)
        {
            players[i].tweener.from = players[i].tweener.transform.localPosition;
            // Each character tweens to its spawn point, offset by its main rig's local position.
            players[i].tweener.to = playingMap.spawnPosition[i].position - players[i].mainRig.transform.localPosition;
            players[i].tweener.ResetToBeginning();
            players[i].tweener.PlayForward();
        }
        
        // Waits 0.8 s for the tweens, then refreshes the backpack and starts the countdown again.
        yield return new WaitForSeconds(0.8f);

        playingMap.DoneTween();

        List<int> haveWeaponIDs = new List<int>();
        foreach (Weapon weapon in weaponPool)
        {
            if(PersistenData.checkHasItem(weapon.PrefKey))
            {
                haveWeaponIDs.Add(weapon.id);
            }
        }

        backpackUI.InitBackPack(haveWeaponIDs);

        if(countCoro != null)
        {
            StopCoroutine(countCoro);
        }
        countCoro = StartCoroutine(coroCount(0.75f));
    }

    /// <summary>
    /// Starts the countdown, replacing any countdown already running.
    /// </summary>
    public void TouchToStartGame()
    {
        ingameUI.ShowInplay();
        if (countCoro != null)
        {
            StopCoroutine(countCoro);
        }

        countCoro = StartCoroutine(coroCount(0.75f));
    }

    /// <summary>
    /// timeScale 0 stops scaled waits, and it also holds coroNextWave in its pause loop.
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = 0;
        ingameUI.ShowPausePanel();
        playerController.HideController(true);
        pauseTweener.ResetToBeginning();
        pauseTweener.PlayForward();
    }

    public TweenScale pauseTweener;
    public GameObject joystickObject;

    /// <summary>
    /// Sets the time scale straight to 1. If a wave transition was held by the pause, coroNextWave
    /// then continues.
    /// </summary>
    public void ResumeGame()
    {
        Time.timeScale = 1;
        ingameUI.HidePausePanel();
        joystickObject.SetActive(true);
        playerController.ShowController();
    }
}
