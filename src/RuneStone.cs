/*
 * Shows how far the save's RunesFound has filled this chapter's stone and lights its glows once
 * the stone is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneStone : MonoBehaviour
{

	[Header("Editor")]
	public Image Glow;
	public Image Glow2;
	public Image Fill;

	[Header("Config")]
	public int Chapter = 1;

	[Header("Runtime")]
	public int ChapterStartsWith;

	public bool Completed;

	private void Start()
	{	
		ChapterStartsWith = (Chapter * 10) - 10;
	}

	private void Update()
	{
		if (Fill)
		{
			// Progress is the runes found beyond the previous chapters' total, divided by this
			// chapter's share and clamped to 0..1. For chapter 2 with 40 runes this is (40 - 23) /
			// (59 - 23), about 0.47.
			Fill.fillAmount = Main.main.Player.SaveData.RunesFound > 0 ? Mathf.Clamp((Main.main.Player.SaveData.RunesFound - RunesUntilChapter(Chapter - 1)) / (RunesUntilChapter(Chapter) - RunesUntilChapter(Chapter - 1)), 0, 1) : 0;
		}

		if (Glow)
		{
			Glow.gameObject.SetActive(Fill.fillAmount >= 1f);
		}

		if (Glow2)
		{
			Glow2.gameObject.SetActive(Fill.fillAmount >= 1f);
		}
	}

	/// <summary>
	/// Returns the running total of runes needed up to the given chapter. A chapter of 0 or less
	/// gives 0, and any chapter past 12 gives the chapter 12 total.
	/// </summary>
	public static float RunesUntilChapter(int _Chapter)
	{
		int Runes = 0;
		if (_Chapter >= 1) { Runes += 23; }
		if (_Chapter >= 2) { Runes += 36; }
		if (_Chapter >= 3) { Runes += 44; }
		if (_Chapter >= 4) { Runes += 53; }
		if (_Chapter >= 5) { Runes += 57; }
		if (_Chapter >= 6) { Runes += 62; }
		if (_Chapter >= 7) { Runes += 66; }
		if (_Chapter >= 8) { Runes += 71; }
		if (_Chapter >= 9) { Runes += 78; }
		if (_Chapter >= 10) { Runes += 89; }
		if (_Chapter >= 11) { Runes += 99; }
		if (_Chapter >= 12) { Runes += 108; }

		return Runes;
	}
}
