/*
 * A debugger breakpoint placed on one block, named by its block id, with an enabled flag and a
 * condition string. Every property assignment raises Changed, even when the value is the same.
 */
using System;

namespace Ixtarex.Sequences
{
    public class Breakpoint
    {		
        private string m_BlockId;
		private bool enabled;
		private string condition;
		private EventHandler m_Changed;
        
		#region Initialize

        public Breakpoint(string blockId)
        {
            // m_Changed is still null during construction, so the base OnChanged raises nothing
            // here.
            this.BlockId = blockId;
        }
		#endregion

		protected virtual void OnChanged()
		{
			if (m_Changed != null)
			{
				m_Changed(this, new EventArgs());
			}
		}
		
		#region Getters/Setters
		public string BlockId
		{
			get { return m_BlockId; }
			private set
			{
				m_BlockId = value;
				OnChanged();
			}
		}
		

		public bool Enabled
		{
			get { return enabled; }
			set 
			{ 
				enabled = value;
				OnChanged();
			}
		}

		public string Condition
		{
			get { return condition; }
			set 
			{ 
				condition = value;
				OnChanged();
			}
		}
        
		public event EventHandler Changed
		{
			add
			{
				m_Changed += value;
			}

			remove
			{
				m_Changed -= value;
			}
		}
		#endregion
                
    }
}
