/*
 * Runs a turn-based fight in which the player moves for Madlen through four buttons and LynRyne
 * answers automatically. Play starts the fight through BossFightActivate, which resets health and
 * cooldowns and shows the buttons. ButtonPressed applies a player move, starts its animations and
 * hands the turn over by clearing PlayerTurn, setting LynRyneAction and stamping PauseTime. Update
 * waits until both local cutscene players stop, checks for a defeat, and then either runs
 * LynRyneTurn or gives the buttons back. LynRyneTurn takes the first action it can in a fixed
 * priority order and ticks both fighters' cooldowns. Complete hides the object and sends the
 * stored callback message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossFight3 : MonoBehaviour, IAct
{
    /// <summary>
    /// Gates Update; it is cleared when the fight ends, so a finished fight no longer advances.
    /// </summary>
    bool activate = false;
    /// <summary>
    /// These starting values are replaced in BossFightActivate, where Madlen gets 30 max and 25
    /// current health and LynRyne gets 20.
    /// </summary>
    int MadlenHealthMax = 25;
    int MadlenHealth;
    int LynRyneHealthMax = 15;
    int LynRyneHealth;

    [Header("Characters")]
    public GameObject ObjMadlen;
    public GameObject ObjLynRyne;

    [Header("Madlen's Animations")]
    public CutsceneDesc MadlenPrepareToScream = null;
    public CutsceneDesc MadlenScream = null;
    public CutsceneDesc MadlenHeal = null;
    public CutsceneDesc MadlenRage = null;
    public CutsceneDesc MadlenBabyHold = null;
    public CutsceneDesc MadlenTakeDamage = null;
    public CutsceneDesc MadlenIdle = null;
    public CutsceneDesc MadlenSummon1 = null;
    public CutsceneDesc MadlenSummon2 = null;
    public CutsceneDesc MadlenSummon3 = null;
    /// <summary>
    /// Scream takes two presses of button 2: the first press sets this flag and spends the turn,
    /// and the second press does the damage.
    /// </summary>
    bool MadlenPrepare = false;
    /// <summary>
    /// Madlen's cooldowns count LynRyne turns, because they are only decremented at the end of
    /// LynRyneTurn. Zero means the move is available.
    /// </summary>
    int MadlenHealCooldown = 2;
    int MadlenScreamCooldown = 2;
    int MadlenSummonCooldown = 8;
    /// <summary>
    /// Each summoned child raises Madlen's damage. Button 1 deals 2*(1+n) and the scream deals
    /// 8*(1+n); with n=2 that is 6 and 24.
    /// </summary>
    int MadlenSummonChild = 0;
    int MadlenSummonChildMax = 3;

    public CutsceneDesc Summon1 = null;
    public CutsceneDesc Summon2 = null;
    public CutsceneDesc Summon3 = null;

    [Header("LynRyne's Animations")]
    public CutsceneDesc LynRyneIdle = null;
    public CutsceneDesc LynRyneIgnore = null;
    public CutsceneDesc LynRyneTakeDamage = null;
    public CutsceneDesc LynRyneAttack = null;
    public CutsceneDesc LynRyneSpecialAttack = null;
    public CutsceneDesc LynRyneTease = null;
    public ForkGameDirector forkGameDirector = null;

    /// <summary>
    /// Written to forkGameDirector.nextActWay just before Complete, so it selects the branch that
    /// follows a win or a loss.
    /// </summary>
    public int winWay = -1;
    public int loseWay = -1;

    /// <summary>
    /// While set, the player's next attack deals no damage. LynRyneTurn clears it at its start, so
    /// it covers exactly one player move.
    /// </summary>
    bool LynRyneShield = false;
    int LynRyneShieldCooldown = 3;
    int LynRynePowerAttackCooldown = 5;
    int LynRyneStealCooldown = 4;
    /// <summary>
    /// True while LynRyne still owes an action. Each AI branch clears it, so at most one action
    /// runs per turn, and Update reads it to decide whose turn comes next.
    /// </summary>
    bool LynRyneAction = true;

    /// <summary>
    /// A nonzero value means a move has been made and Update should act once both animations have
    /// finished.
    /// </summary>
    float PauseTime = 0;

    int ChangeHealth = 0;

    bool PlayerTurn = true;

    [Header("UI")]
    public GUIStyle TextStyle = null;

	public GameObject BossFightHUD;
    private BossFightUI bossFightUI;


    CutscenePlayerLocal playerLynRyne = null;
    CutscenePlayerLocal playerMadlen = null;

    string callbackObject;
    string callbackFunction;

    /// <summary>
    /// Two separate CutscenePlayerLocal components let each character's animation be played and
    /// polled on its own. The object then stays inactive until Play activates it.
    /// </summary>
    void Awake()
    {
        playerLynRyne = gameObject.AddComponent<CutscenePlayerLocal>();
        playerMadlen = gameObject.AddComponent<CutscenePlayerLocal>();

        gameObject.SetActive(false);
    }

    public void BossFightActivate()
    {
        gameObject.SetActive(true);

        activate = true;

        bossFightUI = BossFightHUD.GetComponent<BossFightUI>();
        bossFightUI.gameObject.SetActive(true);

        bossFightUI.ChangeFighterStatus("", "");

        MadlenHealthMax = 30;
        MadlenHealth = MadlenHealthMax - 5;

        bossFightUI.Fighter1SetName(ClerkGame.GetText( 1002 ));
        bossFightUI.Fighter1SetMaxHealth(MadlenHealthMax);
        bossFightUI.Fighter1SetHealth(MadlenHealth);

        LynRyneHealthMax = 20; 
        LynRyneHealth = LynRyneHealthMax;

        bossFightUI.Fighter2SetName(ClerkGame.GetText(1080));
        bossFightUI.Fighter2SetMaxHealth( LynRyneHealthMax );
        bossFightUI.Fighter2SetHealth(LynRyneHealth);

        PlayerTurn = true;
        LynRyneShield = false;
        LynRyneAction = true;
        MadlenPrepare = false;
        // Set to 0 rather than the field's 2, so heal can be used on the first turn.
        MadlenHealCooldown = 0;
        MadlenScreamCooldown = 2;
        MadlenSummonCooldown = 8;
        MadlenSummonChild = 0;
        LynRyneShieldCooldown = 3;
        LynRynePowerAttackCooldown = 5;
        LynRyneStealCooldown = 4;
        
        bossFightUI.ShowButtons();
        UpdateButtonText();
    }

    void LynRyneTurn()
    {
        // LynRyne's cooldowns tick before any choice. Steal starts at 4 and fires on the 4th turn,
        // power starts at 5 and fires on the 5th, and shield starts at 3 and becomes ready on the
        // 3rd.
        if (LynRyneShieldCooldown > 0) LynRyneShieldCooldown--;
        if (LynRyneStealCooldown > 0) LynRyneStealCooldown--;
        if (LynRynePowerAttackCooldown > 0) LynRynePowerAttackCooldown--;

        if (LynRyneShield)
        {
            LynRyneShield = false;

            playerLynRyne.Play(LynRyneIdle, false);
        }

        // The steal moves 3 points of max health from Madlen to LynRyne and clamps Madlen's
        // current health to the new max. For example, a max of 30 and health of 28 become 27 and
        // 27. LynRyne's current health is not raised.
        if (LynRyneAction && LynRyneStealCooldown == 0)//Кража НР
        {
            LynRyneHealthMax += 3;
            MadlenHealthMax -= 3;
            if (MadlenHealthMax < 0) MadlenHealthMax = 0;
            if (MadlenHealth > MadlenHealthMax) MadlenHealth = MadlenHealthMax;

            bossFightUI.ChangeFighterStatus( "", ClerkGame.GetText( 1070 ) );
        
            playerLynRyne.Play(LynRyneTease, false);
            playerMadlen.Play(MadlenRage, false);
            LynRyneAction = false;

            Debug.Log("Лин-Райн крадет ХП у Мадлен");
            LynRyneStealCooldown = 4;
        }

        // If the steal already used this turn, this branch is skipped. Its cooldown stays at 0
        // because the decrement only runs above 0, so it fires on the next turn.
        if (LynRyneAction && LynRynePowerAttackCooldown == 0)
        {
            // Removes 80% of Madlen's current health, rounded. A health of 20 gives -16 and leaves
            // 4.
            ChangeHealth = -Mathf.RoundToInt(MadlenHealth * 0.8f);
			bossFightUI.ChangeFighterStatus( ChangeHealth.ToString(), "" );
	        MadlenHealth += ChangeHealth;
        
            playerMadlen.Play(MadlenRage, false);
            playerLynRyne.Play(LynRyneSpecialAttack, false);
            LynRyneAction = false;

            Debug.Log("Лин-Райн проводит мощную атаку");
            LynRynePowerAttackCooldown = 6;
        }

        // The shield is only chosen while Madlen has more than 5 health. It heals 40% of LynRyne's
        // max, rounded: a max of 20 gives 8, capped at the max.
        if (LynRyneAction && LynRyneShieldCooldown == 0 && !LynRyneShield && MadlenHealth > 5)//Щит
        {
            ChangeHealth = Mathf.RoundToInt(LynRyneHealthMax * 0.4f);
			bossFightUI.ChangeFighterStatus( "", ChangeHealth.ToString() );
	        LynRyneHealth += ChangeHealth;
	        if (LynRyneHealth > LynRyneHealthMax) LynRyneHealth = LynRyneHealthMax;
	        LynRyneShield = true;

			playerLynRyne.Play(LynRyneIgnore, false);
			LynRyneShieldCooldown = 4;
            LynRyneAction = false;

            Debug.Log("Лин-Райн игнорит следующую атаку");
        }

        if (LynRyneAction)//Атака
        {
            // The integer overload of Random.Range excludes its upper bound, so the damage is 1 to
            // 3.
            ChangeHealth = -Mathf.RoundToInt(UnityEngine.Random.Range(1, 4));
			bossFightUI.ChangeFighterStatus( ChangeHealth.ToString(), "" );
	        MadlenHealth += ChangeHealth;
        
            playerMadlen.Play(MadlenTakeDamage, false);
            playerLynRyne.Play(LynRyneAttack, false);
            LynRyneAction = false;

            Debug.Log("Лин-Райн атакует на 1-3 единицы");
        }

        // Starts the wait for these animations. LynRyneAction is now false, so Update will hand
        // the turn back to the player.
        PauseTime = Time.time;
        
        bossFightUI.Fighter1SetHealth(MadlenHealth);
        bossFightUI.Fighter1SetMaxHealth(MadlenHealthMax);
        bossFightUI.Fighter2SetHealth(LynRyneHealth);
        bossFightUI.Fighter2SetMaxHealth(LynRyneHealthMax);

        // Madlen's cooldowns tick here, once per round. A heal at turn t sets 2, so heal stays
        // unavailable at t+1 and returns at t+2.
        if (MadlenScreamCooldown > 0) MadlenScreamCooldown--;
        if (MadlenSummonCooldown > 0) MadlenSummonCooldown--;
        if (MadlenHealCooldown > 0) MadlenHealCooldown--;
    }

    /// <summary>
    /// Buttons 1 to 4 are player moves and 99 forces a win. A move that is still on cooldown
    /// changes nothing, so PlayerTurn stays true and the buttons stay shown.
    /// </summary>
    public void ButtonPressed(int buttonNum)
    {
        switch (buttonNum)
        {
            case 1:

                if (!LynRyneShield)
                {
                    ChangeHealth = -(2 * ( 1 + MadlenSummonChild )); 
					bossFightUI.ChangeFighterStatus( "", ChangeHealth.ToString() );
	                LynRyneHealth += ChangeHealth;

	                playerLynRyne.Play(LynRyneTakeDamage, false);
                }
                else
                {
                    bossFightUI.ChangeFighterStatus( "", ClerkGame.GetText( 1004 ) );
                }

                playerMadlen.Play(MadlenBabyHold, false);
                // A basic attack cancels a scream that was prepared earlier.
                MadlenPrepare = false;

                LynRyneAction = true;
                PlayerTurn = false;
                PauseTime = Time.time;

                break;
            
            case 2:

                // The cooldown is reset only after the real scream. The preparing press still
                // spends the turn through the shared lines after this if-else.
                if (MadlenScreamCooldown == 0)
                {
                    if (!MadlenPrepare)
                    {
                        playerMadlen.Play(MadlenPrepareToScream, false);
						bossFightUI.ChangeFighterStatus( ClerkGame.GetText( 1003 ), "" );
                        MadlenPrepare = true;
                    }
                    else
                    {
                        if (!LynRyneShield)
                        {
							ChangeHealth = -( 8 * (1 + MadlenSummonChild));
							bossFightUI.ChangeFighterStatus( "", ChangeHealth.ToString() );
	                        LynRyneHealth += ChangeHealth;

	                        playerLynRyne.Play(LynRyneTakeDamage, false);
                        }
                        else
                        {
	                        bossFightUI.ChangeFighterStatus( "", ClerkGame.GetText( 1004 ) );
                        }

                        playerMadlen.Play(MadlenScream, false);
                        MadlenPrepare = false;
                        MadlenScreamCooldown = 2;
                    }
                        
                    PlayerTurn = false;
                    LynRyneAction = true;
                    PauseTime = Time.time;
                }

                break;
            
            case 3:

                if (MadlenHealCooldown == 0)
                {
                    // The integer overload gives a heal of 3 to 5, clamped to Madlen's max.
                    ChangeHealth = Mathf.RoundToInt(Random.Range(3, 6));
					bossFightUI.ChangeFighterStatus( "+" + ChangeHealth.ToString(), "" );
			        MadlenHealth += ChangeHealth;
                    if (MadlenHealth > MadlenHealthMax) MadlenHealth = MadlenHealthMax;
	                playerMadlen.Play(MadlenHeal, false);
                    MadlenHealCooldown = 2;
                    MadlenPrepare = false;

                    PlayerTurn = false;
                    LynRyneAction = true;
                    PauseTime = Time.time;
                }

                break;
            
            case 4:

                // A summon is allowed once the starting cooldown of 8 has run out, then every 2
                // rounds, up to 3 children.
                if (MadlenSummonCooldown == 0 && MadlenSummonChild < MadlenSummonChildMax)
                {
                    MadlenSummonCooldown = 2;
                    MadlenSummonChild++;

                    if (MadlenSummonChild == 1)
                    {
	                    playerMadlen.Play(MadlenSummon1, false);
	                    // The summoned child plays on the global CutscenePlayer, which Update does
	                    // not poll; Update only waits on the two local players.
	                    CutscenePlayer.Instance.Play(Summon1, false);
                        // Replacing MadlenIdle makes every later return to idle show the current
                        // summon pose.
                        MadlenIdle = MadlenSummon1;
                    }

                    if (MadlenSummonChild == 2)
                    {
	                    playerMadlen.Play(MadlenSummon2, false);
	                    CutscenePlayer.Instance.Play(Summon2, false);
                        MadlenIdle = MadlenSummon2;
                    }

                    if (MadlenSummonChild == 3)
                    {
	                    playerMadlen.Play(MadlenSummon3, false);
	                    CutscenePlayer.Instance.Play(Summon3, false);
                        MadlenIdle = MadlenSummon3;
                    }
                    
                    MadlenPrepare = false;
                    PlayerTurn = false;
                    LynRyneAction = true;
                    PauseTime = Time.time;
                }

                break;
            
            // Ends the fight as a win at once. Setting LynRyneHealth to 0 and clearing activate
            // keeps Update from running further turns.
            case 99://Победа

                playerMadlen.Play(MadlenIdle, false);
                playerLynRyne.Play(LynRyneIdle, false);
                PlayerTurn = false;
                LynRyneAction = false;
                bossFightUI.ChangeFighterStatus( "", "" );
                activate = false;
                BossFightHUD.SetActive(false);
                LynRyneHealth = 0;

                forkGameDirector.nextActWay = winWay;
                Complete();

                break;
        }


        // Only a move that actually spent the turn hides the buttons. After case 99, activate is
        // false, so this block is skipped.
        if (activate && !PlayerTurn)
        {
            bossFightUI.HideButtons();
            bossFightUI.Fighter1SetHealth(MadlenHealth);
            bossFightUI.Fighter2SetHealth(LynRyneHealth);
        }
    }

    /// <summary>
    /// Fills the four button labels from localized texts. Literal "\n" sequences in those texts
    /// become real line breaks, and the damage figures use the same formulas as ButtonPressed.
    /// </summary>
    void UpdateButtonText()
    {
		bossFightUI.Button1SetText( string.Format( ClerkGame.GetText(1071).Replace( "\\n", "\n" ), 2 * (1 + MadlenSummonChild) ), true );

        if( MadlenScreamCooldown == 0 )
        {
            if( MadlenPrepare )
            {
				bossFightUI.Button2SetText( string.Format( ClerkGame.GetText(1072).Replace( "\\n", "\n" ), 8 * (1 + MadlenSummonChild)), true );
			}
            else
            {
				bossFightUI.Button2SetText( string.Format( ClerkGame.GetText(1073).Replace( "\\n", "\n" ), 8 * (1 + MadlenSummonChild)), true );
			}
        }
        else
        {
			bossFightUI.Button2SetText( string.Format( ClerkGame.GetText( 1074 ).Replace( "\\n", "\n" ), MadlenScreamCooldown), false );
		}

        if (MadlenHealCooldown == 0)
        {
			bossFightUI.Button3SetText( ClerkGame.GetText(1075).Replace( "\\n", "\n" ), true );
		}
        else
        {
			bossFightUI.Button3SetText( string.Format( ClerkGame.GetText( 1076 ).Replace("\\n", "\n"), MadlenHealCooldown ), false);
		}

        if (MadlenSummonCooldown == 0)
        {
			bossFightUI.Button4SetText(ClerkGame.GetText( 1077 ).Replace( "\\n", "\n" ), true );
		}
        else
        {
			bossFightUI.Button4SetText( string.Format( ClerkGame.GetText( 1078 ).Replace( "\\n", "\n" ), MadlenSummonCooldown), false );
		}

        // Once all children are summoned, this overwrites the label set above and disables button
        // 4 whatever its cooldown.
        if (MadlenSummonChild == MadlenSummonChildMax)
        {
			bossFightUI.Button4SetText( ClerkGame.GetText( 1079 ), false );
		}
    }

    /// <summary>
    /// Both blocks wait for the same condition. The first ends the fight on a defeat and sets
    /// PauseTime to 0, which makes the second block skip. Otherwise the second block starts the
    /// next turn.
    /// </summary>
    void Update()
    {
        if (activate)
        {
            if (0 < PauseTime && !playerMadlen.IsPlaying && !playerLynRyne.IsPlaying)
            {
                playerMadlen.Play(MadlenIdle, false);
                // While the shield is up, LynRyne keeps the Ignore pose instead of idle.
                if (!LynRyneShield) playerLynRyne.Play(LynRyneIdle, false);

                if (MadlenHealth <= 0 || LynRyneHealth <= 0)
                {
                    PauseTime = 0;
                    PlayerTurn = false;
                    LynRyneAction = false;
                    bossFightUI.ChangeFighterStatus( "", "" );
                    activate = false;
                    playerMadlen.Play(MadlenIdle, false);
                    playerLynRyne.Play(LynRyneIdle, false);
                    BossFightHUD.SetActive(false);

                    if (MadlenHealth <= 0)
                    {
                        MadlenHealth = 0;

                        forkGameDirector.nextActWay = loseWay;
                        Complete();
                    }

                    if (LynRyneHealth <= 0)
                    {
                        LynRyneHealth = 0;

                        forkGameDirector.nextActWay = winWay;
                        Complete();
                    }
                }
            }

            if (0 < PauseTime && !playerMadlen.IsPlaying && !playerLynRyne.IsPlaying)
            {
                // Reset before LynRyneTurn, which stamps PauseTime again, so the AI's animations
                // get their own wait.
                PauseTime = 0;
                bossFightUI.ChangeFighterStatus( "", "" );

                UpdateButtonText();

                if (activate)
                {
                    if (LynRyneAction)
                    {
                        LynRyneTurn();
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
    }

    /// <summary>
    /// Stores the callback for Complete. With fastForward the fight is skipped: the object is
    /// activated and Complete runs at once.
    /// </summary>
    public void Play(string callbackObject, string callbackFunction, bool fastForward)
    {
        this.callbackObject = callbackObject;
        this.callbackFunction = callbackFunction;

        if (fastForward)
        {
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
                if (!gameObject.activeInHierarchy)
                    Debug.LogErrorFormat("gameObject '{0}' is not active", name);
            }

            Complete();
        }
        else
        {
            BossFightActivate();
        }
    }

    /// <summary>
    /// Deactivates the fight, then, if both callback names are set, finds that object by name and
    /// sends it the message.
    /// </summary>
    public void Complete()
    {
        gameObject.SetActive(false);

        // Callback
        if (!string.IsNullOrEmpty(callbackObject) && !string.IsNullOrEmpty(callbackFunction))
        {
            GameObject.Find(callbackObject).SendMessage(callbackFunction);
        }
    }

    public string GetName()
    {
        return name;
    }
}
