using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CalraNix.PlayerPal.Skinning
{
    /// <summary>
    /// Allows nested controls to have complex properties without having to resort to writing a separate composite control per control
    /// </summary>
    public class CompositeControl : BaseWebControl, INamingContainer
    {
        public CompositeControl() : base()
        {

        }

        /// <summary>
        /// Building the children before returning the collection means code reaching Controls early
        /// still finds them.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }

        }

    }
}
