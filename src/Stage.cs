/*
 * Stage asset with a read-only id, name, description, preview sprite and the name of the scene to
 * load for it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Stage", menuName = "Stage")]
public class Stage : ScriptableObject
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
		
		/// <summary>
		/// Must match a scene in the build settings for SceneManager to load it.
		/// </summary>
		[SerializeField]
		private string sceneName;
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
		
		public string SceneName
		{
			get
			{
				return this.sceneName;
			}
		}
	#endregion
}
