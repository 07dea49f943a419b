/*
 * Reports whether Application says the game runs as a web player.
 */
using UnityEngine;

public class game
{
	public static bool inBrowser()
	{
		return Application.isWebPlayer;
	}
}
