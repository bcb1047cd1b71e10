/*
 * Defines string constants for a developer store page, a rating page, and an API key.
 */
using UnityEngine;

public static class GameConstants 
{
	public const string MORE_GAMES_URL = "https://play.google.com/store/apps/developer?id=Recover+Games";
	public const string RATE_US_URL = "market://details?id=com.velnerel.minesweeper";

	public const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";

}
