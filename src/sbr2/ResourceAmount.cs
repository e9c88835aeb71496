using System;

namespace zenvelin.sbr2
{
    /// <summary>
    /// An amount of one resource, e.g. a price.
    /// </summary>
    [Serializable]
    public class ResourceAmount
    {
        public Resource Resource;
        public int Amount;

        public ResourceAmount(Resource resource, int amount)
        {
            Resource = resource;
            Amount = amount;
        }
    }
}
