/*
 * Offline game mode asset that adds a pick mode, a story flag and a list of opponent wrestlers to
 * the GameMode fields.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Offline", menuName = "Game Mode/Offline")]
public class OfflineMode : GameMode
{
	#region Exposed Attributes
		[SerializeField]
		private PickMode pickMode;
		
		[SerializeField]
		private bool hasStory;
		
		[SerializeField]
		private List<Wrestler> opponents;
	#endregion
	
	#region Properties
		public PickMode PickMode
		{
			get
			{
				return this.pickMode;
			}
		}
		
		public bool HasStory
		{
			get
			{
				return this.hasStory;
			}
		}
		
		/// <summary>
		/// Returns the serialized list itself, so callers that change it change the asset's list.
		/// </summary>
		public List<Wrestler> Opponents
		{
			get
			{
				return this.opponents;
			}
		}
	#endregion
}
