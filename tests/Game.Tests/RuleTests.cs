/*
 * Checks the game's rule classes directly, without a scene: encryption per context, JSON-RPC
 * request text and reply parsing, default data loading, damage by type, cheat codes, and level
 * progress saved to PlayerPrefs. Engine.Reset comes first in the tests that touch PlayerPrefs or
 * engine state. CheatManager's singleton is cleared by reflection before and after its test, so
 * that test gets a new instance and leaves no flags behind.
 */
using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using Status = LevelAssetDescription.LevelStatus;

// Issue 3: the rules the later jobs rest on, through the first commit's own code.
public class RuleTests {
	[Fact]
	public void EncryptRoundTripsPerContextAndHashesDeterministically() {
		// The text mixes non-ASCII, quotes and Base64 symbols to stress the round trip.
		const string text = "{\"name\":\"Zoë\",\"pass\":\"a+b/c=\"}";
		foreach (string context in new[] { "account", "communication", "Cloudstore" }) {
			string cipher = Encrypt.CreateInstance(context).EncryptString(text);
			Assert.DoesNotContain("\"", cipher);
			// Throws, and so fails the test, unless the cipher is valid Base64.
			Convert.FromBase64String(cipher);
			Assert.Equal(text, Encrypt.CreateInstance(context).DecryptString(cipher));
			// A different context must not decrypt to the same text.
			Assert.NotEqual(text, Encrypt.CreateInstance(context == "account" ? "Cloudstore" : "account").DecryptString(cipher));
		}
		Encrypt e = Encrypt.CreateInstance("account");
		// Hashing does not depend on the context, but it is sensitive to one changed letter.
		Assert.Equal(e.HashData("secret"), Encrypt.CreateInstance("communication").HashData("secret"));
		Assert.NotEqual(e.HashData("secret"), e.HashData("secreT"));
	}

	[Fact]
	public void JsonRpcRequestTextAndReplyParsing() {
		Engine.Reset();
		JSONRPC rpc = JSONRPC.CreateInstance(false);
		// The first id is not known ahead, so it is captured. Note the space after "id":.
		string first = Encoding.UTF8.GetString(rpc.MakeRequest("ping", null, false, null));
		Match m = Regex.Match(first, "^\\{\"jsonrpc\":\"2.0\",\"method\":\"ping\",\"id\": (\\d+)\\}$");
		Assert.True(m.Success, first);
		int id = int.Parse(m.Groups[1].Value) + 1;
		JSONObject p = new JSONObject { { "user", "bob" }, { "score", 12.5 } };
		// String params throw a plain Exception. The next successful request gets the captured id
		// plus 1, so the failed call used up no id.
		Assert.Throws<Exception>(() => rpc.MakeRequest("add", "bob", false, null));
		Assert.Equal("{\"jsonrpc\":\"2.0\",\"method\":\"add\",\"params\":{\"user\":\"bob\",\"score\":12.5},\"id\": " + id + "}",
			Encoding.UTF8.GetString(rpc.MakeRequest("add", p, false, null)));
		// With encryption on and the "communication" context, the body decrypts to the same text,
		// now with id plus 2.
		string sealedText = Encoding.UTF8.GetString(rpc.MakeRequest("add", new JSONArray { 1, 2 }, true, "communication"));
		Assert.Equal("{\"jsonrpc\":\"2.0\",\"method\":\"add\",\"params\":[1,2],\"id\": " + (id + 1) + "}",
			Encrypt.CreateInstance("communication").DecryptString(sealedText));

		// The overload without a method writes the batch array as it is.
		Assert.Equal("[]", Encoding.UTF8.GetString(rpc.MakeRequest(new JSONArray(), false, null)));
		Assert.Equal("[{\"a\":1},\"x\"]", Encoding.UTF8.GetString(rpc.MakeRequest(new JSONArray { new JSONObject { { "a", 1 } }, "x" }, false, null)));

		Assert.Equal("ok", JSONRPC.ParseResult(JSONObject.Parse("{\"result\":\"ok\",\"id\":1}")));
		Assert.Equal("{\"n\":3}", JSONRPC.ParseResult(JSONObject.Parse("{\"result\":{\"n\":3}}")));
		// An error reply gives a null result. ParseErrorCode gives its code, or 0 when there is no
		// error.
		Assert.Null(JSONRPC.ParseResult(JSONObject.Parse("{\"error\":{\"code\":-32601}}")));
		Assert.Equal(-32601, JSONRPC.ParseErrorCode(JSONObject.Parse("{\"error\":{\"code\":-32601,\"message\":\"x\"}}")));
		Assert.Equal(0, JSONRPC.ParseErrorCode(JSONObject.Parse("{\"result\":1}")));
	}

