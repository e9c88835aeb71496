using System.Collections.Generic;
using System.Linq;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Several resource amounts, one per resource; amounts of the same resource add up.
    /// </summary>
    public class ResourceBundle
    {
        public Dictionary<Resource, int> Resources = new Dictionary<Resource, int>();

        public ResourceBundle() { }

        public ResourceBundle(params ResourceAmount[] amounts)
        {
            foreach (var amount in amounts)
                AddResource(amount.Resource, amount.Amount);
        }

        public void AddResource(Resource resource, int amount)
        {
            Resources.TryGetValue(resource, out var current);
            Resources[resource] = current + amount;
        }

        /// <summary>
        /// Only the currencies can be bundled; capability points, items, consumables and time are
        /// rewarded in other ways.
        /// </summary>
        public static bool IsValidResource(Resource resource)
        {
            return resource <= Resource.Chip;
        }

        public override string ToString()
        {
            return string.Join(", ", Resources.Select(r => r.Value + " " + r.Key));
        }
    }
}
