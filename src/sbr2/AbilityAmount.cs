using System;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Ability points for one ability mechanic.
    /// </summary>
    [Serializable]
    public class AbilityAmount
    {
        public Mechanic Mechanic;
        public int Amount;

        public AbilityAmount(Mechanic mechanic, int amount)
        {
            Mechanic = mechanic;
            Amount = amount;
        }
    }
}
