using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IAStorViewModel.DataViewModels
{
    /// <summary>
    /// Orders ports by the text of their port number, ignoring case, with entries lacking a port
    /// model placed last.
    /// </summary>
    public sealed class SortPortByPortName : IComparer<PortViewModel>
    {
        #region Functions

        /// <summary>
        /// Name: Compare
        /// Desc: Called by framework to determine if two items in a collection should be swapped.
        /// </summary>
        /// <param name="x">The first item in the comparision.</param>
        /// <param name="y">The second item in the comparision.</param>
        /// <returns>Returns 1 if swap is desired, -1 if swap not desired, and 0 if objects are equal.</returns>
        public int Compare(PortViewModel x, PortViewModel y)
        {
            int retVal = 0;

            if (x != null && x.PortModel != null && y != null && y.PortModel != null)
            {
                // This is a text compare, so port 10 sorts before port 2.
                retVal = string.Compare(x.PortModel.Port.ToString(), y.PortModel.Port.ToString(), System.StringComparison.OrdinalIgnoreCase);
                if (retVal > 0)
                {
                    retVal = 1;
                }
                else if (retVal < 0)
                {
                    retVal = -1;
                }
                else
                {
                    retVal = 0;
                }
            }
            else if (x == null || x.PortModel == null)
            {
                // Two entries without a port model count as equal; one without a model sorts after
                // one with it.
                if (y == null || y.PortModel == null)
                {
                    retVal = 0;
                }
                else
                {
                    retVal = 1;
                }
            }
            else
            {
                retVal = -1;
            }
            return retVal;
        }


        #endregion
    }
}
