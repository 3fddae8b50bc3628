/*
 * Helpers for locating controls. Two of them search down a control's subtree depth first, by ID or
 * by exact runtime type. The other two walk up from a control through its parents, trying each
 * level. All four return null when nothing matches.
 */
using System;
using System.Web.UI;
using System.Web;

namespace CalraNix.PlayerPal
{
    /// <summary>
    /// Provides a function for recursively finding a control in a tree
    /// </summary>
    public class Finder
    {
        /// <summary>
        /// Searches the root control's tree for a control with ID="id"
        /// </summary>
        public static Control FindControlRecursive(Control root, string id)
        {
            // The root is checked before its children, so the first match in pre-order wins. The
            // ID comparison is ordinal and case-sensitive, and a null id matches the first control
            // that has no ID. A null root throws.
            if (root.ID == id)
            {
                return root;
            }

            foreach (Control c in root.Controls)
            {
                Control t = FindControlRecursive(c, id);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public static Control FindControlTypeRecursive(
            Control root, Type type)
        {

            Type rootType = root.GetType();

            // Types must be exactly equal, so instances of subclasses of the given type are not
            // returned.
            if (rootType == type)
            {
                return root;
            }

            foreach (Control c in root.Controls)
            {
                Control t = FindControlTypeRecursive(c, type);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public static Control FindControlInTree(
            Control child, string name)
        {
            // A null child, or a null or empty name, returns null without searching.
            if (child == null
                || name == null
                || name.Length <= 0)
            {
                return null;
            }

            for (Control c = child; c != null; c = c.Parent)
            {
                // FindControl is tried at the child first and then at each ancestor in turn, so
                // the nearest enclosing match wins.
                Control ctl = c.FindControl(name);
                if (ctl != null)
                {
                    return ctl;
                }
            }

            return null;
        }

        public static Control FindControlTypeInTree(
            Control child, Type type)
        {
            for (Control c = child; c != null; c = c.Parent)
            {
                // Only the direct children of each level are examined, not deeper descendants, and
                // types must match exactly. A null child returns null because the loop never runs.
                foreach (Control ctl in c.Controls)
                {
                    if (ctl.GetType() == type)
                    {
                        return ctl;
                    }
                }
            }

            return null;
        }
    }
}
