using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Actions
{
	/// <summary>
	/// Elements that run one after the other: each starts on the frame the one before it ended.
	/// Actions.Executor runs it each frame until its last element has ended.
	/// </summary>
	public class Action
	{
		private readonly List<SequenceElement> elements = new List<SequenceElement>();
		private int current;

		public void Add(SequenceElement element)
		{
			elements.Add(element);
		}

		/// <summary>
		/// The first component its elements work on (null when none does): the action runs on its world.
		/// </summary>
		internal Component Owner
		{
			get
			{
				foreach (SequenceElement element in elements)
				{
					if (element.Component != null)
						return element.Component;
				}
				return null;
			}
		}

		/// <summary>
		/// One frame of the action, deltaTime after the one before: its elements run in turn until one
		/// holds it. True once the last has ended.
		/// </summary>
		internal bool Update(Time deltaTime)
		{
			while (current < elements.Count && elements[current].Update(this, deltaTime))
			{
				current++;
				// The next element starts now: this frame's time was spent by the one that ended.
				deltaTime = Time.Zero;
			}
			return current == elements.Count;
		}
	}
}
