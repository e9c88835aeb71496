using UnityEngine;
using UnityEngine.UI;

namespace zenvelin.sbr2
{
    /// <summary>
    /// Shows a mechanic's icon; the icon image is hidden while there is no mechanic.
    /// </summary>
    public class UiMechanicIcon : MonoBehaviour
    {
        public Image IconImage;

        protected zenvelin.sbr2.Mechanic? mechanic;
        public zenvelin.sbr2.Mechanic? Mechanic
        {
            get { return mechanic; }
            set
            {
                mechanic = value;
                if (IconImage != null)
                    IconImage.enabled = value.HasValue;
            }
        }
    }
}
