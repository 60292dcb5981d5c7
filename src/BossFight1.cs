/*
 * Runs a turn-based duel between Feste, whose moves come from four UI buttons, and Madlen, whose
 * moves follow a fixed priority list. It reports the result through forkGameDirector.nextActWay
 * and a named callback. Play is the entry point: it stores the callback target and either
 * completes at once or calls BossFightActivate, which resets all health and cooldown fields and
 * shows the buttons. A successful button press applies Feste's move, starts clips on the two
 * CutscenePlayerLocal components, sets MadlenAction and stamps PauseTime. Update waits until both
 * clip players are idle, then ends the fight, runs MadlenTurn or hands the buttons back, so turns
 * alternate through the shared MadlenAction, PlayerTurn and PauseTime fields.
 */
using UnityEngine;

public class BossFight1 : MonoBehaviour, IAct
{
    /// <summary>
    /// True from BossFightActivate until the fight ends; Update does nothing while it is false, and
    /// ButtonPressed reads it so a finishing move leaves the HUD alone.
    /// </summary>
    private bool activate = false;

    [Header("Characters")]
    public GameObject ObjFeste;         //должен быть включён в иерархии!
    private int FesteHealth = 10;
    /// <summary>
    /// Set by the ignore button; while true, Madlen's scream and rage deal no damage. MadlenTurn
    /// clears it at its end, so it covers exactly one Madlen turn.
    /// </summary>
    private bool FesteShield = false;

    public GameObject ObjMadlen;        //должен быть включён в иерархии!
    private int MadlenHealth = 20;
    /// <summary>
    /// First half of the two-turn scream: one Madlen turn sets it, and her next turn releases the
    /// scream and clears it.
    /// </summary>
    private bool MadlenPrepare = false;
    private int MadlenHealCooldown = 0;

    /// <summary>
    /// Set false by every move that ends Feste's turn; Update sets it back to true only when Madlen
    /// has no move pending.
    /// </summary>
    private bool PlayerTurn = true;

    [Header("Madlen's Animations")]

    public CutsceneDesc madlenPrepareToScream;
    public CutsceneDesc madlenScream;
    public CutsceneDesc madlenHeal;
    public CutsceneDesc madlenRage;
    public CutsceneDesc madlenTakeCateyed;
    public CutsceneDesc madlenTakeCry;
    public CutsceneDesc madlenIdle;

    [Header("Feste's Animations")]

    public CutsceneDesc festeTakeScream;
    public CutsceneDesc festeTakeRage;
    public CutsceneDesc festeIgnore;
    public CutsceneDesc festeCateyed;
    public CutsceneDesc festeCry;
    public CutsceneDesc festeSleep;
    public CutsceneDesc festeIdle;

    public ForkGameDirector forkGameDirector;

    /// <summary>
    /// Both Feste cooldowns count Madlen turns, because MadlenTurn is the only place they are
    /// decremented.
    /// </summary>
    private int FesteHysteriaCooldown = 1;
    private int FesteSleepCooldown = 2;

    /// <summary>
    /// Whether Madlen still has a move to make this turn. A successful button press sets it, and
    /// the first move MadlenTurn takes clears it, which blocks the later move checks in that call.
    /// </summary>
    private bool MadlenAction = true;
    private int MadlenScreamCooldown = 2;

    [Header("UI")]
    public GUIStyle TextStyle;
    public GameObject BossFightHUD;
    private BossFightUI bossFightUI;

    /// <summary>
    /// Only its being above zero is read: it tells Update that a move was made and the next step
    /// runs once both clip players are idle.
    /// </summary>
    private float PauseTime = 0.0f;
    private int ChangeHealth = 0;

    /// <summary>
    /// Copied into forkGameDirector.nextActWay just before Complete, picking the act that follows a
    /// win or a loss.
    /// </summary>
    public int winWay = -1;
    public int loseWay = -1;

    // для проигрывания анимаций
    CutscenePlayerLocal playerFeste;
    CutscenePlayerLocal playerMadlen;

    // для результата завершения
    private string callbackObject;
    private string callbackFunction;

    private void Awake()
    {
        // Two separate players let Feste's and Madlen's clips run together and be waited on one by
        // one; the object then stays inactive until Play enables it.
        playerFeste = gameObject.AddComponent<CutscenePlayerLocal>();
        playerMadlen = gameObject.AddComponent<CutscenePlayerLocal>();

        gameObject.SetActive(false);
    }

