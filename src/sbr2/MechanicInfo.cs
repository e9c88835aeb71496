/*
 * Pairs a mechanic with its strength, as an item's main value or a bonus.
 */
using System;

namespace zenvelin.sbr2
{
    /// <summary>
    /// A mechanic and its strength.
    /// </summary>
    [Serializable]
    public class MechanicInfo
    {
        public Mechanic Mechanic;
        public float Value;

        public MechanicInfo(Mechanic mechanic, float value)
        {
            Mechanic = mechanic;
            Value = value;
        }

        /// <summary>
        /// Prints at most two decimals with a dot in any culture: 5f gives "5" and 1.1f gives
        /// "1.1".
        /// </summary>
        public override string ToString()
        {
            return Mechanic + " " + Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