	[Fact]
	public void ImportDataFallsBackToDefaults() {
		Engine.Reset();
		DefaultData d = new DefaultData();
		// "7" is a string, so health keeps its default of 1. 12.9 is truncated to 12. A null
		// skill_res gives 0. A boolean bonus_pu keeps the default of 5.
		d.LoadData(JSONObject.Parse("{\"health\":\"7\",\"damage\":12.9,\"cadence\":0.5,\"skill_res\":null,\"bonus_pu\":true,\"explosion_res\":4}"));
		Assert.Equal(new object[] { 1, 12, 1f, 0.5f, 50, 5, 0, 4 },
			new object[] { d.health, d.damage, d.initTime, d.cadence, d.healthPickup, d.bonusPickup, d.skillRes, d.explosionRes });
		// Null input resets every value to its default. The earlier cadence of 0.5 goes back to 3.
		d.LoadData(null);
		Assert.Equal(new object[] { 1, 1, 3f, 50 }, new object[] { d.health, d.damage, d.cadence, d.energyPickup });
		JSONObject o = JSONObject.Parse("{\"s\":5,\"o\":[1]}");
		// Each getter returns its fallback when the value has the wrong type or the object is
		// null.
		Assert.Equal("def", d.GetString(o, "s", "def"));
		Assert.Null(d.GetObject(o, "o"));
		Assert.Null(d.GetArray(null, "o"));
	}

	[Fact]
	public void CalcDamageSubtractsTheResistanceOfItsTypeAndStopsAtZero() {
		float[] res = { 5f, 10f, 40f };
		// The resistances are read as skill, projectile, explosion: 30-5=25, 30-10=20, and 30-40
		// is held at 0. A null or too-short array leaves 30 unchanged.
		Assert.Equal(25f, new DamageTypeSkill().CalcDamage(30f, res));
		Assert.Equal(20f, new DamageTypeProjectile().CalcDamage(30f, res));
		Assert.Equal(0f, new DamageTypeExplosion().CalcDamage(30f, res));
		Assert.Equal(30f, new DamageTypeExplosion().CalcDamage(30f, null));
		Assert.Equal(30f, new DamageTypeSkill().CalcDamage(30f, new float[0]));
	}

	[Fact]
	public void CheatCodesEachSetTheirOwnFlagOnly() {
		typeof(CheatManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		CheatManager c = CheatManager.Instance;
		Func<string> flags = () => "" + (c.LevelsUnlocked ? 1 : 0) + (c.Invincible ? 1 : 0) + (c.InfiniteAmmo ? 1 : 0) + (c.InfiniteEnergy ? 1 : 0)
			+ ((bool)typeof(CheatManager).GetField("_faces", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c) ? 1 : 0);
		// An upper-case code and null change nothing. Each lower-case code sets one more flag, and
		// repeating "levels" leaves the flags as they are.
		foreach (var (code, want) in new[] { ("LEVELS", "00000"), (null, "00000"), ("faces", "00001"), ("energy", "00011"),
				("ammo", "00111"), ("invincible", "01111"), ("levels", "11111"), ("levels", "11111") }) {
			CheatManager.Instance.ManageCode(code);
			Assert.Equal(want, flags());
		}
		typeof(CheatManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void LevelProgressSavesAndLoadsThroughEncryptedPrefs() {
		Engine.Reset();
		LevelManager lm = new LevelManager();
		// A fresh manager makes REBOOT playable and NEXUS locked, and writes the list encrypted
		// under "leveljson".
		Assert.Equal(new[] { Status.NOT_PLAYED, Status.LOCKED }, new[] { lm.GetLevelStatus("REBOOT"), lm.GetLevelStatus("NEXUS") });
		string saved = Encrypt.CreateInstance("communication").DecryptString(PlayerPrefs.GetString("leveljson"));
		Assert.StartsWith("{\"levels\":[{\"name\":\"REBOOT\",\"status\":1,\"completed\":false},{\"name\":\"NEXUS\",\"status\":2,\"completed\":false},", saved);

		// Unlocking opens NEXUS. After Save, a new manager reads the same statuses back from the
		// prefs.
		lm.UnlockNextLevel("REBOOT");
		lm.SetLevelStatus("REBOOT", Status.PLAYED);
		lm.Save();
		LevelManager back = new LevelManager();
		Assert.Equal(new[] { Status.PLAYED, Status.NOT_PLAYED, Status.LOCKED },
			new[] { back.GetLevelStatus("REBOOT"), back.GetLevelStatus("NEXUS"), back.GetLevelStatus("GARDEN") });
		Assert.True(back.IsLevelCompleted("REBOOT"));
		Assert.False(back.IsLevelCompleted("NEXUS"));
	}
}