    public void BossFightActivate()
    {
        // BossFightHUD must carry a BossFightUI component; it is fetched again on each activation.
        bossFightUI = BossFightHUD.GetComponent<BossFightUI>();

        gameObject.SetActive(true);
        activate = true;

        bossFightUI.gameObject.SetActive(true);
        // Throughout this class the first argument holds Feste-side text and the second holds
        // Madlen-side text.
        bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);

        // The starting health also serves as the bar maximum, so Feste's bar is 10 and Madlen's is
        // 20.
        FesteHealth = 10;
        bossFightUI.Fighter1SetName(ClerkGame.GetText(1001));
        bossFightUI.Fighter1SetMaxHealth(FesteHealth);
        bossFightUI.Fighter1SetHealth(FesteHealth);

        MadlenHealth = 20;
        bossFightUI.Fighter2SetName(ClerkGame.GetText(1002));
        bossFightUI.Fighter2SetMaxHealth(MadlenHealth);
        bossFightUI.Fighter2SetHealth(MadlenHealth);

        PlayerTurn = true;

        FesteShield = false;
        FesteHysteriaCooldown = 1;
        FesteSleepCooldown = 2;

        MadlenPrepare = false;
        MadlenAction = true;
        MadlenScreamCooldown = 2;
        MadlenHealCooldown = 0;

