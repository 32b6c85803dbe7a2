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
    }
}
