namespace NetworkStateManagement
{
    #region RollingAverage


    /// <summary>
    /// This helper class calculates the average across a sliding window
    /// of recent samples.
    /// </summary>
    public class RollingAverage
    {
        float[] sampleValues;
        int sampleCount;
        float valueSum;
        int currentPosition;


        /// <summary>
        /// Constructs a new rolling average helper.
        /// </summary>
        public RollingAverage(int sampleCount)
        {
            // Create our sampleValues array.
            sampleValues = new float[sampleCount];
        }


        /// <summary>
        /// Adds a new sample.
        /// </summary>
        public void AddValue(float newValue)
        {
            // Subtract the value we are about to overwrite.
            valueSum -= sampleValues[currentPosition];

            // Add the new value, and put it into the array.
            valueSum += newValue;
            sampleValues[currentPosition] = newValue;
           
            // Advance to the next position, wrapping at the end of the array.
            currentPosition++;

            if (currentPosition > sampleCount)
            {
                sampleCount = currentPosition;
            }

            if (currentPosition >= sampleValues.Length)
            {
                currentPosition = 0;

                //we recalculate the total from time to time, which is slow, but only happens occasionally, and prevents
                //any rounding errors from building up.
                valueSum = 0;

                foreach (float sampleValue in sampleValues)
                {
                    valueSum += sampleValue;
                }
            }
        }


        /// <summary>
        /// Gets the current average.
        /// </summary>
        public float AverageValue
        {
            get
            {
                if (sampleCount == 0)
                {
                    return 0;
                }

                return valueSum / sampleCount;
            }
        }
    }


    #endregion
}
