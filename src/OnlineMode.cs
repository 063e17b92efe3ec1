/*
 * Online game mode asset with no fields beyond those of GameMode.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Online", menuName = "Game Mode/Online")]
public class OnlineMode : GameMode
{
}
