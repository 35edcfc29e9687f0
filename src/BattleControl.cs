/*
 * Runs a single card battle between the hero and up to three enemy slots, from spawning and setup
 * to the win or defeat callback. Init stores the enemy team and result callbacks and starts the
 * IE_BattleStart coroutine. That coroutine plays music, opens the battle views, spawns characters,
 * applies abilities and relics, and then enters the turn loop in DoProcess. DoProcess advances
 * through BattleProcess stages, each stage calling DoNextProcess when it finishes, while
 * Global.Inbattle gates every step. A death reported by a character's health model ends the battle
 * through OnWin or OnFailed, and IE_BattleEnd writes hero health back and tears the scene down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class BattleControl : SingletonComponent<BattleControl>
{
    /// <summary>
    /// Incremented once at the end of every enemy turn, so it counts completed enemy turns and is 0
    /// during the first player turn.
    /// </summary>
    public int TurnCount;

    /// <summary>
    /// Current stage of the turn loop; DoNextProcess moves to the member with the next integer
    /// value, so stage order follows the enum's declaration order.
    /// </summary>
    public BattleProcess m_battleProcess;

    /// <summary>
    /// Ammo pool, created full at AdventureData.AmmoMax in IE_BattleStart; its two callbacks
    /// refresh the ammo slot count and ammo number in BattleMainView.
    /// </summary>
    public CharacterAttribute Ammo;

    /// <summary>
    /// Holds the hero view added by InsHero; IE_BattleEnd reads element 0 to copy health back.
    /// </summary>
    public List<CharacterView> _battleHeroViews;

    /// <summary>
    /// Living enemy views in slot order, rebuilt from BattleHelper.EnemySetViews each time an enemy
    /// is spawned.
    /// </summary>
    public List<CharacterView> _battleEnemyViews;

    /// <summary>
    /// Turn banner instance created in Init and destroyed in IE_BattleEnd; FlagSetAnimation drives
    /// its Animator and its text.
    /// </summary>
    private GameObject TirnFlag;
    private UnityAction WinEvent, DefateEvent;
    private EnemyTeam battleEnemyTeam;
    /// <summary>
    /// Set only by OnWin and read by IE_BattleEnd to decide whether the victory and ending
    /// sequences play.
    /// </summary>
    private bool isWin;
    /// <summary>
    /// True while the ending screen is shown; IE_BattleEnd waits for Update to clear it.
    /// </summary>
    private bool isFinalWin;
    /// <summary>
    /// True when this team's ID equals the stored BossTeam value; it selects boss music, the boss
    /// tutorial and the chapter ending.
    /// </summary>
    public bool battleWithBoss;
    /// <summary>
    /// Time.time when the ending screen began, used by Update for the 2 second click delay and the
    /// 25 second auto-continue.
    /// </summary>
    private float ChapterEndingStartTime;

    /// <summary>
    /// Must be called once per battle before anything else, because it resets the flag, the turn
    /// counter and the view lists that later steps fill.
    /// </summary>
    public void Init(EnemyTeam battleEnemyTeam, UnityAction WinEvent, UnityAction DefateEvent)
    {
        isWin = false;
        ViewBase<HeroStateView>.TryClose();
        this.battleEnemyTeam = battleEnemyTeam;
        this.WinEvent = WinEvent;
        this.DefateEvent = DefateEvent;

        // The banner is created at y 100 on the canvas and is later tweened to x 0 each time a new
        // banner animation plays.
        TirnFlag = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Battleflag", new Vector3(0, 100), Vector3.one, Utils_Transform.GetCanvasRectTransform());

        m_battleProcess = BattleProcess.BattleStart;
        TurnCount = 0;

        _battleHeroViews = new List<CharacterView>();
        _battleEnemyViews = new List<CharacterView>();
        // Fresh per battle; IE_BattleStart fills it with three nulls so InsEnemy can assign slots
        // 0 to 2 by index.
        BattleHelper.EnemySetViews = new List<CharacterView>();
        // Enemy positions for slots 0, 1 and 2, from left to right; the hero stands at x -6.5.
        BattleHelper.EnemyPos = new Vector3[] { new Vector3(-1.2f, -1.1f), new Vector3(2.85f, -1.1f), new Vector3(6.9f, -1.1f) };

        SDKHelper.Instance.Event("BattleStart", "BattleEnemyTeam" + battleEnemyTeam.ID);

        battleWithBoss = battleEnemyTeam.ID == Global.AdventureData.GetValue("BossTeam") ? true : false;

        StartBattle();
    }

    public void DoNextProcess()
    {
        // Enum.ToObject does not check range, so stepping past the last member gives a value no
        // case matches and the loop stops.
        m_battleProcess = (BattleProcess)Enum.ToObject(typeof(BattleProcess), (int)m_battleProcess + 1);
        DoProcess();
    }

    public void DoProcess()
    {
        // EndBattle clears Inbattle, so any pending delayed DoNextProcess call ends here after the
        // battle is over.
        if (!Global.Inbattle)
        {
            return;
        }
        switch (m_battleProcess)
        {
            case BattleProcess.BattleStart:
                BattleHelper.CallAllCharacter(EventTriggerEnum.BattleStart, EventTriggerEnum.BattleStart);
                // Automatic stages wait three frames before advancing, giving listeners started by
                // CallAllCharacter a chance to run first.
                StartCoroutine(Utils_Coroutine.WaitFrame(3, DoNextProcess));
                break;
            case BattleProcess.Shuffle:
                BattleHelper.CallAllCharacter(EventTriggerEnum.Shuffle, EventTriggerEnum.Shuffle);
                StartCoroutine(Utils_Coroutine.WaitFrame(3, DoNextProcess));
                break;
            case BattleProcess.Deal:
                // Deals only enough cards to refill the hand, e.g. HandCardNum 5 with 2 cards held
                // deals 3, then advances when dealing completes.
                ViewBase<BattleDeckView>.Instance.DealCard(AdventureData.HandCardNum - ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count, DoNextProcess);
                break;
            case BattleProcess.PlayerTurnStart:
                BattleHelper.CallAllCharacter(EventTriggerEnum.SelfTurnStart, EventTriggerEnum.OpponentTurnStart);
                FlagSetAnimation("playerturn");
                TirnFlag.transform.DOLocalMoveX(0, 0.66f).OnComplete(() => { });
                StartCoroutine(Utils_Coroutine.WaitFrame(3, DoNextProcess));
                break;
            // The loop pauses here until the player ends the turn, which calls EndPlayerTurn.
            case BattleProcess.PlayerTurn:
                BattleActionInterPreter.isAction = false;

                // The boss tutorial shows once, from the second player turn on (TurnCount > 0),
                // only in boss fights while tutorials are unfinished; the saved flag prevents
                // repeats.
                if (TurnCount > 0 && Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Boss") == 0 && battleWithBoss)
                {
                    // The deck is hidden while the tutorial is open and re-enabled by the
                    // tutorial's close callback.
                    ViewBase<BattleDeckView>.Instance.gameObject.SetActive(false);
                    ViewBase<TutorialView>.Instance.Open("Tutorial_Battle_Boss", new Vector2(285, 370), () => { ViewBase<BattleDeckView>.Instance.gameObject.SetActive(true); });
                    Vector2 screenPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), BattleHelper.GetHeroView().healthBar.transform.Find("conditionBar").GetComponentInChildren<ConditionView>().GetComponent<RectTransform>());
                    // The arrow is placed over the hero's first condition icon; clicking it opens
                    // that condition's details, and PlayerTurnEnd removes it if it is still there.
                    TutoArrow = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Tuto_Arrow", screenPos + new Vector2(0, 0), Vector3.one, Utils_Transform.GetCanvasRectTransform());

                    TutoArrow.GetComponent<Button>().onClick.AddListener(ClickTutoArrow);
                    Global.SingleDatas.SetData("Tutorial_Boss", 1);
                }
                break;
            case BattleProcess.DisCards:
                BattleHelper.CallAllCharacter(EventTriggerEnum.AutoDisCard, EventTriggerEnum.AutoDisCard);
                ViewBase<BattleDeckView>.Instance.DisAllCard(delegate
                {
                    DoNextProcess();
                });
                break;
            case BattleProcess.PlayerTurnEnd:
                ViewBase<BattleDeckView>.Instance.ClearAllCardFreeAmmo();
                // Advancing waits for the end-of-turn listeners to finish, so conditions are
                // refreshed only after their effects have run.
                BattleHelper.CallAllCharacter(EventTriggerEnum.SelfTurnEnd, EventTriggerEnum.OpponentTurnEnd, null, null, () =>
                {
                    StartCoroutine(Utils_Coroutine.WaitFrame(3, DoNextProcess));
                    BattleHelper.GetHeroData().RefreshConditions();
                });
                if (TutoArrow != null)
                {
                    Destroy(TutoArrow);
                }
                break;
            case BattleProcess.EnemyTurnStart:
                BattleHelper.CallAllCharacter(EventTriggerEnum.OpponentTurnStart, EventTriggerEnum.SelfTurnStart, null, null, () =>
                {
                    StartCoroutine(Utils_Coroutine.WaitFrame(3, DoNextProcess));
                    BattleHelper.GetHeroData().RefreshConditions();
                });
                FlagSetAnimation("enemyturn");
                // The one second delay holds the enemy-turn banner back briefly after the player's
                // turn ends.
                TirnFlag.transform.DOLocalMoveX(0, 0.66f).SetDelay(1).OnComplete(() => { });
                break;
            case BattleProcess.EnemyTurn:
                // IE_EnemyTurn acts for each enemy in turn and calls back once all are done.
                StartCoroutine(IE_EnemyTurn(() =>
                {
                    DoNextProcess();
                }));
                break;
            case BattleProcess.EnemyTurnEnd:
                BattleHelper.CallAllCharacter(EventTriggerEnum.OpponentTurnEnd, EventTriggerEnum.SelfTurnEnd);
                // Instead of advancing, the loop jumps back to Shuffle and runs it at once, so
                // each round repeats Shuffle, Deal and the player turn.
                m_battleProcess = BattleProcess.Shuffle;
                foreach (var item in _battleEnemyViews)
                {
                    // Refreshes each enemy's intent display for the coming round.
                    item.characterInBattleModel.UpdateActionView();
                }
                DoProcess();
                break;
            case BattleProcess.BattleEnd:
                BattleHelper.CallAllCharacter(EventTriggerEnum.BattleEnd, EventTriggerEnum.BattleEnd);
                // Treated as a win with no extra delay; deaths normally end the battle through
                // OnWin or OnFailed instead.
                EndBattle(0, WinEvent);
                break;
        }
    }
    /// <summary>
    /// Plays a banner trigger; the three ammo warnings share the NotEnoughAmmo trigger and differ
    /// only in the localized text key they set, while any other string is used as the trigger name
    /// directly.
    /// </summary>
    public void FlagSetAnimation(string str)
    {
        LocalizationListener noTestTxt = TirnFlag.transform.Find("flag1/flag_small/Txt_6").GetComponent<LocalizationListener>();
        switch (str)
        {
            case "CannotUse":
                noTestTxt.Key = "UI_Text_CannotUse";
                str = "NotEnoughAmmo";
                break;
            case "Overload":
                noTestTxt.Key = "UI_Text_Overload";
                str = "NotEnoughAmmo";
                break;
            case "NotEnoughAmmo":
                noTestTxt.Key = "UI_Text_NotEnoughAmmo";
                str = "NotEnoughAmmo";
                break;
        }
        TirnFlag.GetComponent<Animator>().SetTrigger(str);
    }
    private void StartBattle()
    {
        // Setting Inbattle before the coroutine lets DoProcess and OnCharacterDie run during
        // setup.
        Global.Inbattle = true;
        StartCoroutine(IE_BattleStart());
    }

    /// <summary>
    /// Setup is a chain of timed waits, so the turn loop starts only after every character has
    /// spawned and every start ability and relic has been started.
    /// </summary>
    private IEnumerator IE_BattleStart()
    {
        //播放戰鬥音樂
        if (Global.Mode == (int)Mode.Adventure && battleWithBoss)
        {
            // World 1 to 3 and 91 choose the music; any other world value leaves the current music
            // playing.
            switch (Global.World)
            {
                case 1: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/PIRATE_BOSS"); break;
                case 2: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/UNDEAD_BOSS"); break;
                case 3: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/SOUL_BOSS"); break;
                case 91: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/ARENA_BOSS"); break;
            }
        }
        else
        {
            switch (Global.World)
            {
                case 1: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/PIRATE_FIGHT"); break;//海盜
                case 2: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/UNDEAD_FIGHT"); break;
                case 3: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/SOUL_FIGHT"); break;
                case 91: SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/ARENA_MAIN"); break;
            }
        }
        SingletonComponent<BackgroundManager>.Instance.LoadBackGroundSprite_Name("backgrounds_images", battleEnemyTeam.BackGround);
        yield return new WaitForSeconds(0.1f);
        ViewBase<BattleMainView>.Instance.Open(null);
        ViewBase<BattleDeckView>.Instance.Open(null);
        ViewBase<MaskView>.Instance.Open(null);
        TirnFlag.transform.SetAsLastSibling();
        // Both the current and maximum ammo start at AdventureData.AmmoMax.
        Ammo = new CharacterAttribute(AdventureData.AmmoMax, AdventureData.AmmoMax, ViewBase<BattleMainView>.Instance.UpdateAmmoSlotNum, ViewBase<BattleMainView>.Instance.UpdateAmmoNum);
        if (Global.Mode == (int)Mode.Arena)
        {
            GameObject arenaStartFlag;
            arenaStartFlag = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/BattleArenaflag", new Vector3(0, 0, 0), Vector3.one, Utils_Transform.GetCanvasRectTransform());
            // The arena intro banner shows the current arena level and is removed after 1.5
            // seconds.
            arenaStartFlag.transform.Find("Title_flag/flag/Text/txt_num").GetComponent<Text>().text = AdventureData.Level.ToString();
            SingletonComponent<AudioManager>.Instance.SoundPlay("VFX COMMONS/VFX_Arena_Transition");
            yield return new WaitForSeconds(1.5f);
            Destroy(arenaStartFlag);
        }

        FlagSetAnimation("startbattle");
        TirnFlag.transform.DOLocalMoveX(0, 0.66f).OnComplete(() => { });
        yield return new WaitForSeconds(1.5f);

        // Tutorial steps set this flag from their close callback, and the coroutine waits on it.
        bool canContuine = false;
        InsHero();
        // The hero and enemy tutorials show only until Tutorial_Battle is set, which EndBattle
        // does at the end of the first battle.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Battle") == 0)
        {
            yield return new WaitForSeconds(0.5f);
            ViewBase<TutorialView>.Instance.Open("Tutorial_Battle_Hero", new Vector2(-650, 370), () => { canContuine = true; });
            yield return new WaitUntil(() => { return canContuine == true; });
        }
        EnemyTeam enemyTeam = battleEnemyTeam;
        // Three empty slots are added first because InsEnemy writes by index and rebuilds lists by
        // scanning indices 0 to 2.
        for (int i = 0; i < 3; i++)
        {
            BattleHelper.EnemySetViews.Add(null);
        }
        for (int i = 0; i < enemyTeam.EnemyIDs.Length; i++)
        {
            yield return new WaitForSeconds(0.3f);
            // An ID of 0 or less leaves the slot empty, so a team can have gaps, e.g. IDs {5, 0,
            // 7} fill slots 0 and 2.
            if (enemyTeam.EnemyIDs[i] > 0)
            {
                var enemy =EnemyDictionary.GetNewParam(enemyTeam.EnemyIDs[i]);
                InsEnemy(i, enemy);
            }
        }
        canContuine = false;
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Battle") == 0)
        {
            yield return new WaitForSeconds(0.5f);
            ViewBase<TutorialView>.Instance.Open("Tutorial_Battle_Enemy", new Vector2(285, 370), () => { canContuine = true; });
            yield return new WaitUntil(() => { return canContuine == true; });
        }

        for (int i = 0; i < BattleHelper.EnemySetViews.Count; i++)
        {
            if (BattleHelper.EnemySetViews[i] != null && enemyTeam.EnemyIDs[i] > 0)
            {
                // Start-of-battle abilities come from a fresh copy of the enemy data, and each
                // spawned enemy is both source and target.
                this.InterPreterMultiHighAction(EnemyDictionary.GetNewParam(enemyTeam.EnemyIDs[i]).CharacterAbilitys, BattleHelper.EnemySetViews[i], BattleHelper.EnemySetViews[i], null, null);
            }
        }

        // Every enemy relic applies its fight action once to each enemy present.
        foreach (var enemyRelic in AdventureData.EnemyRelics)
        {
            for (int i = 0; i < BattleHelper.EnemySetViews.Count; i++)
            {
                if (BattleHelper.EnemySetViews[i] != null && enemyRelic.FightAction != null && enemyRelic.FightAction.Length > 0)
                {
                    InterPreterMultiHighAction(enemyRelic.FightAction, BattleHelper.EnemySetViews[i], BattleHelper.EnemySetViews[i], null, null);
                }
            }
        }

        // Hidden relics and then normal relics apply their fight actions to the hero; the calls
        // start coroutines and are not awaited.
        foreach (var item in AdventureData.HideRelics)
        {
            if (item.FightAction != null && item.FightAction.Length > 0)
                InterPreterMultiHighAction(item.FightAction, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), null, null);
        }
        foreach (var item in AdventureData.Relics)
        {
            if (item.FightAction != null && item.FightAction.Length > 0)
                InterPreterMultiHighAction(item.FightAction, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), null, null);
        }
        yield return new WaitForSeconds(1f);
        ViewBase<MaskView>.TryClose();
        // Entering at BattleStart here begins the turn loop.
        m_battleProcess = BattleProcess.BattleStart;
        DoProcess();
    }
    /// <summary>
    /// Called when the player ends the turn, it moves on from PlayerTurn.
    /// </summary>
    public void EndPlayerTurn()
    {
        DoNextProcess();
    }

    private IEnumerator IE_EnemyTurn(UnityAction Onfinish)
    {
        bool canDoNext = true;
        // Copying to an array keeps the loop unaffected if the enemy list changes during the
        // waits.
        CharacterView[] enemys = _battleEnemyViews.ToArray();
        foreach (var cv in enemys)
        {
            if (cv != null)
            {
                EnemyControl ec = cv.GetComponent<EnemyControl>();
                // Waits for as many seconds as the enemy's turn animation takes before acting.
                float waitTime = ec.PlayNextTurnAnimation(cv);
                yield return new WaitForSeconds(waitTime);
                // The enemy is checked again after the wait, since it may have been destroyed or
                // the battle may have ended in the meantime.
                if (cv != null && cv.GetComponent<EnemyControl>().GetNextTurnAction() != null && Global.Inbattle)
                {
                    // The flag is cleared only when an action runs, and its completion callback
                    // sets it again; enemies without an action pass straight on.
                    canDoNext = false;

                    ec.DoNextAction(cv, BattleHelper.GetHeroView(), () => { canDoNext = true; });
                }
                // Enemies act one after another, never at the same time.
                yield return new WaitUntil(() => { bool temp = true; return canDoNext == temp; });
            }
            else
            {
                canDoNext = true;
            }
        }
        TurnCount++;
        if (Onfinish != null)
        {
            Onfinish();
        }
    }



    /// <summary>
    /// Runs teardown at most once per battle, because the Inbattle check blocks a second call, such
    /// as a death after a win.
    /// </summary>
    private void EndBattle(float waitTime, UnityAction OnFinish)
    {
        // This flag is set even when the call is blocked, so the first-battle tutorials never show
        // again once a battle ends.
        Global.SingleDatas.SetData("Tutorial_Battle", 1);
        if (Global.Inbattle)
        {
            Global.Inbattle = false;
            ViewBase<BattleMainView>.Instance.gameObject.SetActive(false);
            // The hand is disabled at once so cards cannot be played during the end sequence.
            ViewBase<BattleDeckView>.Instance.ChangeHandDeckCanvasGroupState(false);
            StartCoroutine(IE_BattleEnd(waitTime, OnFinish));
        }
    }

    private IEnumerator IE_BattleEnd(float waitTime, UnityAction OnFinish)
    {
        Global.Inbattle = false;
        if (isWin)
        {
            FlagSetAnimation("BossVictory");
            // The chapter ending shows once per save, only after a boss win on the last stage of
            // an adventure with more than one stage.
            if (Global.Mode == (int)Mode.Adventure && battleWithBoss && Global.SingleDatas.GetValue("ShowChapterEndingOnce") == 0 && Mode1Control.StageIndex == Mode1Control.AllStageID.Length - 1 && Mode1Control.AllStageID.Length != 1)
            {
                yield return new WaitForSeconds(1.2f);
                SingletonComponent<BackgroundManager>.Instance.LoadBackGroundSprite_Name("backgrounds_images", "ending");
                BattleHelper.GetHeroView().gameObject.SetActive(false);
                ViewBase<BattleDeckView>.Instance.Close();
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/VICTORY_CR");
                FlagSetAnimation("ChapterEnding");
                Global.SingleDatas.SetData("ShowChapterEndingOnce", 1);
                ChapterEndingStartTime = Time.time;
                isFinalWin = true;
                // The coroutine waits here until Update clears isFinalWin after a click or a
                // timeout.
                yield return new WaitUntil(() => { return isFinalWin == false; });
            }
            // Arena wins at level 100 or higher play the same ending each time, since this branch
            // sets no once flag.
            if(Global.Mode ==(int)Mode.Arena && AdventureData.Level >= 100)
            {
                yield return new WaitForSeconds(1.2f);
                SingletonComponent<BackgroundManager>.Instance.LoadBackGroundSprite_Name("backgrounds_images", "ending");
                BattleHelper.GetHeroView().gameObject.SetActive(false);
                ViewBase<BattleDeckView>.Instance.Close();
                SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/VICTORY_CR");
                FlagSetAnimation("ChapterEnding");
                ChapterEndingStartTime = Time.time;
                isFinalWin = true;
                yield return new WaitUntil(() => { return isFinalWin == false; });
            }
        }

        ViewBase<TipView>.TryClose();
        BattleHelper.CallAllCharacter(EventTriggerEnum.BattleEnd, EventTriggerEnum.BattleEnd);
        yield return new WaitForSeconds(waitTime);
        Destroy(TirnFlag);
        // Hero health from the battle is copied back as a difference, e.g. stored 50/60 and battle
        // 30/65 pass +5 to the max and -20 to the value.
        AdventureData.heroData.health.ChangeMaxValue(_battleHeroViews[0].characterInBattleModel.health.GetMaxValue() - AdventureData.heroData.health.GetMaxValue());
        AdventureData.heroData.health.ChangeValue(_battleHeroViews[0].characterInBattleModel.health.GetValue() - AdventureData.heroData.health.GetValue());
        yield return new WaitForSeconds(0.1f);
        ViewBase<CardBrowseView>.TryClose();
        ViewBase<BattleDeckView>.TryClose();
        ViewBase<BattleMainView>.Instance.Close();
        foreach (var item in _battleHeroViews)
        {
            Destroy(item.gameObject);
        }
        foreach (var item in _battleEnemyViews)
        {
            Destroy(item.gameObject);
        }
        // Lists are cleared after their objects are destroyed so no destroyed views remain for the
        // next Init.
        _battleHeroViews.Clear();
        _battleEnemyViews.Clear();
        Global.FightData.ClearAll();
        if (OnFinish != null)
        {
            // The win or defeat callback runs last, after the scene has been torn down.
            OnFinish();
        }
    }
    private void Update()
    {
        if (isFinalWin)
        {
            // Example: an ending that starts at time 10 ignores clicks until 12 and continues on
            // its own after 35.
            if ((InputHelper.MouseDownOrTouchPoint() && ChapterEndingStartTime + 2f < Time.time)|| ChapterEndingStartTime + 25f < Time.time)
            {
                isFinalWin = false;
            }
        }
    }
    private CharacterView InsHero()
    {
        // The battle model starts with the hero's saved current and maximum health, which
        // IE_BattleEnd writes back.
        CharacterInBattleModel characterInBattleModel = new CharacterInBattleModel(AdventureData.heroData.Character, AdventureData.heroData.health.GetValue(), AdventureData.heroData.health.GetMaxValue());
        GameObject battleCharacter = InsCharacter(characterInBattleModel, new Vector3(-6.5f, -1.1f, 0), false, "Hero");
        CharacterView cv = battleCharacter.GetComponent<CharacterView>();
        cv.InitCharacter(true, characterInBattleModel);
        _battleHeroViews.Add(cv);
        // A hero action view update refreshes the hand cards, since the hero has no intent icon.
        characterInBattleModel.UpdateActionView = ViewBase<BattleDeckView>.Instance.RefreshHandCard;
        return cv;
    }

    /// <summary>
    /// A health or max of 0 means use the rolled value, so neither can be set to zero this way; the
    /// enemy is assigned to slot pos.
    /// </summary>
    public CharacterView InsEnemy(int pos, Enemy enemy, int health = 0, int max = 0)
    {
        if (enemy != null)
        {
            // Max health is the base plus a random offset within HealthFloat, clamped to 0..9999,
            // e.g. base 40 with HealthFloat 5 lands near 35 to 45.
            int maxHealth = Mathf.Clamp(enemy.maxHealth + UnityEngine.Random.Range(-enemy.HealthFloat, enemy.HealthFloat), 0, 9999);
            health = health == 0 ? maxHealth : health;
            max = max == 0 ? maxHealth : max;
            CharacterInBattleModel characterInBattleModel = new CharacterInBattleModel(CharacterDictionary.GetNewParam(enemy.CharacherID), health, max);
            GameObject battleCharacter = InsCharacter(characterInBattleModel, BattleHelper.EnemyPos[pos], true, "Enemy");
            CharacterView cv = battleCharacter.GetComponent<CharacterView>();
            cv.InitCharacter(false, characterInBattleModel);
            BattleHelper.EnemySetViews[pos] = cv;
            // The list is rebuilt from all slots so it stays in left to right slot order, whatever
            // the spawn order.
            _battleEnemyViews.Clear();
            for (int i = 0; i < 3; i++)
            {
                if (BattleHelper.EnemySetViews[i] != null)
                {
                    _battleEnemyViews.Add(BattleHelper.EnemySetViews[i]);
                }
            }
            EnemyControl ec = battleCharacter.AddComponent<EnemyControl>();
            ec.SetEnemy(enemy);
            // The enemy's intent icon is bound to its EnemyControl's next action and shown right
            // away.
            characterInBattleModel.UpdateActionView = () =>
            {
                cv.ShowNextTurnAction(ec.GetNextTurnAction());
            };
            characterInBattleModel.UpdateActionView();
            return cv;
        }
        return null;
    }

    /// <summary>
    /// Spawns the character prefab, slides it into place from 10 units off its own side, and routes
    /// its health-zero event to the death handling.
    /// </summary>
    private GameObject InsCharacter(CharacterInBattleModel battlecharacter, Vector3 pos, bool isflip, string tag)
    {
        //create prefab;        
        GameObject battleCharacter = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Character_Prefab", pos, Vector3.one);
        battleCharacter.name = battlecharacter.Character.Name;
        CharacterView cv = battleCharacter.AddComponent<CharacterView>();
        // Enemies are flipped to face the hero.
        battleCharacter.transform.Find("Character_Sprite").GetComponent<SpriteRenderer>().flipX = isflip;

        Tweener t = null;
        switch (battlecharacter.Character.Race)
        {
            case "undead":
                break;
            case "item":
                break;
            case "specter":
                break;
            case "human":
                break;
            case "hero":
                break;
        }
        // Enemies enter from the right (+10) and the hero from the left (-10).
        battleCharacter.transform.localPosition = isflip ? (pos + new Vector3(10, 0)) : (pos - new Vector3(10, 0));
        t = battleCharacter.transform.DOMove(pos, 0.5f);
        t.OnComplete(() =>
        {
            // The health bar is positioned once the slide ends, at x equal to the world x times
            // 100, e.g. slot 1 at 2.85 gives 285.
            cv.healthBar.transform.localPosition = new Vector3(pos.x * 100, 450);
        }
        );
        battlecharacter.OnHealthZeroEvent = () =>
        {
            OnCharacterHealthZero(cv);
        };
        // OnCharacterHealthZero and OnCharacterDie use this tag to tell enemies from the hero.
        battleCharacter.tag = tag;
        return battleCharacter;
    }

    /// <summary>
    /// Lets health-zero listeners run before death is decided: for an enemy the hero's listener
    /// runs first and then the enemy's own; for the hero only its HeroHealthZero listener runs.
    /// </summary>
    private void OnCharacterHealthZero(CharacterView characterView)
    {
        if (characterView.gameObject.CompareTag("Enemy"))
        {
            BattleHelper.GetHeroData().EventListener(EventTriggerEnum.EnemyHealthZero, characterView, characterView, null, null, () =>
            {
                characterView.characterInBattleModel.EventListener(EventTriggerEnum.EnemyHealthZero, characterView, characterView, null, null, () =>
                {
                    OnCharacterDie(characterView);
                });
            });
        }
        else
        {
            characterView.characterInBattleModel.EventListener(EventTriggerEnum.HeroHealthZero, characterView, characterView, null, null, () =>
            {
                OnCharacterDie(characterView);
            });
        }
    }

    private void OnCharacterDie(CharacterView characterView)
    {
        // Returns early once the battle has ended or this character has already died, so death is
        // never counted twice.
        if (!Global.Inbattle || characterView.characterInBattleModel.isDead) { return; }
        // A health-zero listener that restored health prevents the death here.
        if (characterView.characterInBattleModel.health.GetValue() > 0) { return; }
        if (characterView.gameObject.CompareTag("Enemy"))
        {
            Global.AdventureData.AddData("EnemyCount", 1);
            // Enum.Parse throws if the race string is not a Race member name; only human, undead
            // and specter kill counts are recorded.
            switch ((Race)Enum.Parse(typeof(Race), characterView.characterInBattleModel.Character.Race))
            {
                case Race.hero:
                    break;
                case Race.human:
                    Global.AdventureData.AddData("KillHumanNum", 1);
                    break;
                case Race.undead:
                    Global.AdventureData.AddData("KillUndeadNum", 1);
                    break;
                case Race.specter:
                    Global.AdventureData.AddData("KillSpecterNum", 1);
                    break;
                case Race.monster:
                    break;
                case Race.item:
                    break;
                default:
                    break;
            }
            SingletonComponent<AchievementControl>.Instance.KillEnemy(characterView.GetComponent<EnemyControl>().Enemy.ID);
            SingletonComponent<TrophyControl>.Instance.KillEnemy(characterView.GetComponent<EnemyControl>().Enemy.ID);
            BattleHelper.GetHeroData().EventListener(EventTriggerEnum.EnemyDead, BattleHelper.GetHeroView(), characterView, null);
            characterView.characterInBattleModel.EventListener(EventTriggerEnum.EnemyDead, characterView, characterView, null);
            characterView.characterInBattleModel.isDead = true;
            // The slot is cleared, and BattleHelper.EnemyViews is rebuilt from the remaining slots
            // to decide whether any enemy is left.
            BattleHelper.EnemySetViews[BattleHelper.EnemySetViews.IndexOf(characterView)] = null;
            BattleHelper.EnemyViews.Clear();
            for (int i = 0; i < 3; i++)
            {
                if (BattleHelper.EnemySetViews[i] != null)
                {
                    BattleHelper.EnemyViews.Add(BattleHelper.EnemySetViews[i]);
                }
            }
            characterView.OnDead();
            // The battle is won when the last enemy dies.
            if (BattleHelper.EnemyViews.Count == 0)
            {
                OnWin();
            }
        }
        else
        {
            // The hero's death ends the battle as a defeat.
            OnFailed();
        }
    }

    public void OnWin()
    {
        // Must be set before EndBattle starts IE_BattleEnd, which reads it to choose the victory
        // sequence.
        isWin = true;
        SDKHelper.Instance.Event("BattleWin", "BattleEnemyTeam" + battleEnemyTeam.ID);
        SingletonComponent<TrophyControl>.Instance.WinBattle();
        // The one second wait lets the last enemy's death play before teardown.
        EndBattle(1f, WinEvent);
    }

    public void OnFailed()
    {
        SDKHelper.Instance.Event("BattleFail","BattleEnemyTeam" + battleEnemyTeam.ID);
        ViewBase<BattleDeckView>.Instance.CommonPlayAnimation( "Defeat");
        EndBattle(1f, DefateEvent);
    }
    /// <summary>
    /// The boss tutorial pointer, or null when none is shown.
    /// </summary>
    GameObject TutoArrow;
    private void ClickTutoArrow()
    {
        // Uses SendMessage to open the detail tip of the hero's first condition icon, then removes
        // the arrow.
        BattleHelper.GetHeroView().healthBar.transform.Find("conditionBar").GetComponentInChildren<ConditionView>().gameObject.SendMessage("ShowTipDetail");
        Destroy(TutoArrow);
        TutoArrow = null;
    }

    /// <summary>
    /// Passes the action tree straight to BattleActionInterPreter with no null check.
    /// </summary>
    public void InterPreterHighActionTree(HighActionTree highActionTree, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card, UnityAction CallBack = null)
    {
        SingletonComponent<BattleActionInterPreter>.Instance.InterPreterHighActionTree(highActionTree, sourceCharacter, targetCharacter, card, CallBack);
    }

    public void InterPreterMultiHighAction(HighAction[] highActions, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card = null, UnityAction CallBack = null)
    {
        // With no actions, the callback runs at once, so callers continue without waiting a frame.
        if (highActions == null || highActions.Length == 0)
        {
            if (CallBack != null)
            {
                CallBack();
            }
            return;
        }
        // The coroutine runs on BattleActionInterPreter, so it does not depend on this component's
        // coroutines.
        SingletonComponent<BattleActionInterPreter>.Instance.StartCoroutine(SingletonComponent<BattleActionInterPreter>.Instance.InterPreterMultiHighAction(highActions, sourceCharacter, targetCharacter, card, CallBack));
    }

    public void InterPreterHighAction(HighAction highAction, CharacterView sourceCharacter, CharacterView targetCharacter, BattleCardModel card, UnityAction CallBack, HighAction TriggerAcion)
    {
        // A null action calls the callback at once, as the multi-action version does.
        if (highAction == null)
        {
            if (CallBack != null)
            {
                CallBack();
            }
            return;
        }
        // The interpreter takes the trigger action before the callback, the reverse of this
        // method's parameter order.
        SingletonComponent<BattleActionInterPreter>.Instance.StartCoroutine(SingletonComponent<BattleActionInterPreter>.Instance.InterPreterHighAction(highAction, sourceCharacter, targetCharacter, card, TriggerAcion,CallBack));
    }
}
