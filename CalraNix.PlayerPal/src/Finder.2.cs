/*
 * Static helpers find a control either by walking down a control tree from a root or by climbing
 * up from a child through its parents. The downward searches are depth-first and pre-order, and
 * return the first control whose ID or exact runtime type matches. The upward searches return a
 * match from the nearest level that has one. Every search returns null when nothing matches.
 */
using System;
using System.Web ;
using System.Web.Caching ;
using System.Web.Security;
using System.Web.UI ;


namespace CalraNix.PlayerPal
{
	public class Finder
	{
		public static Control FindControlRecursive(Control root, string id) 
		{ 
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
		public static Control FindControlTypeRecursive(Control root, Type type) 
		{ 
			Type rootType = root.GetType();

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
		

		public static Control FindControlInTree (Control child, String name)
		{
			if (child == null || name == null || name.Length == 0) return null;
			// Climbing lets a name that can't be found from the child's own scope be found from an
			// enclosing one.
			for (Control searchUp=child; searchUp!=null; searchUp = searchUp.Parent) 
			{
				Control target = searchUp.FindControl(name);
				if (target!=null) return target;
			}

			return null;
		}

		public static Control FindControlTypeInTree (Control child, Type type)
		{
			for (Control searchUp=child; searchUp!=null; searchUp = searchUp.Parent) 
			{
				foreach (Control current in searchUp.Controls) 
				{
					// Type equality is exact, so subclasses don't match, and only the direct
					// children of each level are checked.
					if (current.GetType() == type) 
						return current;
				}
			}

			return null;
		}
	}
}
