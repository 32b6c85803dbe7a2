namespace UserInterface.Utilities
{
    internal class Physics2DProp
    {
        public float start;
        public float velocity;
        public float v;
        public float a;
        public float value;
        public float acceleration;
        public Physics2DProp(float start, float velocity, float acceleration, int stepsPerTimeUnit)
        {
            this.start = start;
            this.value = start;
            // Per-step value: a velocity of 120 at 60 steps per unit gives 2. A stepsPerTimeUnit
            // of zero gives infinity or NaN, not an exception.
            this.velocity = velocity / stepsPerTimeUnit;
            this.v = velocity;
            this.acceleration = acceleration / stepsPerTimeUnit;
            this.a = acceleration;
        }
        /// <summary>
        /// A throw at an angle (degrees) pulled by gravity (an acceleration) at its own angle (radians);
        /// UpdateFactor moves it along.
        /// </summary>
        public Physics2DProp(float velocity, float angle, float gravity, float accelerationAngle)
        {
            this.velocity = velocity;
            this.v = velocity;
            this.acceleration = gravity;
            this.a = gravity;
            this.Angle = angle;
            this.AccelerationAngle = accelerationAngle;
        }
        public float Velocity { get { return this.velocity; } }
        public float Gravity { get { return this.a; } }
        public float Acceleration { get { return this.acceleration; } }
        public float Angle { get; private set; }
        public float AccelerationAngle { get; private set; }
        /// <summary>
        /// Moves to ratio n of the run: the value is the way gone by then, the velocity the one
        /// reached.
        /// </summary>
        public void UpdateFactor(float n)
        {
            this.value = this.start + this.v * n + this.a * n * n / 2;
            this.velocity = this.v + this.a * n;
        }
    }
}
