using System;
using System.Linq;
using System.Web.UI;

namespace HandyObjects.Web
{
    public class ControlFinder
    {
        public ControlFinder()
        {
        }

        /// <summary>
        /// Finds a child control by ID at any level
        /// </summary>
        public static Control FindControlRecursive(Control root, string id)
        {
            // Null IDs match when id is null, so the first unnamed control is returned.
            if (root.ID == id)
                return root;

            // Depth-first search: returns the first match in document order, or null.
            foreach (Control control in root.Controls)
            {
                Control foundControl = FindControlRecursive(control, id);
                if (foundControl != null)
                    return foundControl;
            }

            return null;
        }

        /// <summary>
        /// Finds the first control that matches the type
        /// </summary>
        public static Control FindControlTypeRecursive(Control root, Type type)
        {
            Type ct = root.GetType();
            // Exact type match only; subclasses of the type are not found.
            if (ct == type)
                return root;

            foreach (Control control in root.Controls)
            {
                Control foundControl = FindControlTypeRecursive(control, type);
                if (foundControl != null)
                    return foundControl;
            }

            return null;
        }

        /// <summary>
        /// Finds control by name up tree recursivly from a given child
        /// </summary>
        public static Control FindControlUpTree(Control child, string name)
        {
            // Null or empty name and null child return null instead of throwing.
            if (child == null || name == null || name.Length <= 0)
                return null;

            Control d = child;

            while (d != null)
            {
                // FindControl searches the naming container of d, so ascending through parents
                // widens the search at each step.
                Control c = d.FindControl(name);
                if (c != null)
                    return c;
                d = d.Parent;
            }

            return null;

        }

        /// <summary>
        /// Finds a type among the children of a control and of each of its parents
        /// </summary>
        public static Control FindControlTypeInTree(Control child, Type type)
        {
            Control d = child;
            while (d != null )
            {
                // Only direct children of each ancestor are checked, not d itself or deeper
                // descendants.
                foreach (Control c in d.Controls)
                {
                    if (c.GetType() == type)
                        return c;

                }
                d = d.Parent;
            }

            return null;

        }



    }
}
