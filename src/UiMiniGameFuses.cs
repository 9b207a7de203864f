/*
 * Sets up a timed fuse-matching round and detects when it is won. Generate takes fresh settings
 * from MGFusesPreferences, puts the fuses back at their first-saved positions, then builds
 * shuffled index lists for letters, colors, sockets and fuses. It uses those lists to give each
 * chosen socket the color and letter of one active fuse. Leftover sockets get a blank setup and
 * leftover fuses are hidden. Check counts only the sockets that received a pair and calls Succeed
 * once all of them are plugged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UiMiniGameFuses : MiniGame
{
	public UiFuseSocket[]   sockets;
	public UiFuse[]         fuses;
	public Color[]          colors;
	public string[]         letters;

	private List<int>   generatedLetters;
	private List<int>   generatedColors;
	private List<int>   generatedSockets;
	private List<int>   generatedFuses;
	private List<int>   generatedSocketSettings;

	/// <summary>
	/// Local positions of the fuses, captured on the first Generate; later rounds put each fuse
	/// back here so moves from the previous round don't carry over.
	/// </summary>
	private Vector2[]   fusesOriginPosition;
	private bool        isFusesPositionSaved;

	public MGFusesPreferences.Settings settings { get; set; }

	public UiMiniGameFuses()
	{
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void Generate()
	{
		base.Generate();

		if (!isFusesPositionSaved) {
			isFusesPositionSaved = true;
			fusesOriginPosition = new Vector2[fuses.Length];
			for (int i = 0; i < fuses.Length; i++) {
				fusesOriginPosition[i] = new Vector2(fuses[i].transform.localPosition.x, fuses[i].transform.localPosition.y);
			}
		} else {
			for (int i = 0; i < fuses.Length; i++) {
				fuses[i].transform.localPosition = new Vector2(fusesOriginPosition[i].x, fusesOriginPosition[i].y);
			}
		}

		settings = Singleton<MGFusesPreferences>.Instance.GenerateSettings();
		Debug.Log("MiniGameFusesSettings: sockets:" + settings.socketCount + " fuses:" + settings.fuseCount + " colors:" + settings.colorCount +
			" time:" + settings.time);

		time = settings.time;
		timeMax = settings.time;

		// letters
		generatedLetters = new List<int>();
		for (int i = 0; i < letters.Length; i++) {
			generatedLetters.Add(i);
		}
		// Ten passes each move a random entry to the end, which lightly shuffles the index list.
		for (int i = 0; i < 10; i++) {
			int index   = UnityEngine.Random.Range(0, generatedLetters.Count);
			int value   = generatedLetters[index];
			generatedLetters.RemoveAt(index);
			generatedLetters.Add(value);
		}
		// Trims or pads the list to exactly fuseCount entries, and padding repeats letters already
		// in it. Example: 6 letters and 4 fuses drop 2 at random; 3 letters and 5 fuses add 2
		// repeats.
		if (generatedLetters.Count > settings.fuseCount) {
			for (int i = generatedLetters.Count - settings.fuseCount; i > 0; i--) {
				generatedLetters.RemoveAt(UnityEngine.Random.Range(0, generatedLetters.Count));
			}
		} else {
			for (int i = settings.fuseCount - generatedLetters.Count; i > 0; i--) {
				generatedLetters.Add(generatedLetters[UnityEngine.Random.Range(0, generatedLetters.Count)]);
			}
		}

		generatedColors = new List<int>();
		for (int i = 0; i < colors.Length; i++) {
			generatedColors.Add(i);
		}
		for (int i = 0; i < 10; i++) {
			int index   = UnityEngine.Random.Range(0, generatedColors.Count);
			int value   = generatedColors[index];
			generatedColors.RemoveAt(index);
			generatedColors.Add(value);
		}
		// First cuts the list to colorCount distinct colors, then trims or pads it to fuseCount so
		// color entry i lines up with letter entry i. Example: 5 colors, colorCount 3, fuseCount 4
		// gives 3 entries after the cut, then one repeat is added, so two fuses share a color.
		if (settings.colorCount < generatedColors.Count) {
			for (int i = generatedColors.Count - settings.colorCount; i > 0; i--) {
				generatedColors.RemoveAt(UnityEngine.Random.Range(0, generatedColors.Count));
			}
		}
		if (settings.colorCount > settings.fuseCount) {
			for (int i = 0; i < settings.colorCount - settings.fuseCount; i++) {
				generatedColors.RemoveAt(UnityEngine.Random.Range(0, generatedColors.Count));
			}
		} else {
			for (int i = 0; i < settings.fuseCount - settings.colorCount; i++) {
				generatedColors.Add(generatedColors[UnityEngine.Random.Range(0, generatedColors.Count)]);
			}
		}

		// sockets
		generatedSockets = new List<int>();
		for (int i = 0; i < sockets.Length; i++) {
			sockets[i].gameObject.SetActive(true);
			generatedSockets.Add(i);
		}
		for (int i = 0; i < 10; i++) {
			int index = UnityEngine.Random.Range(0, generatedSockets.Count);
			int value = generatedSockets[index];
			generatedSockets.RemoveAt(index);
			generatedSockets.Add(value);
		}
		// Drops random entries until socketCount remain; the dropped sockets stay active and get
		// the blank setup further down.
		for (int i = 0; i < sockets.Length - settings.socketCount; i++) {
			int index = UnityEngine.Random.Range(0, generatedSockets.Count);
			generatedSockets.RemoveAt(index);
		}

		// fuses
		generatedFuses = new List<int>();
		for (int i = 0; i < fuses.Length; i++) {
			fuses[i].gameObject.SetActive(true);
			generatedFuses.Add(i);
		}
		for (int i = 0; i < 10; i++) {
			int index = UnityEngine.Random.Range(0, generatedFuses.Count);
			int value = generatedFuses[index];
			generatedFuses.RemoveAt(index);
			generatedFuses.Add(value);
		}
		// Hides and drops random fuses until fuseCount remain.
		for (int i = 0; i < fuses.Length - settings.fuseCount; i++) {
			int index = UnityEngine.Random.Range(0, generatedFuses.Count);
			fuses[generatedFuses[index]].gameObject.SetActive(false);
			generatedFuses.RemoveAt(index);
		}

		// settings
		generatedSocketSettings = new List<int>();
		// Holds positions into the aligned color and letter lists; the random removals leave one
		// per chosen socket, still in ascending order. Example: 4 fuses and 3 sockets start from
		// {0,1,2,3} and lose one, say 1, so the fuse holding pair 1 has no socket.
		for (int i = 0; i < generatedColors.Count; i++) {
			generatedSocketSettings.Add(i);
		}

		for (int i = 0; i < generatedColors.Count - generatedSockets.Count; i++) {
			generatedSocketSettings.RemoveAt(UnityEngine.Random.Range(0, generatedSocketSettings.Count));
		}

		// Cleared first so the pass below can tell which sockets were given a pair this round.
		for (int i = 0; i < sockets.Length; i++) {
			sockets[i].isInitiated = false;
		}

		for (int i = 0; i < generatedSocketSettings.Count; i++) {
			sockets[generatedSockets[i]].Init(colors[generatedColors[generatedSocketSettings[i]]], generatedColors[generatedSocketSettings[i]],
				letters[generatedLetters[generatedSocketSettings[i]]], false);
		}

		for (int i = 0; i < sockets.Length; i++) {
			if (!sockets[i].isInitiated) {
				sockets[i].Init(Color.white, 0, string.Empty, true);
			}
		}

		// Active fuse i gets pair i, the same pairs the sockets drew from.
		for (int i = 0; i < generatedFuses.Count; i++) {
			fuses[generatedFuses[i]].Init(colors[generatedColors[i]], generatedColors[i], letters[generatedLetters[i]]);
		}
	}

	protected override void GameUpdate()
	{
	}

	public override void Succeed()
	{
		base.Succeed();

		// succeed
		Singleton<UiManager>.Instance.screenMiniGames.Succeed();
	}

	public override void Fail()
	{
		base.Fail();
	}

	/// <summary>
	/// Only the first generatedSocketSettings.Count sockets in generatedSockets carry a pair, so
	/// blank sockets never hold back success.
	/// </summary>
	public void Check()
	{
		bool allPlugged = true;
		for (int i = 0; i < generatedSocketSettings.Count; i++) {
			if (!sockets[generatedSockets[i]].isPlugged) {
				allPlugged = false;
				break;
			}
		}

		if (allPlugged) {
			Succeed();
		}
	}
}
