using UnityEngine;

namespace NodeEditorFramework.Standard
{
	/// <summary>
	/// One wave of a level's spawn pattern: up to eight spawn items, where they come from, the wait
	/// before the next wave and how the pattern moves on to it.
	/// </summary>
	public class SpawnWaveNode : Node
	{
		public enum ProgressionType { PATH_CLEAR, TIMED }

		public SpawnItemData SpawnItem1;
		public SpawnItemData SpawnItem2;
		public SpawnItemData SpawnItem3;
		public SpawnItemData SpawnItem4;
		public SpawnItemData SpawnItem5;
		public SpawnItemData SpawnItem6;
		public SpawnItemData SpawnItem7;
		public SpawnItemData SpawnItem8;
		public float PaddingTime;
		public EnemySpawnPattern SpawnPattern;
		public GameObject PowerupDrop;
		public ProgressionType progression;
	}
}
