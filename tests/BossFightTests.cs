/*
 * Builds one of the three boss fights (BossFight1, 2 or 3) with reflection. The fight gets its
 * cutscenes and tagged characters. It also gets a HUD whose fields are filled with child objects,
 * and a fork with a win way and a lose way. The tests then press buttons through
 * BossFightUI.ButtonPressed and step frames until the buttons return or the HUD goes off. Along
 * the way they check the HUD texts, animator states, health and which way the fork plays. The
 * static fields hold the current scene's pieces, so every test calls Build first, and each Build
 * replaces them.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Func = System.Func<int>;
using Type = System.Type;

public class BossFightTests
{
	/// <summary>
	/// These are shared by the helpers and replaced by each Build. xUnit runs one class's tests one
	/// after another, so the tests don't share them at the same time.
	/// </summary>
	static Hud h;
	static BossFightUI ui;
	static ForkGameDirector fork;
	static Gameplay win, lose;
	static GameObject fight;
	static Button[] btn;

	// The fight act under a SceneController (a GameDirector) whose next act is the fork (ways: win, lose).
	// Feste's and Lyn-Ryne's animations take 1 s, the others' 0.5 s, so a turn has to wait for both players.
	static T Build<T>(bool fastForward = false) where T : MonoBehaviour
	{
		// The engine and the scripts' statics are reset and Random is seeded with 1, so the same
		// presses meet the same rolls in every run.
		Host.Reset();
		Random.InitState(1);
		h = Host.Chapter();
		T f = Host.Add<T>("Fight", h.Root);
		fight = f.gameObject;
		// Each public field of the fight is filled by its name and type. A CutsceneDesc field gets
		// a one-stage cutscene that plays an animation named as the field on the character the
		// name points to. A field whose name starts with "Obj" gets that character's object.
		foreach (FieldInfo fi in typeof(T).GetFields())
		{
			// The first match wins, in the order feste, lazy, lyn, and any other name goes to
			// Madlen: "festeIdle" gives "Feste", "madlenRage" gives "Madlen".
			string n = fi.Name, l = n.ToLower(), tag = l.Contains("feste") ? "Feste" : l.Contains("lazy") ? "Lazy" : l.Contains("lyn") ? "LynRyne" : "Madlen";
			if (fi.FieldType == typeof(CutsceneDesc))
				fi.SetValue(f, Host.Cutscene(n, new CutsceneDesc.Stage { Tag = tag, Function = "Anim", String = n, Delay = l.Contains("idle") || l.StartsWith("madlensummon") ? 0 : tag == "Feste" || tag == "LynRyne" ? 1 : 0.5f }));
			else if (n.StartsWith("Obj"))
				fi.SetValue(f, Host.Add<Animator>(tag, h.Root, tag).gameObject.AddComponent<Character>().gameObject);
		}
		ui = Host.Add<BossFightUI>("HUD", h.Root);
		// The HUD starts off; Wait and Fight take its being off as the end of the fight.
		ui.gameObject.SetActive(false);
		// Every BossFightUI field of a component type gets a child named as the field. GameObject
		// fields get a Button's object, so Button1 to Button4 hold the objects whose Buttons btn
		// reads.
		foreach (FieldInfo fi in typeof(BossFightUI).GetFields())
		{
			Type t = fi.FieldType == typeof(GameObject) ? typeof(Button) : fi.FieldType;
			if (!typeof(Component).IsAssignableFrom(t)) continue;
			GameObject g = Host.Make(fi.Name, ui.transform);
			Component c = g.AddComponent(t);
			fi.SetValue(ui, c is Button ? c.gameObject : (object)c);
		}
		// BossFightObj, being a GameObject field, got a button child in the loop; it is pointed at
		// the fight here.
		ui.BossFightObj = fight;
		btn = new[] { ui.Button1, ui.Button2, ui.Button3, ui.Button4 }.Select(b => b.GetComponent<Button>()).ToArray();
		win = Host.Add<Gameplay>("Win", h.Root);
		lose = Host.Add<Gameplay>("Lose", h.Root);
		fork = Host.Add<ForkGameDirector>("Fork", h.Root);
		fork.ways = new Object[] { win.gameObject, lose.gameObject };
		fork.nextActWay = fastForward ? 1 : 0;
		// winWay 0 and loseWay 1 follow the order of fork.ways (win, then lose), which Ended
		// relies on.
		foreach (var v in new (string, object)[] { ("BossFightHUD", ui.gameObject), ("forkGameDirector", fork), ("winWay", 0), ("loseWay", 1) })
			typeof(T).GetField(v.Item1).SetValue(f, v.Item2);
		// The controller goes last and its acts are the fight and then the fork. Nothing wakes
		// until the root is activated on the next line.
		Host.Controller(h, "End", fight, fork.gameObject).skipCount = fastForward ? 1 : 0;
		h.Root.gameObject.SetActive(true);
		Player.Frame(); // a press marks its turn with Time.time, so none comes at time 0
		return f;
	}

	// Frames until the buttons come back or the fight ends; returns their count.
	static int Wait()
	{
		int f = 0;
		// This stops after 600 frames at most, on the first frame Button1 is back or the HUD is
		// off; a result of 1 means the fight ended one frame after the press.
		for (; f < 600 && ui.gameObject.activeSelf && !ui.Button1.activeSelf; f++) Player.Frame();
		return f;
	}

	static int Fight(string presses)
	{
		int f = 0;
		foreach (char c in presses)
		{
			// A digit character becomes its button number ('3' gives 3). Only the last press's
			// frame count is returned.
			ui.ButtonPressed(c - '0');
			f = Wait();
		}
		return f;
	}

	static void Fight(Func pick, int rounds = 99)
	{
		// pick is asked again each round until the HUD goes off or the rounds run out.
		for (int r = 0; r < rounds && ui.gameObject.activeSelf; r++) Fight(pick().ToString());
	}

	/// <summary>
	/// This picks the first listed button (1 to 4) that is interactable. First throws if none is.
	/// </summary>
	static Func Ready(params int[] order) { return () => order.First(i => btn[i - 1].interactable); }

	/// <summary>
	/// The Text fields' texts are joined in field order, then one digit per button. For example
	/// "1100" means only buttons 1 and 2 can be pressed.
	/// </summary>
	static string Hud() { return string.Join("|", typeof(BossFightUI).GetFields().Select(fi => fi.GetValue(ui)).OfType<Text>().Select(t => t.text)) + "|" + string.Concat(btn.Select(b => b.interactable ? 1 : 0)); }

	// The fighter's own health, which the bar would clamp to its maximum.
	static int Health(string field) { object f = fight.GetComponent<IAct>(); return (int)f.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); }

	static string Side(int n) { return n == 1 ? ui.Fighter1Status.text + "|" + ui.Fighter1HealthText.text : ui.Fighter2Status.text + "|" + ui.Fighter2HealthText.text; }

	static string Anim(string tag) { return GameObject.FindWithTag(tag).GetComponent<Animator>().stateName; }

	/// <summary>
	/// The Text stub logs each change to a non-empty value, so this lists every value the named
	/// Text showed, in order.
	/// </summary>
	static string Trace(string text) { return string.Join(" ", Player.Log.Where(l => l.StartsWith("Text '" + text + "'")).Select(l => l.Substring(l.IndexOf(": ") + 2))); }

	/// <summary>
	/// This gives alpha to one decimal and the anchored position rounded, as in "1.0 -8,12".
	/// </summary>
	static string Look(Text t) { return t.color.a.ToString("0.0") + " " + t.rectTransform.anchoredPosition.x.ToString("0") + "," + t.rectTransform.anchoredPosition.y.ToString("0"); }

	// The fight is over: the fork plays the given way, the HUD and the fight are off, nothing failed.
	static void Ended(int way)
	{
		Assert.Equal(way, fork.nextActWay);
		// The chosen way's Gameplay has started and the other hasn't.
		Assert.Equal(Gameplay.Status.InProcess, (way == 0 ? win : lose).GameplayStatus);
		Assert.Equal(Gameplay.Status.NotStart, (way == 0 ? lose : win).GameplayStatus);
		Assert.False(ui.gameObject.activeSelf || fight.activeSelf);
		Clean();
	}

	static void Clean() { Assert.DoesNotContain(Player.Log, l => l.StartsWith("Error") || l.StartsWith("Exception")); }

	[Fact]
	public void FesteAgainstMadlenIsFoughtToALossAndAWin()
	{
		Build<BossFight1>();
		// While the fight runs, the goal is blocked and the help button is off.
		Assert.True(h.Goal.IsBlock() && !h.PauseButton.HelpButton.interactable);
		string start = "Feste|10/10||Madlen|20/20||Ignore\nNo damage next turn|Roll eyes\nDamage: 2|Hysteria\nTurns to wait: 1|Nap\nTurns to wait: 2|1100";
		Assert.Equal(start, Hud());
		// Hysteria (button 3) is still waiting, so pressing it changes nothing and the buttons
		// stay shown.
		ui.ButtonPressed(3);
		Assert.Equal(start, Hud());
		Assert.True(ui.Button3.activeSelf);
		// Roll eyes takes 2 from Madlen's 20 and hides the buttons until the turn is played.
		ui.ButtonPressed(2);
		Assert.Equal(start.Replace("20/20|", "18/20|-2"), Hud());
		Assert.False(ui.Button3.activeSelf);
		Assert.Equal("festeCateyed madlenTakeCateyed", Anim("Feste") + " " + Anim("Madlen"));
		Player.Seconds(1.1f);
		Assert.Equal("madlenRage", Anim("Madlen"));
		Assert.Equal("-1|9/10", Side(1));
		Wait();
		// The waits count down by one turn: Hysteria becomes usable and shows its damage range.
		Assert.Equal("Feste|9/10||Madlen|18/20||Ignore\nNo damage next turn|Roll eyes\nDamage: 2|Hysteria\nDamage: 1-5|Nap\nTurns to wait: 1|1110", Hud());
		Player.Seconds(1f);
		Assert.Equal("1.0 -8,12", Look(ui.Fighter2Status));
		Player.Seconds(1.5f);
		Assert.Equal("0.3 20,30", Look(ui.Fighter1Status));
		// A whole turn of Ignore takes 92 frames before the buttons return.
		Assert.Equal(92, Fight("1"));
		Assert.Equal("0.8 0,0", Look(ui.Fighter1Status));
		// Pressing only Roll eyes loses, so the fork plays way 1.
		Fight(() => 2);
		Ended(1);
		Assert.True(!h.Goal.IsBlock() && h.PauseButton.HelpButton.interactable);
		Assert.Equal("festeIdle madlenIdle", Anim("Feste") + " " + Anim("Madlen"));

		Build<BossFight1>();
		// Preferring Hysteria, then Nap, then Roll eyes wins the fight.
		Fight(Ready(3, 4, 2));
		Ended(0);
		Build<BossFight1>();
		// A press numbered 99 ends the fight at once on the win way.
		ui.ButtonPressed(99);
		Ended(0);
		// A fast-forwarded build is already over on the lose way, without a press.
		Build<BossFight1>(true);
		Ended(1);
		Assert.False(h.Goal.IsBlock());
	}

	[Fact]
	public void FesteAgainstLazyIsFoughtToALossAndAWin()
	{
		Build<BossFight2>();
		Assert.Equal("Feste|10/10||Laziness|50/50||Sit down\nDamage: 1, max health: +3|Run\nTurns to wait: 1|Jump\nTurns to wait: 2|Spin\nDamage: 1, heal bonus: +1|1001", Hud());
		ui.ButtonPressed(4);
		// Spin takes 1 from Lazy and heals Feste by 1, which stays clamped at 10.
		Assert.Equal("Heal +1|10/10 -1|49/50", Side(1) + " " + Side(2));
		Assert.Equal("festeTurns lazyTakeDamage", Anim("Feste") + " " + Anim("Lazy"));
		Assert.Equal(94, Wait());
		Assert.Equal("Run\nDamage: 1, health: +2", ui.Button2Text.text);
		Fight(() => 4);
		Ended(1);
		Assert.Equal("0/10 10/10 8/10 7/10 5/10 4/10 1/10 0/10", Trace("Fighter1HealthText"));

		Build<BossFight2>();
		// This string of presses wins, and the HUD goes off one frame after the last press.
		Assert.Equal(1, Fight("41324344212321423123243212"));
		Ended(0);
		Assert.Equal("2.0", GameObject.FindWithTag("Lazy").transform.localScale.y.ToString("0.0"));
	}

	[Fact]
	public void MadlenAgainstLynRyneIsFoughtToALossAndAWin()
	{
		Build<BossFight3>();
		Assert.Equal("Madlen|25/30||Lyn-Ryne|20/20||Rock the baby\nDamage: 2|Scream\nTurns to wait: 2|Drink water\nHealth: +3-5|Call a child\nTurns to wait: 8|1010", Hud());
		Fight(() => 1);
		Ended(1);
		// Lyn-Ryne's maximum grows from 20 to 23 while Madlen's drops from 30 to 27.
		Assert.Equal("0/30 25/30 24/30 23/30 23/27 5/27 3/27 0/27", Trace("Fighter1HealthText"));
		Assert.Equal("0/1 0/20 20/20 18/20 16/20 14/20 20/20 20/23 18/23 16/23 14/23", Trace("Fighter2HealthText"));

		Build<BossFight3>();
		Fight("311232234");
		// Calling a child after these presses plays Madlen's summon animation.
		Assert.Contains("Animator 'Madlen' plays Summon1", Player.Log);
		Assert.Equal("MadlenSummon1", Anim("Madlen"));
		Fight("22");
		Ended(0);
		Assert.Equal("0/30 25/30 28/30 27/30 25/30 25/27 27/27 5/27 3/27 1/27 5/27 5/24 2/24 1/24", Trace("Fighter1HealthText"));
	}

	[Fact]
	public void FesteAgainstMadlenRules()
	{
		Build<BossFight1>();
		Fight("23");
		Assert.Equal("Hysteria\nTurns to wait: 1", ui.Button3Text.text);
		Assert.False(btn[2].interactable);
		string bars = Side(1) + Side(2);
		Fight("1");
		// Ignore during Hysteria's turn has no effect and changes neither bar.
		Assert.Contains("Text 'Fighter1Status' shows: No effect!", Player.Log);
		Assert.Equal(bars, Side(1) + Side(2));
		ui.ButtonPressed(4);
		// Nap heals 5, but the bar and the fighter's own health stay at the maximum of 10.
		Assert.Equal("+5|10/10", Side(1));
		Assert.Equal(10, Health("FesteHealth"));
	}

	[Fact]
	public void FesteAgainstLazyRules()
	{
		Build<BossFight2>();
		ui.ButtonPressed(1);
		// Sit down raises Feste's maximum by 3 without healing.
		Assert.Equal("Max health +3|10/13", Side(1));
		Wait();
		Fight("442");
		Assert.Equal("lazyFakeDeath", Anim("Lazy"));
		ui.ButtonPressed(4);
		// While Lazy fakes death, Spin does Lazy no damage.
		Assert.Equal("No effect!|46/50", Side(2));
		Wait();
		Fight("2");
		Assert.Equal("1.8", GameObject.FindWithTag("Lazy").transform.localScale.y.ToString("0.0"));
		Fight("4242");
		// Lazy's puppy-eye animation is followed at once by a 3-point hit on Feste.
		Assert.Equal("Text 'Fighter1Status' shows: -3", Player.Log[Player.Log.LastIndexOf("Animator 'Lazy' plays lazyPuppyEye") + 1]);
		Assert.Equal(10, Health("FesteHealth"));
		Fight("34");
		Assert.Equal(50, Health("LazyHealth"));
	}

	[Fact]
	public void MadlenAgainstLynRyneRules()
	{
		Build<BossFight3>();
		ui.ButtonPressed(2);
		// Scream still has to wait, so the press is refused and the buttons stay shown.
		Assert.True(ui.Button2.activeSelf);
		Fight("11");
		ui.ButtonPressed(2);
		// After two turns, Scream first only gets ready and deals nothing.
		Assert.Equal("Getting ready to scream!|23/30 |16/20", Side(1) + " " + Side(2));
		Wait();
		Assert.Equal("Scream!\nDamage: 8", ui.Button2Text.text);
		ui.ButtonPressed(2);
		// Lyn-Ryne takes no damage from the scream, and the bar shows her at 20/20.
		Assert.Equal("No effect!|20/20", Side(2));
		Wait();
		Fight("1");
		Assert.Contains("Text 'Fighter2HealthText' shows: 18/23", Player.Log);
		Assert.Equal(94, Fight("313"));
		Fight("4");
		Assert.Equal("Rock the baby\nDamage: 4", ui.Button1Text.text);
		ui.ButtonPressed(1);
		Assert.Equal("-4|19/26", Side(2));
		Wait();
		Fight("431");
		Assert.Equal("|25/29", Side(2));
		Fight("43");
		ui.ButtonPressed(4);
		// Call a child is waiting again after its use, so this press is refused.
		Assert.True(ui.Button4.activeSelf);
	}

	[Fact]
	public void BossFightActivateAfterAFinishedFightStartsAgain()
	{
		Again(Build<BossFight1>());
		Again(Build<BossFight2>());
		Fight("4");
		Assert.Equal("Run\nDamage: 1, health: +2", ui.Button2Text.text);
		Again(Build<BossFight3>());
	}

	static void Again(MonoBehaviour f)
	{
		string start = Hud();
		// This plays at most three rounds, preferring the highest usable button, before a forced
		// win.
		Fight(Ready(4, 3, 2, 1), 3);
		ui.ButtonPressed(99);
		Ended(0);
		// BossFightActivate, sent after the fight has ended, must bring back the starting HUD and
		// buttons.
		f.SendMessage("BossFightActivate");
		Assert.Equal(start, Hud());
		Assert.True(ui.Button1.activeSelf);
		Clean();
	}
}
