/*
 * Writes an HTML map element named by Name around its child controls. With ChildrenAsProperties
 * set to false, nested markup becomes child controls, which RenderChildren then writes.
 */
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Design;
using System.Web.UI;

namespace CalraNix.PlayerPal.Skinning.Widgets
{
    [ParseChildren(ChildrenAsProperties = false)]
    public class ImageMap : WebControl
    {
        public ImageMap()
        {
        }

        private string _Name = string.Empty;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        { 
            // Render is overridden completely, so WebControl's own tag, attributes and style are
            // never written; only the map tags and the children appear.
            writer.Write("<Map Name=" + this.Name + ">");
            base.RenderChildren(writer);
            writer.Write("</MAP>");
        }
    }
}
