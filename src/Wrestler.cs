/*
 * Wrestler character asset: identity and portrait, combat stats, a list of AI tuning sets, a lock
 * flag and the prefab to spawn. WrestlerStats holds four plain floats. WrestlerAIStats gathers
 * min/max ranges for idle time, attack burst, smash rate and tolerance, tagged with a difficulty
 * mode and carrying an animator controller. SaveWrestlerData holds only the locked flag.
 * VersusScreen reads Sprite and Name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Wrestler", menuName = "Character/Wrestler")]
public class Wrestler : ScriptableObject
{
	#region Exposed Attributes
		[SerializeField]
		private int id;
		
		[SerializeField]
		private string name;
		
		[SerializeField]
		private string description;
		
		[SerializeField]
		private Sprite sprite;
		
		[SerializeField]
		private WrestlerStats stats;
		
		/// <summary>
		/// Each entry carries its own DifficultyMode. Nothing here picks an entry or enforces one
		/// entry per mode.
		/// </summary>
		[SerializeField]
		private List<WrestlerAIStats> aiStats;
		
		[SerializeField]
		private SaveWrestlerData saveData;
		
		[SerializeField]
		private GameObject prefab;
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
		
		public Sprite Sprite
		{
			get
			{
				return this.sprite;
			}
		}
		
		public WrestlerStats Stats
		{
			get
			{
				return this.stats;
			}
		}
		
		public List<WrestlerAIStats> AIStats
		{
			get
			{
				return this.aiStats;
			}
		}
		
		/// <summary>
		/// The only settable property, so saved lock state can be written onto the asset at
		/// runtime.
		/// </summary>
		public SaveWrestlerData SaveData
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
		
		public GameObject Prefab
		{
			get
			{
				return this.prefab;
			}
		}
	#endregion
}

/// <summary>
/// Four unbounded floats edited per wrestler in the inspector.
/// </summary>
[Serializable]
public class WrestlerStats
{
	public float health;
	public float power;
	public float speed;
	public float stamina;
}

[Serializable]
public class WrestlerAIStats
{
	public DifficultyMode difficultyMode;
	public AggressionType aggressionType;
	public IntellectType intellectType;
	/// <summary>
	/// The min/max fields pair up as ranges; nothing here checks that a min is not above its max.
	/// </summary>
	public float minIdleTime;
	public float maxIdleTime;
	public int minAttackBurst;
	public int maxAttackBurst;
	public float minRoffoIdleTime;
	public float maxRoffoIdleTime;
	public float minSmashRate;
	public float maxSmashRate;
	public float minRoffoTolerance;
	/// <summary>
	/// Each tuning set can swap in its own animator controller.
	/// </summary>
	public RuntimeAnimatorController controller;
}

[Serializable]
public class SaveWrestlerData
{
	public bool locked;
}
