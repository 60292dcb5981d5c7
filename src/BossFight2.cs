/*
 * Runs a turn-based duel between Feste, whose moves come from four UI buttons, and Lazy, whose
 * moves follow a priority list. It reports the result through forkGameDirector.nextActWay and a
 * named callback. Play stores the callback and either completes at once or calls
 * BossFightActivate, which resets health, cooldowns, stacking bonuses and Lazy's scale. Each of
 * the four button moves hits Lazy for 1 plus AdditionalDamage unless Lazy is feigning death, and
 * two of them raise AdditionalDamage or AdditionalHeal for later moves. Update checks for a
 * finished fight every active frame. Once both clip players are idle after a move, it runs
 * LazyTurn or returns the buttons, with LazyAction, PlayerTurn and PauseTime carrying the turn.
 */
using UnityEngine;

public class BossFight2 : MonoBehaviour, IAct
{
    /// <summary>
    /// True from BossFightActivate until the fight ends; Update does nothing while it is false, and
    /// ButtonPressed reads it to skip the HUD update after the instant win.
    /// </summary>
    private bool activate = false;

    [Header("Characters")]
    public GameObject ObjFeste;             //должен быть включён в иерархии!
    private int FesteHealth = 10;
    /// <summary>
    /// Raised by 3 with each sit and used as the heal cap for running. The current health is not
    /// raised with it.
    /// </summary>
    private int FesteMaxHealth = 10;

    /// <summary>
    /// All Feste cooldowns count Lazy turns, since only LazyTurn decrements them. Sitting starts
    /// ready, running after one Lazy turn and jumping after two.
    /// </summary>
    private int FesteSittingCooldown = 0;
    private int FesteRunningCooldown = 1;
    private int FesteJumpingCooldown = 2;

    /// <summary>
    /// Added to the 1 damage of every Feste move, and grows by 1 with each jump.
    /// </summary>
    private int AdditionalDamage = 0;
    /// <summary>
    /// Added to the 1 heal of running, and grows by 1 with each turns move.
    /// </summary>
    private int AdditionalHeal = 0;

    public GameObject ObjLazy;              //должен быть включён в иерархии!
    private int LazyHealth = 50;
    /// <summary>
    /// Set when Lazy feigns death and cleared at the start of the next LazyTurn. It blocks damage
    /// from every Feste move made in between.
    /// </summary>
    private bool LazyShield = false;
    /// <summary>
    /// Whether Lazy still has a move pending. A button move sets it, and the first move LazyTurn
    /// takes clears it, which skips the remaining checks.
    /// </summary>
    private bool LazyAction = true;

    private bool PlayerTurn = true;

    [Header("Feste's Animations")]
    public CutsceneDesc festeIdle;

    public CutsceneDesc festeSit;
    public CutsceneDesc festeRun;
    public CutsceneDesc festeJump;
    public CutsceneDesc festeTurns;

    [Header("Lazy's Animations")]
    public CutsceneDesc lazyIdle;

    public CutsceneDesc lazyEnlarge;
    public CutsceneDesc lazyFakeDeath;
    public CutsceneDesc lazyPanic;
    public CutsceneDesc lazySleep;
    public CutsceneDesc lazyPuppyEye;
    public CutsceneDesc lazyTakeDamage;

    public ForkGameDirector forkGameDirector;

    /// <summary>
    /// Lazy's cooldowns tick down at the start of each LazyTurn, before the move checks.
    /// </summary>
    private int LazySleepCooldown = 3;
    private int LazyFakeDeathCooldown = 4;
    private int LazyHyseriaCooldown = 2;
    private int LazyEnlargeCooldown = 6;
    /// <summary>
    /// Count of enlargements; adds to Lazy's hysteria, puppy-eye damage and sleep healing.
    /// </summary>
    private int LazyEnlarge = 0;

    /// <summary>
    /// Only compared with zero: a positive value makes Update take the next step once both clip
    /// players are idle.
    /// </summary>
    private float PauseTime = 0.0f;
    private int ChangeHealth = 0;

    public GUIStyle TextStyle;
    public GameObject BossFightHUD;
    private BossFightUI bossFightUI;

