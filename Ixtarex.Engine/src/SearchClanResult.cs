/*
 * Holds outcomes of clan operations: a precondition record with a status, name, category and
 * description, a clan read with its status, and a social request with its status. The last two can
 * be read from anywhere, but only code in the same assembly can set them, and each has a shared
 * Default instance.
 */
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{	
	public class PreConditionsResult
	{
		private ClanOperationResult status;
		private string name;
		private string category;
		private string description;
		
		public ClanOperationResult Result{ set {status = value; }}
		public string Name{ set {name = value; }}
		public string Category{ set {category = value; }}
		public string Description{ set {description = value; }}
	}
	
	public class GetClanResult
    {
        private ClanOperationResult result;
        private Clan clan;

        /// <summary>
        /// One shared instance: Clan stays null unless assembly code sets it, so IsValid on it
        /// returns false.
        /// </summary>
        public static GetClanResult Default { get; } = new GetClanResult();

        public ClanOperationResult Result
        {
            get { return result; }
            internal set
            {
                result = value;
            }
        }

        public Clan Clan
        {
            get { return clan; }
            internal set
            {
                clan = value;
            }
        }

        /// <summary>
        /// The clan was read: the operation succeeded with a clan the service gave.
        /// </summary>
        public bool IsValid()
        {
            // The checks run left to right, so clan.IsValid is reached only with a Success status
            // and a non-null clan; Success with no clan counts as invalid.
            return result == ClanOperationResult.Success && clan != null && clan.IsValid();
        }
    }

    public class ClanRequestResult
    {
        private ClanOperationResult result;
        private SocialRequestObject request;

        /// <summary>
        /// A single instance shared by every caller: Request starts null and Result at the enum's
        /// default value.
        /// </summary>
        public static ClanRequestResult Default { get; } = new ClanRequestResult();

        public ClanOperationResult Result
        {
            get { return result; }
            internal set
            {
                result = value;
            }
        }

        public SocialRequestObject Request
        {
            get { return request; }
            internal set
            {
                request = value;
            }
        }
    }
}
