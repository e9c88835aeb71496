using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Shows the rewards the player gets.
    /// </summary>
    public class Rewards : MonoBehaviour
    {
        public GameObject GenericRewardsCtn;
        public TextMeshProUGUI GenericRewardsTf;

        public void ShowGenericRewards(RewardBundle reward)
        {
            GenericRewardsTf.text = reward.ToString();
            GenericRewardsCtn.SetActive(true);
        }
    }

    /// <summary>
    /// Ability points as a reward; the only caller passes none.
    /// </summary>
    public class AbilityReward { }

    /// <summary>
    /// What one reward holds; any part may be empty.
    /// </summary>
    public class RewardBundle
    {
        public List<Item> Items;
        public AbilityReward Ability;
        public ResourceBundle Resources;
        public int Stars;

        public RewardBundle(List<Item> items, AbilityReward ability, ResourceBundle resources, int stars)
        {
            Items = items;
            Ability = ability;
            Resources = resources;
            Stars = stars;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Resources != null && Resources.Resources.Count > 0)
                parts.Add(Resources.ToString());
            if (Items != null)
                foreach (var item in Items)
                    parts.Add(item.GetName());
            if (Stars > 0)
                parts.Add(Stars + " Stars");
            return string.Join("\n", parts);
        }
    }
}
