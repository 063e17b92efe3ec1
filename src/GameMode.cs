/*
 * Base asset for a game mode: read-only id, display text, image and championship flag, plus two
 * serializable groups for match structure and reward amounts. OfflineMode and OnlineMode are the
 * concrete assets. ModeSelection shows Name, Description and Image, and passes ID on to
 * SelectionManager when the player confirms.
 */
using System;
using UnityEngine;

/// <summary>
/// Abstract, so only the subclasses can be created as assets.
/// </summary>
public abstract class GameMode : ScriptableObject
{
	#region Exposed Attributes
		[SerializeField]
		private int id;
		
		[SerializeField]
		private string name;
		
		[SerializeField]
		private string description;
		
		[SerializeField]
		private Sprite image;
		
		[SerializeField]
		private bool hasChampionship;
		
		[SerializeField]
		private ModeMatches modeMatches;
		
		[SerializeField]
		private ModeRewards modeRewards;
	#endregion
	
	#region Properties
		public int ID
		{
			get
			{
				return this.id;
			}
		}
		
		public string Name
		{
			get
			{
				return this.name;
			}
		}
		
		public string Description
		{
			get
			{
				return this.description;
			}
		}
		
		public Sprite Image
		{
			get
			{
				return this.image;
			}
		}
		
		public bool HasChampionship
		{
			get
			{
				return this.hasChampionship;
			}
		}
		
		public ModeMatches ModeMatches
		{
			get
			{
				return this.modeMatches;
			}
		}
		
		public ModeRewards ModeRewards
		{
			get
			{
				return this.modeRewards;
			}
		}
	#endregion
}

/// <summary>
/// Plain serializable group edited inline inside the mode asset. No field here is checked for
/// range.
/// </summary>
[Serializable]
public class ModeMatches
{
	public CustomMode roundMode;
	public int rounds;
	public int matches;
}

/// <summary>
/// Three reward amounts kept together so each mode asset can set its own values.
/// </summary>
[Serializable]
public class ModeRewards
{
	public int matchReward;
	public int completionReward;
	public int streakReward;
}
