
/*
 * Holds a coupon claim's outcome: an error code and, on success, the service's answer as bytes.
 */
namespace Ixtarex.Engine
{
	public partial class AssetsComponent
	{
        public class CouponResult
		{
			CouponError m_Error;
			public CouponError Error
			{
				get => m_Error;
				set => m_Error = value;
			}
			byte[] m_Data;
			public byte[] Data
			{
				get => m_Data;
				set => m_Data = value;
			}
		}
	}
}