    public int winWay = -1;
    public int loseWay = -1;

    CutscenePlayerLocal playerFeste;
    CutscenePlayerLocal playerLazy;

    string LabelFesteString = string.Empty;
    string LabelLazyString = string.Empty;

    // для результата завершения
    private string callbackObject;
    private string callbackFunction;

    private void Awake()
    {
        // Separate players let both fighters animate at once and be waited on together. The object
        // then stays inactive until Play enables it.
        playerFeste = gameObject.AddComponent<CutscenePlayerLocal>();
        playerLazy = gameObject.AddComponent<CutscenePlayerLocal>();

        gameObject.SetActive(false);
    }

    public void BossFightActivate()
    {
        bossFightUI = BossFightHUD.GetComponent<BossFightUI>();

        gameObject.SetActive(true);
        activate = true;

        bossFightUI.gameObject.SetActive(true);
        bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);

        PlayerTurn = true;

        // The starting values double as bar maxima: 10 for Feste and 50 for Lazy.
        FesteHealth = 10;
        bossFightUI.Fighter1SetName(ClerkGame.GetText(1001));       //Название для Фесте
        bossFightUI.Fighter1SetMaxHealth(FesteHealth);
        bossFightUI.Fighter1SetHealth(FesteHealth);

        FesteSittingCooldown = 0;
        FesteRunningCooldown = 1;
        FesteJumpingCooldown = 2;
        AdditionalDamage = 0;
        AdditionalHeal = 0;
        FesteMaxHealth = 10;

        LazyHealth = 50;
        bossFightUI.Fighter2SetName(ClerkGame.GetText(1024));           //Название для Лени
        bossFightUI.Fighter2SetMaxHealth(LazyHealth);
        bossFightUI.Fighter2SetHealth(LazyHealth);

        LazySleepCooldown = 3;
        LazyFakeDeathCooldown = 4;
        LazyHyseriaCooldown = 2;
        LazyEnlargeCooldown = 6;
        LazyEnlarge = 0;

        // The negative x flips Lazy horizontally; it is reset here because enlargement changes it
        // during the fight.
        ObjLazy.transform.localScale = new Vector3(-1.7f, 1.7f, 1.7f);

