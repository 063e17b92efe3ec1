/*
 * Title asset: a name, description, color, rank, and a SaveProgress of thresholds that
 * PlayerProfiler checks before marking the title done. Zero alpha in the color hides the fist
 * icon. SaveTitleData holds the done flag, though PlayerProfiler reads the flags from the save's
 * list rather than from this asset.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Title", menuName = "Title")]
public class Title : ScriptableObject
{
	#region Exposed Attributes
		[SerializeField]
		private int id;
		
		[SerializeField]
		private string name;
		
		[SerializeField]
		private string description;
		
		[SerializeField]
		private Color color;
		
		[SerializeField]
		private int rank;
		
		/// <summary>
		/// Zero fields are ignored in the check. Most fields are minimums, while losses and
		/// received knockouts and knockdowns are maximums.
		/// </summary>
		[SerializeField]
		private SaveProgress requirements;
		
		[SerializeField]
		private SaveTitleData saveData;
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
		
		public Color Color
		{
			get
			{
				return this.color;
			}
		}
		
		public int Rank
		{
			get
			{
				return this.rank;
			}
		}
		
		public SaveProgress Requirements
		{
			get
			{
				return this.requirements;
			}
		}
		
		/// <summary>
		/// The only settable property, so a done state can be written onto the asset at runtime.
		/// </summary>
		public SaveTitleData SaveData
		{
			get
			{
				return this.saveData;
			}
			set
			{
				this.saveData = value;
			}
		}
	#endregion
}

[Serializable]
public class SaveTitleData
{
	public bool done;
}
