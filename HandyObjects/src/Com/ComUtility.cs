/*
 * Fully releases a COM wrapper; null input is ignored and a non-COM object raises an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace HandyObjects.Com
{
    public class ComUtility
    {
        public ComUtility()
        {
        }

        public static void ReleaseComObject(object comObject)
        {
            if (comObject != null)
            {
                if (Marshal.IsComObject(comObject) == true)
                {
                    // Each call lowers the wrapper's count by one and returns what remains, so a
                    // count of 3 yields 2, 1, 0 and the loop ends.
                    while (Marshal.ReleaseComObject(comObject) > 0)
                    {
                    }
                }
                else
                {
                    throw new Exception("trying to release a object that is not com");
                }
            }

        }
    }
}