        bossFightUI.ShowButtons();
        UpdateButtonText();
    }

    /// <summary>
    /// Moves are tried in order: enlarge, feign death, hysteria, sleep, puppy eyes. Puppy eyes is
    /// the fallback, so Lazy always acts. On turn 2, hysteria's cooldown goes from 1 to 0, so it
    /// fires then.
    /// </summary>
    private void LazyTurn()
    {
        // Ends a feigned death from Lazy's previous turn before a new move is picked.
        LazyShield = false;

        //отсчет перезарядок
        if (LazySleepCooldown > 0)
            --LazySleepCooldown;
        if (LazyFakeDeathCooldown > 0)
            --LazyFakeDeathCooldown;
        if (LazyHyseriaCooldown > 0)
            --LazyHyseriaCooldown;
        if (LazyEnlargeCooldown > 0)
            --LazyEnlargeCooldown;

        //Увеличка - указываем вес (вытянутость)
        if (LazyAction == true && LazyEnlargeCooldown == 0)
        {
            // The cooldown starts at 6, so the first enlargement comes on Lazy's sixth turn, then
            // every seventh turn after that.
            LazyAction = false;
            Debug.Log("Увеличение");

            playerLazy.Play(lazyEnlarge, false);

            ++LazyEnlarge;
            LazyEnlargeCooldown = 7;
            bossFightUI.ChangeFighterStatus(string.Empty, ClerkGame.GetText(1023));

            // Grows all three axes by 0.1 while keeping x negative, so the mirrored look stays.
            ObjLazy.transform.localScale += new Vector3(-0.1f, 0.1f, 0.1f);
        }

        //Лень притворяется мертвой
        if (LazyAction == true && LazyFakeDeathCooldown == 0)
        {
            LazyAction = false;
            Debug.Log("Лень притворяется мертвой");

            playerLazy.Play(lazyFakeDeath, false);

            // Shields Lazy from the player's next move; Update keeps this clip running instead of
            // idle while it holds.
            LazyShield = true;
            LazyFakeDeathCooldown = 5;
        }

        //Лень устраивает истерику
        if (LazyAction == true && LazyHyseriaCooldown == 0)
        {
            LazyAction = false;
            Debug.Log("Лень устраивает истерику (1-5 урон)");

            playerLazy.Play(lazyPanic, false);

            LazyHyseriaCooldown = 3;
            // The integer Random.Range excludes 5, so the roll is 1 to 4. A roll of 3 with one
            // enlargement gives -4.
            ChangeHealth = -Mathf.RoundToInt(Random.Range(1, 5)) - LazyEnlarge;

            FesteHealth += ChangeHealth;
            // ChangeHealth is negative here, so the status reads as a minus sign and the amount,
            // such as -4.
            bossFightUI.ChangeFighterStatus(((ChangeHealth < 0) ? "-" : "+") + Mathf.Abs(ChangeHealth), string.Empty);
        }

        //Лень спит
        if (LazyAction == true && LazySleepCooldown == 0 && LazyHealth <= 45)
        {
            // Only when Lazy has lost at least 5 health. It heals 5 plus enlargements, capped at
            // 50: from 44 with two enlargements it reaches 50, yet the status shows +7.
            LazyAction = false;
            Debug.Log("Лень спит. Восстановление +5.");

            playerLazy.Play(lazySleep, false);

            LazySleepCooldown = 5;
            LazyHealth += 5 + LazyEnlarge;

            if (LazyHealth > 50)
                LazyHealth = 50;

            bossFightUI.ChangeFighterStatus(string.Empty, "+" + (5 + LazyEnlarge));
        }

        //Ленивые глазки :3
        if (LazyAction == true)
        {
            LazyAction = false;
            Debug.Log("Лень строит жалобные глаза (2 урон)");

            playerLazy.Play(lazyPuppyEye, false);

            // 2 damage plus one per enlargement, with no condition besides an untaken turn.
            FesteHealth -= 2 + LazyEnlarge;
            bossFightUI.ChangeFighterStatus("-" + (2 + LazyEnlarge), string.Empty);
        }

        // Triggers a further Update step once Lazy's clips finish; LazyAction is false by then, so
        // the buttons come back.
        PauseTime = Time.time;

        bossFightUI.Fighter1SetHealth(FesteHealth);
        bossFightUI.Fighter2SetHealth(LazyHealth);

        // Ticking here means a cooldown of 2 frees the move after two Lazy turns.
        if (FesteSittingCooldown > 0)
            --FesteSittingCooldown;
        if (FesteRunningCooldown > 0)
            --FesteRunningCooldown;
        if (FesteJumpingCooldown > 0)
            --FesteJumpingCooldown;
    }

    /// <summary>
    /// Sit, run and jump do nothing while on cooldown, and the player keeps the turn. The turns
    /// move has no cooldown, so it can always be used.
    /// </summary>
    public void ButtonPressed(int buttonNum)
    {
        switch (buttonNum)
        {
            //отдых
            case 1:
                //если отдых не в откате
                if (FesteSittingCooldown == 0)
                {
                    playerFeste.Play(festeSit, false);

                    PlayerTurn = false;
                    FesteSittingCooldown = 2;

                    LazyAction = true;
                    PauseTime = Time.time;

                    // Only the cap rises; the player must run to heal toward it.
                    FesteMaxHealth += 3;

                    if (LazyShield == false)
                    {
                        // Damage uses AdditionalDamage as it stands now, e.g. 3 after two jumps.
                        LazyHealth -= 1 + AdditionalDamage;
                        bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1020), "+3"), "-" + (1 + AdditionalDamage));
                        playerLazy.Play(lazyTakeDamage, false);
                    }
                    else
                    {
                        bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1020), "+3"), ClerkGame.GetText(1004));
                    }
                }
                break;
            // + хп
            case 2:
                if (FesteRunningCooldown == 0)
                {
                    playerFeste.Play(festeRun, false);

                    FesteRunningCooldown = 2;

                    LazyAction = true;
                    PauseTime = Time.time;

                    PlayerTurn = false;

                    FesteHealth += 1 + AdditionalHeal;

                    // The heal is cut to FesteMaxHealth, but the status still shows the full 1
                    // plus AdditionalHeal.
                    if (FesteHealth > FesteMaxHealth)
                        FesteHealth = FesteMaxHealth;

                    if (LazyShield == false)
                    {
                        LazyHealth -= 1 + AdditionalDamage;

                        bossFightUI.ChangeFighterStatus("+" + (1 + AdditionalHeal), "-" + (1 + AdditionalDamage));
                        
                        playerLazy.Play(lazyTakeDamage, false);
                    }
                    else
                    {
                        bossFightUI.ChangeFighterStatus("+" + (1 + AdditionalHeal), ClerkGame.GetText(1004));
                    }
                }
                break;
            // + урон
            case 3:
                if (FesteJumpingCooldown == 0)
                {
                    playerFeste.Play(festeJump, false);

                    FesteJumpingCooldown = 3;

                    LazyAction = true;
                    PauseTime = Time.time;

                    PlayerTurn = false;

                    if (LazyShield == false)
                    {
                        LazyHealth -= 1 + AdditionalDamage;
                        bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1021), "+1"), "-" + (1 + AdditionalDamage));

                        playerLazy.Play(lazyTakeDamage, false);
                    }
                    else
                    {
                        bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1021), "+1"), ClerkGame.GetText(1004));
                    }

                    // Incremented after the hit, so a jump's bonus applies from the next move on.
                    ++AdditionalDamage;
                }
                break;
            // + хп при хилке
            case 4:
                playerFeste.Play(festeTurns, false);

                LazyAction = true;
                PauseTime = Time.time;

                PlayerTurn = false;

                if (LazyShield == false)
                {
                    LazyHealth -= 1 + AdditionalDamage;
                    bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1022), "+1"), "-" + (1 + AdditionalDamage));
                    playerLazy.Play(lazyTakeDamage, false);
                }
                else
                {
                    bossFightUI.ChangeFighterStatus(string.Format(ClerkGame.GetText(1022), "+1"), ClerkGame.GetText(1004));
                }

                // As with the jump, the new heal bonus counts only for later runs.
                ++AdditionalHeal;
                break;

            //отладка для God Mode
            case 99:
                // Instant win; activate is cleared before Complete, so the HUD update at the end
                // of this method is skipped.
                playerFeste.Play(festeIdle, false);
                playerLazy.Play(lazyIdle, false);

                PlayerTurn = false;
                LazyAction = false;
                bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);

                activate = false;
                BossFightHUD.SetActive(false);

                LazyHealth = 0;

                forkGameDirector.nextActWay = winWay;          //Победа
                Complete();

                break;
        }

        // Runs only when a move ended the turn; it also pushes a raised maximum health to Feste's
        // bar.
        if (activate == true && PlayerTurn == false)
        {
            bossFightUI.HideButtons();
            bossFightUI.Fighter1SetHealth(FesteHealth);
            bossFightUI.Fighter1SetMaxHealth(FesteMaxHealth);
            bossFightUI.Fighter2SetHealth(LazyHealth);
        }
    }

    /// <summary>
    /// Ready buttons show the current damage, and for running also the heal, so labels follow the
    /// stacking bonuses. Buttons on cooldown show the turns left and get false as the second
    /// argument.
    /// </summary>
    private void UpdateButtonText()
    {
        //фигня со временем до следующего использования способности

        if (FesteSittingCooldown == 0)      //Сесть
        {
            bossFightUI.Button1SetText(string.Format(ClerkGame.GetText(1013).Replace("\\n", "\n"), 1 + AdditionalDamage), true);
        }
        else
        {
            bossFightUI.Button1SetText(string.Format(ClerkGame.GetText(1014).Replace("\\n", "\n"), FesteSittingCooldown), false);
        }

        if (FesteRunningCooldown == 0)      //Бегом
        {
            bossFightUI.Button2SetText(string.Format(ClerkGame.GetText(1015).Replace("\\n", "\n"), 1 + AdditionalDamage, 1 + AdditionalHeal), true);
        }
        else
        {
            bossFightUI.Button2SetText(string.Format(ClerkGame.GetText(1016).Replace("\\n", "\n"), FesteRunningCooldown), false);
        }

        if (FesteJumpingCooldown == 0)      //Прыжком
        {
            bossFightUI.Button3SetText(string.Format(ClerkGame.GetText(1017).Replace("\\n", "\n"), 1 + AdditionalDamage), true);
        }
        else
        {
            bossFightUI.Button3SetText(string.Format(ClerkGame.GetText(1018).Replace("\\n", "\n"), FesteJumpingCooldown), false);
        }

        // Turns has no cooldown, so its button always gets true.
        bossFightUI.Button4SetText(string.Format(ClerkGame.GetText(1019).Replace("\\n", "\n"), 1 + AdditionalDamage), true);   //Обороты
    }

    void Update()
    {
        //если сцена активирована
        if (activate == true)
        {
            // Captured before the idle clips below start, so the last block sees the same value
            // within this frame.
            bool animationsAreFinished = !playerFeste.IsPlaying && !playerLazy.IsPlaying;

            if (PauseTime > 0.0f && animationsAreFinished)
            {
                // While Lazy is feigning death, the fake-death clip stays on instead of idle.
                if (LazyShield == false)
                    playerLazy.Play(lazyIdle, false);

                playerFeste.Play(festeIdle, false);
            }

            //проверка на победу/поражение
            if (FesteHealth <= 0 || LazyHealth <= 0)
            {
                // Unlike the turn step, this check does not wait for clips, so a fight ends in the
                // same frame a side drops to zero. If both drop together, both branches run and
                // winWay is the value left set.
                PlayerTurn = false;
                LazyAction = false;
                bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
                PauseTime = 0.0f;

                activate = false;
                BossFightHUD.SetActive(false);

                playerFeste.Play(festeIdle, false);
                playerLazy.Play(lazyIdle, false);

                if (FesteHealth <= 0)
                {
                    FesteHealth = 0;
                    forkGameDirector.nextActWay = loseWay;          //Поражение
                    Complete();
                }
                    
                if (LazyHealth <= 0)
                {
                    LazyHealth = 0;
                    forkGameDirector.nextActWay = winWay;          //Победа
                    Complete();
                }
            }

            // вернулись к игре (пауза для обработки экрана завершения боя
            if (PauseTime > 0.0f && animationsAreFinished)
            {
                // Zeroing first means each move leads to one step; LazyTurn sets it again for the
                // step that returns the buttons.
                PauseTime = 0.0f;
                bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
                UpdateButtonText();

                // Rechecked because the end-of-fight block may have just cleared activate.
                if (activate == true)
                {
                    if (LazyAction == true)
                    {
                        LazyTurn();
                    }
                    else
                    {
                        PlayerTurn = true;
                        bossFightUI.ShowButtons();
                    }
                }
            }
        }
    }

    public void ResetState()
    {
    }

    public void Pause()
    {
        // No cutscenes
    }

    public void Play(string callbackObject, string callbackFunction, bool fastForward)
    {
        // Всегда нужно устанавливать!
        this.callbackObject = callbackObject;
        this.callbackFunction = callbackFunction;

        // Fast-forward skips the fight and leaves forkGameDirector.nextActWay as it was.
        if (fastForward)
        {
            // If a parent is inactive, SetActive cannot make this object active in the hierarchy,
            // and the error is logged.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);

                if (!gameObject.activeInHierarchy)
                {
                    Debug.LogErrorFormat("gameObject '{0}' is not active", gameObject.name);
                }
            }

            Complete();
        }
        else
        {
            BossFightActivate();
        }
    }

    /// <summary>
    /// Reached from fast-forward, instant win and the end-of-fight check. It deactivates the
    /// object, which stops Update.
    /// </summary>
    public void Complete()
    {
        gameObject.SetActive(false);

        // Сообщение колбэку о завершении
        if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
        {
            // The callback runs only when both the object name and the method name are non-empty.
            GameObject.Find(callbackObject).SendMessage(callbackFunction);
        }
    }

    public string GetName()
    {
        return name;
    }
}
