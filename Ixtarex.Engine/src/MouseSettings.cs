/*
 * Holds mouse tuning values written through set-only properties: per-axis inversion, sensitivity,
 * an acceleration amount with its Curve, and a smoothing amount.
 */
using Ixtarex.Engine;

namespace Ixtarex.Engine
{
    public class MouseSettings
    {
        private bool invertx;
        public bool InvertX
        {
            set
            {
                invertx = value;
            }
        }
        
        private bool inverty;
        public bool InvertY
        {
            set
            {
                inverty = value;
            }
        }
        
        /// <summary>
        /// No range is enforced here; any float, including zero or a negative value, is stored as
        /// given.
        /// </summary>
        private float sensitivity;
        public float Sensitivity
        {
            set
            {
                sensitivity = value;
            }
        }
        
        /// <summary>
        /// Stored without checks, like the sensitivity above.
        /// </summary>
        private float accelerationAmount;

        public float AccelerationAmount
        {
            set
            {
                accelerationAmount = value;
            }
        }
        
        private Curve accelerationCurve;

        public Curve AccelerationCurve
        {
            set
            {
                accelerationCurve = value;
            }
        }
        
        /// <summary>
        /// Stored without checks; no limit ties it to any other setting here.
        /// </summary>
        private float smoothingAmount;

        public float SmoothingAmount
        {
            set
            {
                smoothingAmount = value;
            }
        }
        
        public Time MaxSmoothingTime
        {
            set
            {
            }
        }
    }
}
