/*
 * Applies a timed list of enrage buffs to a boss. OnCreate reads the entries from the named table,
 * fetching rows by the "data count" column with the values 0, 1, 2 and so on until one is missing.
 * currentIndex marks the next entry due. While the AI has a main target, OnUpdate applies every
 * due entry in list order; an AI property change applies at most one. The index only grows, so
 * each entry's buff is broadcast once per component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Xml.Linq;
using Game;

namespace Game
{
	[Component("Character/Boss Enrage", false)]
	internal class BossEnrageComponent : TableComponent
	{
		private string enrageTableName;

		private CharacterComponent character;

		private GameDatabase gameDatabase;

		private List<EnrageData> data;

		private int currentIndex;

		[Choice("Table_Values")]
		public string EnrageTableName
		{
			set
			{
				this.enrageTableName = value;
			}
		}

		public BossEnrageComponent()
		{
			this.data = new List<EnrageData>();
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			this.character = GameObject.GetComponent<CharacterComponent>();
			this.gameDatabase = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true);
			// With no database or no such table, the list stays empty and nothing is ever applied.
			Database.Table table = this.Database != null ? this.Database.FindTable(this.enrageTableName) : null;
			if (table != null)
			{
				int dataIndex = 0;
				while (true)
				{
					// The lookup is by text, so the column must hold "0", "1" and so on. With rows
					// "0", "1" and "3", only two entries are read and "3" is ignored.
					int row = table.FindIndex("data count", dataIndex.ToString());
					if (row < 0)
					{
						break;
					}
					this.data.Add(new EnrageData
					{
						TimeInSeconds = GetRowData<float>(table, row, "time_seconds"),
						BuffID = GetRowData<string>(table, row, "buff_id"),
						NumberOfStacks = GetRowData<int>(table, row, "number_of_stacks")
					});
					dataIndex++;
				}
			}
			AIControllerComponent aiController = GameObject.GetComponent<AIControllerComponent>();
			if (aiController != null)
			{
				// OnDestroy removes the same method from this event.
				aiController.PropertyChanged += this.AIControllerPropertyChanged;
			}
		}

		public override void OnUpdate()
		{
			if (this.character.AIController != null && this.character.AIController.MainTarget != null)
			{
				// The loop stops at the first entry whose time check fails, so entries must be in
				// increasing time. If the 30 s and 60 s entries are both due, both buffs go out in
				// the same frame.
				while (this.currentIndex < this.data.Count && this.character.CheckTimeElapsedSnapshotTime(this.data[this.currentIndex].TimeInSeconds))
				{
					this.character.Buff.BroadcastAddBuffToInstance(this.data[this.currentIndex].BuffID, null, null);
					this.currentIndex = this.currentIndex + 1;
				}
			}
		}

		/// <summary>
		/// The cell of the named column in a row of the enrage table; the default when the table
		/// has no such column.
		/// </summary>
		private static T GetRowData<T>(Database.Table table, int row, string field)
		{
			int column = Array.IndexOf(table.Fields, field);
			return column < 0 ? default(T) : table[row, column].ToValue<T>();
		}

		protected override void OnDestroy()
		{
			AIControllerComponent aiController = GameObject.GetComponent<AIControllerComponent>();
			if (aiController != null)
			{
				aiController.PropertyChanged -= this.AIControllerPropertyChanged;
			}
			base.OnDestroy();
		}

		private void AIControllerPropertyChanged(Component sender, string propertyName)
		{
			AIControllerComponent component = (sender as AIControllerComponent);
			// A null target or a finished list ends here. Unlike OnUpdate, only one entry is
			// applied per change.
			if (component.MainTarget == null || this.currentIndex >= this.data.Count)
			{
				return;
			}
			if (this.character.CheckTimeElapsedSnapshotTime(this.data[this.currentIndex].TimeInSeconds))
			{
				this.character.Buff.BroadcastAddBuffToInstance(this.data[this.currentIndex].BuffID, null, null);
				this.currentIndex = this.currentIndex + 1;
			}
		}

		private class EnrageData
		{
			private float timeInSeconds;

			private string buffId;

			private int numberOfStacks;

			public float TimeInSeconds
			{
				get
				{
					return this.timeInSeconds;
				}
				set
				{
					this.timeInSeconds = value;
				}
			}

			public string BuffID
			{
				get
				{
					return this.buffId;
				}
				set
				{
					this.buffId = value;
				}
			}

			public int NumberOfStacks
			{
				get
				{
					return this.numberOfStacks;
				}
				set
				{
					this.numberOfStacks = value;
				}
			}
		}
	}
}