        bossFightUI.ShowButtons();
        UpdateButtonText();
    }

    /// <summary>
    /// Moves are tried in order: prepare scream, release scream, heal, rage. The first one whose
    /// condition holds clears MadlenAction and skips the rest. Cooldowns tick down before the
    /// checks.
    /// </summary>
    private void MadlenTurn()
    {
        //перезарядка действий мадлен
        if (MadlenScreamCooldown > 0)
            --MadlenScreamCooldown;

        if (MadlenHealCooldown > 0)
            --MadlenHealCooldown;

        //крик
        if (MadlenScreamCooldown == 0 && MadlenPrepare == false && MadlenAction == true)
        {
            // With the starting cooldown of 2, the first Madlen turn ticks it to 1 and the second
            // to 0, so she prepares on her second turn and screams on her third.
            MadlenPrepare = true;
            MadlenScreamCooldown = 4;
            MadlenAction = false;

            Debug.Log("Мадлен готовится к крику");

            playerMadlen.Play(madlenPrepareToScream, false);
            bossFightUI.ChangeFighterStatus(string.Empty, ClerkGame.GetText(1003));     //Мадлен готовится к крику
        }

        // Cannot fire in the same call as the preparation block, because that block has already
        // cleared MadlenAction.
        if (MadlenPrepare == true && MadlenAction == true)
        {
            //не притворяется
            if (FesteShield == false)
            {
                ChangeHealth = -4;
                FesteHealth += ChangeHealth;

                playerFeste.Play(festeTakeScream, false);
                bossFightUI.ChangeFighterStatus(ChangeHealth.ToString(), string.Empty);
            }
            else
            {
                bossFightUI.ChangeFighterStatus(ClerkGame.GetText(1004), string.Empty);     //Мадлен кричит, но Фесте не чувствует себя в опасности
            }

            MadlenPrepare = false;
            MadlenAction = false;

            playerMadlen.Play(madlenScream, false);

            Debug.Log("Мадлен кричит. 4 урона, если Фесте не притворяется.");
        }

        //лечение
        if (MadlenHealCooldown == 0 && MadlenHealth < 15 && MadlenAction == true)
        {
            // Her health must be below 15 and there is no cap, so she tops out at 17. A cooldown
            // of 6 ticks back to 0 after six more Madlen turns.
            MadlenHealth += 3;
            MadlenHealCooldown = 6;
            MadlenAction = false;

            playerMadlen.Play(madlenHeal, false);
            bossFightUI.ChangeFighterStatus(string.Empty, "+3");

            Debug.Log("Мадлен выпивает стакан воды. Лечит на 3 единиц.");
        }

        //гнев
        if (MadlenAction == true)
        {
            //не притворяется
            if (FesteShield == false)
            {
                // Unity's integer Random.Range excludes its upper bound, so this yields -1 or -2;
                // RoundToInt leaves the integer unchanged.
                ChangeHealth = -Mathf.RoundToInt(Random.Range(1, 3));
                bossFightUI.ChangeFighterStatus(ChangeHealth.ToString(), string.Empty);

                FesteHealth += ChangeHealth;

                playerFeste.Play(festeTakeRage, false);
            }

            MadlenAction = false;

            playerMadlen.Play(madlenRage, false);

            Debug.Log("Мадлен кидает случайный предмет в Фесте. Урон 1-3.");
        }

        // Clearing the shield here limits an ignore to the single Madlen turn that follows it.
        FesteShield = false;
        // Sets up a further Update step after Madlen's clips. MadlenAction is now false, so that
        // step hands the turn back to the player.
        PauseTime = Time.time;

        bossFightUI.Fighter1SetHealth(FesteHealth);
        bossFightUI.Fighter2SetHealth(MadlenHealth);

        // Ticking here means a cooldown of 2 frees the move after two Madlen turns. Hysteria
        // starts at 1, so it is first usable on Feste's second turn.
        if (FesteSleepCooldown > 0)
            --FesteSleepCooldown;
        if (FesteHysteriaCooldown > 0)
            --FesteHysteriaCooldown;
    }

    //жмякание 
    public void ButtonPressed(int buttonNum)
    {
        // Moves that end the turn set PlayerTurn false, MadlenAction true and PauseTime. Hysteria
        // or placebo pressed on cooldown changes nothing, and the player keeps the turn.
        switch (buttonNum)
        {
            //игнорирование
            case 1:
                playerFeste.Play(festeIgnore, false);

                // Shields Feste from Madlen's next turn. Update keeps Feste's ignore clip running
                // instead of idle while the shield holds.
                FesteShield = true;
                PlayerTurn = false;

                MadlenAction = true;
                PauseTime = Time.time;
                break;

            //закатывание глаз
            case 2:
                // Flat 2 damage to Madlen with no cooldown.
                MadlenHealth -= 2;
                bossFightUI.ChangeFighterStatus(string.Empty, "-2");

                playerMadlen.Play(madlenTakeCateyed, false);
                playerFeste.Play(festeCateyed, false);

                PlayerTurn = false;

                MadlenAction = true;
                PauseTime = Time.time;
                break;

            //истерика
            case 3:
                if (FesteHysteriaCooldown == 0)
                {
                    // Yields -1 to -5, since the integer upper bound is excluded.
                    ChangeHealth = -Mathf.RoundToInt(Random.Range(1, 6));
                    bossFightUI.ChangeFighterStatus(string.Empty, ChangeHealth.ToString());
 
                    MadlenHealth += ChangeHealth;

                    // Two Madlen turns must pass, so hysteria skips one player turn.
                    FesteHysteriaCooldown = 2;

                    PlayerTurn = false;

                    playerFeste.Play(festeCry, false);
                    playerMadlen.Play(madlenTakeCry, false);

                    MadlenAction = true;
                    PauseTime = Time.time;
                }
                break;

            //плацебо
            case 4:
                if (FesteSleepCooldown == 0)
                {
                    // Heals 5, capped at 10. The status still shows +5 even if the cap cuts the
                    // gain.
                    FesteHealth += 5;
                    bossFightUI.ChangeFighterStatus("+5", string.Empty);

                    playerFeste.Play(festeSleep, false);

                    // не больше 10
                    if (FesteHealth > 10)
                        FesteHealth = 10;

                    PlayerTurn = false;

                    // Four Madlen turns must pass before placebo is ready again.
                    FesteSleepCooldown = 4;

                    MadlenAction = true;
                    PauseTime = Time.time;
                }
                break;

            //отладочная для мгновенной победы
            case 99:
                // Instant win: activate is cleared before Complete, so the HUD update at the end
                // of this method is skipped.
                playerFeste.Play(festeIdle, false);
                playerMadlen.Play(madlenIdle, false);

                PlayerTurn = false;
                MadlenAction = false;
                bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);

                activate = false;
                BossFightHUD.SetActive(false);
                MadlenHealth = 0;

                forkGameDirector.nextActWay = winWay;          //Победа
                Complete();
                
                break;
        }

        // Runs only for a move that ended the turn, hiding the buttons and showing the new health
        // before Madlen acts.
        if (activate == true && PlayerTurn == false)
        {
            bossFightUI.HideButtons();
            bossFightUI.Fighter1SetHealth(FesteHealth);
            bossFightUI.Fighter2SetHealth(MadlenHealth);
        }
    }

    /// <summary>
    /// Localized texts keep line breaks as a backslash followed by n, which is turned into real
    /// newlines here. On cooldown, the alternate text is filled with the turns left and false is
    /// passed as the second argument.
    /// </summary>
    private void UpdateButtonText()
    {
        bossFightUI.Button1SetText(ClerkGame.GetText(1005).Replace("\\n", "\n"), true);
        bossFightUI.Button2SetText(ClerkGame.GetText(1006).Replace("\\n", "\n"), true);

        if (FesteHysteriaCooldown == 0)
        {
            bossFightUI.Button3SetText(ClerkGame.GetText(1007).Replace("\\n", "\n"), true);
        }
        else
        {
            bossFightUI.Button3SetText(string.Format(ClerkGame.GetText(1008).Replace("\\n", "\n"), FesteHysteriaCooldown), false);
        }

        if (FesteSleepCooldown == 0)
        {
            bossFightUI.Button4SetText(ClerkGame.GetText(1009).Replace("\\n", "\n"), true);
        }
        else
        {
            bossFightUI.Button4SetText(string.Format(ClerkGame.GetText(1010).Replace("\\n", "\n"), FesteSleepCooldown), false);
        }
    }
    void Update()
    {
        //если сцена активирована
        if (activate == true)
        {
            // Captured before the idle clips below start, so both later blocks in this frame see
            // the same value.
            bool animationsAreFinished = !playerFeste.IsPlaying && !playerMadlen.IsPlaying;

            if (PauseTime > 0.0f && animationsAreFinished)
            {
                if (FesteShield == false)
                    playerFeste.Play(festeIdle, false);

                playerMadlen.Play(madlenIdle, false);

                //проверка на победу/поражение
                if (FesteHealth <= 0 || MadlenHealth <= 0)
                {
                    // Ends the fight. PauseTime is zeroed so the next block skips, and Complete
                    // deactivates the object. If both sides are at zero, both branches run and
                    // winWay is the value left set.
                    PlayerTurn = false;
                    MadlenAction = false;
                    PauseTime = 0.0f;
                    bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);

                    activate = false;

                    playerFeste.Play(festeIdle, false);
                    playerMadlen.Play(madlenIdle, false);

                    BossFightHUD.SetActive(false);

                    if (FesteHealth <= 0)
                    {
                        forkGameDirector.nextActWay = loseWay;          //Поражение
                        Complete();
                    }

                    if (MadlenHealth <= 0)
                    {
                        //нет отрицательных хп
                        MadlenHealth = 0;

                        forkGameDirector.nextActWay = winWay;          //Победа
                        Complete();
                    }
                }
            }

            // вернулись к игре (пауза для обработки экрана завершения боя
            if (PauseTime > 0.0f && animationsAreFinished)
            {
                // PauseTime is zeroed first, so each move leads to one step; MadlenTurn sets it
                // again for the step that hands back the buttons.
                PauseTime = 0.0f;
                bossFightUI.ChangeFighterStatus(string.Empty, string.Empty);
                UpdateButtonText();

                // Rechecked because the block above may have just ended the fight.
                if (activate == true)
                {
                    if (MadlenAction == true)
                    {
                        MadlenTurn();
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

    // If FastForward is true - battle will be autocompleted
    public void Play(string callbackObject, string callbackFunction, bool fastForward)
    {
        // Всегда нужно устанавливать!
        this.callbackObject = callbackObject;
        this.callbackFunction = callbackFunction;

        // Fast-forward skips the fight and leaves forkGameDirector.nextActWay as it was.
        if (fastForward)
        {
            // If a parent is inactive, SetActive cannot make the object active in the hierarchy,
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
            // Expects a scene object named "Pause Button" with a PauseButton component; fullscreen
            // gameplay is set here and cleared in Complete.
            var pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
            pauseButton.SetFullscreenGameplay(true);

            BossFightActivate();
        }
    }

    /// <summary>
    /// Reached from fast-forward, instant win and the end-of-fight check. It deactivates the
    /// object, which stops Update.
    /// </summary>
    public void Complete()
    {
        var pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
        pauseButton.SetFullscreenGameplay(false);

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
