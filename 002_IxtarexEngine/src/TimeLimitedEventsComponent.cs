using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using static Ixtarex.OnlinePlatform.StandardCrm;
using static Ixtarex.OnlinePlatform.SocialEvent;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    [Component("Online Platform/Time Limited Events", false)]
    [KeepInHeadlessMode(true)]
    public partial class TimeLimitedEventsComponent : CrmBaseComponent, IFastAccess
    {
        object eventsList_access = new object();
        List<TimeLimitedEvent> eventsList;

		public bool ForceEventOrdering
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        protected List<TimeLimitedEvent> EventsList
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
        }

        DateTime nextStartingEventTime;
        DateTime nextEndingEventTime;

        bool CalledOrder = false;
        public bool isLoadingEvents = false;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        [TemplateIgnore(true)]
        public bool IsLoadingEvents
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
        }

		public event EventHandler OnEventsReceived;
		public event EventHandler<System.Collections.Generic.IEnumerable<TimeLimitedEvent>> OnEventsStarted;
		public event EventHandler<System.Collections.Generic.IEnumerable<TimeLimitedEvent>> OnEventsFinished;

        int templateVersion;
		public int TemplateVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
		{
			// Runs only for the IsLoadingEvents notification while the field is false, which is
			// when loading has finished. The event args are null.
			if (propertyName == "IsLoadingEvents" && isLoadingEvents == false)
			{
				if (OnEventsReceived != null) OnEventsReceived(this, null);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnConstantUpdate()
        {
            // While loading, base.OnConstantUpdate is skipped as well.
            if (isLoadingEvents)
            {
                return;
            }

            base.OnConstantUpdate();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CRM_OnCRMDataSet(object sender, CRMComponent.CrmDataSetArgs crm)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshNextEventTimers()
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetEventsTo<T>(ref List<T> list, Func<T, bool> predicate = null) where T : TimeLimitedEvent
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForEach<T>(Action<T> action) where T : TimeLimitedEvent
		{}

        // Fast access
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    public class PointCutData
    {
		string location;
		public string Location
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		string stringValue;
		public string ValueString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		JObject jsonValue;
		[Ixtarex.Util.SerializeIgnoreAttribute]
		public JObject Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData(string location,string jsonString)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutData(string location, object value)
		{
		}
	}

	public class PointCutTrigger
	{
		uint delay;
		public uint Delay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
		}
		
		PointCutData pointCut;
        public PointCutData PointCut
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set	{}
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(PointCutData pointCut, uint delay = 1)
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger()
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(string location, string jsonData, uint delay = 1)
		{}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointCutTrigger(string location, object data, uint delay = 1)
		{}
	}
}
