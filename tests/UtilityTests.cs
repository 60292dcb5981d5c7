/*
 * Checks small utilities on their own: the text cipher, the serializer for int to string tables,
 * the colour and string builder helpers, and the Steam script. The Steam test builds the same
 * scene with Steam reported running and not running, then compares the recorded Steam calls and
 * the script's private fields in each case.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Steamworks;
using Xunit;

public class UtilityTests
{
	[Fact]
	public void CipherRoundTripsTextWithItsPasswordOnly()
	{
		string text = "Привет, мир! Hello, world! " + new string('x', 100);
		string c = Encipherer.Encrypt(text, "key");
		// Encryption is deterministic: the same text and password give the same Base64 string.
		Assert.Equal(c, Encipherer.Encrypt(text, "key"));
		Assert.NotEqual(text, c);
		System.Convert.FromBase64String(c);
		Assert.Equal(text, Encipherer.Decrypt(c, "key"));
		string other;
		// A wrong password may either throw or yield different text; both pass.
		try { other = Encipherer.Decrypt(c, "other"); } catch (CryptographicException) { other = null; }
		Assert.NotEqual(text, other);
		// Empty and null input both give an empty string in each direction.
		Assert.Equal("", Encipherer.Encrypt("", "key") + Encipherer.Encrypt(null, "key") + Encipherer.Decrypt("", "key") + Encipherer.Decrypt(null, "key"));
	}

	[Fact]
	public void SerializerRoundTripsTextTables()
	{
		foreach (var d in new[] { new Dictionary<int, string> { { 1003, "Готовлюсь кричать!" }, { 7, "" }, { -2, "end" } }, new Dictionary<int, string>() })
		{
			MemoryStream s = new MemoryStream();
			Serializer.Serialize(d, s);
			s.Position = 0;
			// Comparing as lists also checks entry order, and the cases include an empty value, a
			// negative key and an empty table.
			Assert.Equal(d.ToList(), Serializer.Deserialize(s).ToList());
		}
	}

	[Fact]
	public void HelpersSetAlphaAndClearBuilder()
	{
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.5f), new Color(0.1f, 0.2f, 0.3f, 1f).GetColor(0.5f));
		StringBuilder b = new StringBuilder("abc");
		Assert.Same(b, StringBuilderExtension.Clear(b));
		Assert.Equal("", b.ToString());
	}

	[Fact]
	public void SteamScriptReachesSteamOnlyWhenInitialised()
	{
		foreach (bool on in new[] { true, false })
		{
			Host.Reset();
			Player.SteamRunning = on;
			SteamScript s = Host.Add<SteamScript>("Steam");
			Player.Frame();
			SteamScript.Reset();
			Assert.Equal(on ? new[] { "RequestCurrentStats", "ResetAllStats(True)" } : new string[0], SteamUserStats.Calls);
			FieldInfo[] f = typeof(SteamScript).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// When Steam runs, all four private instance fields are set; when it does not, all
			// four stay null.
			Assert.Equal(4, f.Count(x => (x.GetValue(s) != null) == on));
			Assert.DoesNotContain(Player.Log, l => l.StartsWith("Exception:"));
		}
	}
}
